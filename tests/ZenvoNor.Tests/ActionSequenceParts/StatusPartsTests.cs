using System;
using System.Collections.Generic;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.ActionSequenceParts
{
    // 022's SetStatus part, as a sequence hands it a list of machines or one machine: each machine's status is
    // written (a list was passed over, and one physical machine was looked up as a logical one's twin and failed).
    public class StatusPartsTests : IDisposable
    {
        // The reservation table that SetStatus locks the machine in, which the service holds in Host mode: without it
        // the table's file may not exist yet.
        private readonly Reservation host;

        public StatusPartsTests()
        {
            try { this.host = new Reservation(MappedFileMode.Host); }
            catch (System.IO.IOException) { } // another host (a running service) holds the table
        }

        public void Dispose()
        {
            if (this.host != null) this.host.Dispose();
        }

        [Fact]
        public void SetStatusWritesTheStatusOfAListAndOfOneMachine()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            M.Machine listed = Create(), single = Create();

            Invoke(new Dictionary<string, object> { { "Machines", new[] { listed } }, { "Machine", null }, { "Mode", "PowerStatus" }, { "Status", "On" } });
            Invoke(new Dictionary<string, object> { { "Machines", null }, { "Machine", single }, { "Mode", "PowerStatus" }, { "Status", "On" } });

            Assert.Equal(PowerStatus.On, ZenvoNor.DataAccess.Machine.Read(listed.Identifier).PowerStatus);
            Assert.Equal(PowerStatus.On, ZenvoNor.DataAccess.Machine.Read(single.Identifier).PowerStatus);
        }

        private static M.Machine Create()
        {
            var machine = new M.Machine { Identifier = Guid.NewGuid(), Name = "status-part-" + Guid.NewGuid().ToString("N").Substring(0, 6), ManagedStatus = ManagedStatus.Managed };
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Create(machine);
                tx.Commit();
            }
            return machine;
        }

        private static void Invoke(Dictionary<string, object> parameters)
        {
            var part = new ZenvoNor.ActionSequence.Parts.SetStatus();
            part.SetPartsParameter("status-part", 1, parameters);
            part.Invoke();
        }
    }
}

using System;
using System.Collections.Generic;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.Pim;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Providers
{
    // 035 PIM: the power control provider serves a machine whose BMC account is stored as the
    // shell and the console create it (ConnectType.OOB with an IPMI protocol), and no other.
    public class PimAccountTests : IDisposable
    {
        private readonly M.Machine machine = new M.Machine { Name = "pim-" + Guid.NewGuid().ToString("N").Substring(0, 8), Type = MachineType.Unitary };
        private readonly M.MachineAccount account = new M.MachineAccount
        {
            Type = ConnectType.OOB, UserName = "admin", Password = "", Hostname = "127.0.0.1", HostnameType = HostnameType.IPv4, Enable = true,
            Protocols = new List<M.Protocol> { new M.Protocol(AccountProtocolType.IPMI) },
        };

        public PimAccountTests()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Create(machine);
                tx.Commit();
            }
        }

        public void Dispose()
        {
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                M.MachineAccount stored = tx.GetDao<Dao.MachineAccount>().Read(machine.Identifier, ConnectType.OOB);
                if (stored != null)
                    tx.GetDao<Dao.MachineAccount>().Delete(stored);
                tx.GetDao<Dao.Machine>().Delete(machine);
                tx.Commit();
            }
        }

        [Fact]
        public void AnOutOfBandAccountWithIpmiMakesTheMachineControllable()
        {
            PowerControlProvider provider = new PowerControlProvider();
            Assert.Null(provider.PowerOn(null, machine));

            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                account.ParentId = machine.Identifier;
                tx.GetDao<Dao.MachineAccount>().Register(account);
                tx.Commit();
            }

            Assert.NotNull(provider.PowerOn(null, machine));
            Assert.NotNull(provider.GetPowerStatus(null, machine));
        }
    }
}

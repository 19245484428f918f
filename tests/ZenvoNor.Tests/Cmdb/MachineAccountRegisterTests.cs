using System;
using System.Collections.Generic;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Cmdb
{
    // 053's UpdateMachineAccount(spec): the stored account is read (for the action log), then
    // Register writes the spec's account over it. An account sent without protocols keeps the
    // stored ones.
    public class MachineAccountRegisterTests : IDisposable
    {
        private readonly M.Machine machine = new M.Machine { Name = "ma-" + Guid.NewGuid().ToString("N").Substring(0, 8), Type = MachineType.Unitary };

        public MachineAccountRegisterTests()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Create(machine);
                tx.GetDao<Dao.MachineAccount>().Register(Account("admin", new List<M.Protocol> { new M.Protocol(AccountProtocolType.IPMI) }));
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
        public void AnUpdatedAccountSentWithoutProtocolsKeepsTheStoredOnes()
        {
            M.MachineAccount update = Account("operator", null);
            M.MachineAccount forLog;
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Dao.MachineAccount dao = tx.GetDao<Dao.MachineAccount>();
                forLog = dao.Read(update);
                dao.Register(update);
                tx.Commit();
            }

            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                M.MachineAccount stored = tx.GetDao<Dao.MachineAccount>().Read(machine.Identifier, ConnectType.OOB);
                Assert.Equal("admin", forLog.Name);
                Assert.Equal(forLog.Identifier, stored.Identifier);
                Assert.Equal("operator", stored.UserName);
                Assert.Equal(AccountProtocolType.IPMI, Assert.Single(stored.Protocols).AccountProtocol);
            }
        }

        private M.MachineAccount Account(string userName, List<M.Protocol> protocols)
        {
            return new M.MachineAccount
            {
                ParentId = machine.Identifier, Type = ConnectType.OOB, UserName = userName, Password = "",
                Hostname = "127.0.0.1", HostnameType = HostnameType.IPv4, Protocols = protocols,
            };
        }
    }
}

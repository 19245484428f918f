using System;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Provider;
using ZenvoNor.Provider.Pim;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Providers
{
    // 035 BMC alive monitoring: a machine whose BMC does not answer the RMCP ping (nothing listens
    // on 127.0.0.1:623) is, once its retries are used up, reported dead as unavailable and its
    // RMCP ping state is stored as faulted.
    public class PimBmcAliveMonitorTests : IDisposable
    {
        private readonly M.Machine machine = new M.Machine { Name = "bmc-" + Guid.NewGuid().ToString("N").Substring(0, 8), Type = MachineType.Unitary };
        private readonly M.MachineAccount account = new M.MachineAccount
        {
            Type = ConnectType.BMC, UserName = "admin", Password = "", Hostname = "127.0.0.1", HostnameType = HostnameType.IPv4, Enable = true,
        };
        private readonly M.GeneralParameter retry = new M.GeneralParameter { ParameterKey = "BmcMonitoringRetry", Value = "0", Identifier = Guid.Empty };

        private readonly bool createdRetry;

        public PimBmcAliveMonitorTests()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Machine>().Create(machine);
                account.ParentId = machine.Identifier;
                tx.GetDao<Dao.MachineAccount>().Create(account);
                createdRetry = tx.GetDao<Dao.GeneralParameter>().Read(retry.ParameterKey) == null;
                if (createdRetry)
                    tx.GetDao<Dao.GeneralParameter>().Create(retry);
                tx.Commit();
            }
        }

        public void Dispose()
        {
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                if (createdRetry)
                    tx.GetDao<Dao.GeneralParameter>().Delete(tx.GetDao<Dao.GeneralParameter>().Read(retry.ParameterKey));
                tx.GetDao<Dao.MachineAccount>().Delete(account);
                tx.GetDao<Dao.Machine>().Delete(machine);
                tx.Commit();
            }
        }

        [Fact]
        public void ABmcThatDoesNotAnswerMarksTheMachineDead()
        {
            BmcAliveMonitoringMachines job = new BmcAliveMonitoringMachines(new[] { machine }, AliveMonitoringTargetType.BMC);
            job.Invoke();

            Assert.Null(job.Exception);
            AliveMonitoringResult result = job.Results[machine.Identifier];
            Assert.Equal(AliveMonitoringStatus.Dead, result.Status);
            Assert.Equal(AliveMonitoringCause.Unavailable, result.DeadCause);
            Assert.Equal(HardwarePartsState.Fault,
                HardwarePartsStatusSetting.ReadHardwarePartsStatus(machine.Identifier, HardwarePartsStatusName.BmcRmcp_Ping).PartsState);
        }
    }
}

using System;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.VM.Kvm;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Kvm
{
    // The KVM provider reads its managers from the CMDB (the SQL Server stand-in that test.sh
    // starts) through DaoUtility: the type filter is exact, so a KVM host is listed under KvmHost
    // and not under Esx, whose value is a subset of its bits.
    public class KvmDaoUtilityTests
    {
        [Fact]
        public void ManagersAreListedByTheirExactType()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            M.Manager host = new M.Manager();
            host.Identifier = Guid.NewGuid();
            host.HostName = "kvm-" + host.Identifier.ToString("N").Substring(0, 8);
            host.Type = ManagerType.KvmHost;
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Manager>().Create(host);
                tx.Commit();
            }
            try
            {
                Assert.Contains(DaoUtility.GetAllManagers(ManagerType.KvmHost, false), m => m.HostName == host.HostName);
                Assert.DoesNotContain(DaoUtility.GetAllManagers(ManagerType.Esx, false), m => m.HostName == host.HostName);
            }
            finally
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.Manager>().Delete(host);
                    tx.Commit();
                }
            }
        }
    }
}

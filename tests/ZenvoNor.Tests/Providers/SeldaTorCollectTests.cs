using System;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor.Provider.SeldaTor;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Providers
{
    // The SeldaTor provider (050) collects its storage manager's arrays through the array library;
    // here the manager cannot be reached (the library's stand-in answers iSMSM_SOCK_ERR), so the
    // collection marks the manager failed and fails, writing no array.
    public class SeldaTorCollectTests
    {
        [Fact]
        public void AnUnreachableStorageManagerIsMarkedFailedAndTheCollectionFails()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            M.Manager manager = new M.Manager { Identifier = Guid.NewGuid(), Type = ManagerType.SeldaTor };
            Assert.True(new SeldaTorProvider().IsResponsible(manager));
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Manager>().Create(manager);
                tx.Commit();
            }
            try
            {
                ICollectStorage collect = new SeldaTorProvider().CollectStorage();
                collect.Invoke();

                Assert.IsType<OperationException>(collect.Exception);
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    Assert.Equal(ConnectionStatus.Ng, tx.GetDao<Dao.Manager>().Read(manager.Identifier).ConnectionStatus);
                    Assert.Empty(tx.GetDao<Dao.DiskArray>().Enumerate(manager));
                }
            }
            finally
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.Manager>().Delete(manager);
                    tx.Commit();
                }
            }
        }
    }
}

using System;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor.Provider.NetApp;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Providers
{
    // The NetApp provider (050) answers for NetApp storage managers and hands out their operations;
    // its AddManager registers the manager in the CMDB, and only one NetApp manager may be registered.
    public class NetAppManagerTests
    {
        [Fact]
        public void TheProviderRegistersOneNetAppManagerAndRefusesASecond()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            NetAppProvider provider = new NetAppProvider();
            M.Manager first = new M.Manager { Identifier = Guid.NewGuid(), Type = ManagerType.NetAppStorage };
            M.Manager second = new M.Manager { Identifier = Guid.NewGuid(), Type = ManagerType.NetAppStorage };
            Assert.True(provider.IsResponsible(first));
            Assert.False(provider.IsResponsible(new M.Manager { Type = ManagerType.Symmetrix }));
            try
            {
                IAddManager add = provider.AddManager(first);
                add.Invoke();
                Assert.Null(add.Exception);

                IAddManager again = provider.AddManager(second);
                again.Invoke();
                Assert.IsType<OperationException>(again.Exception);

                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    M.Manager registered = Assert.Single(tx.GetDao<Dao.Manager>().Enumerate(ManagerType.NetAppStorage));
                    Assert.Equal(first.Identifier, registered.Identifier);
                }
            }
            finally
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (M.Manager m in tx.GetDao<Dao.Manager>().Enumerate(ManagerType.NetAppStorage).ToList())
                    {
                        tx.GetDao<Dao.Manager>().Delete(m);
                    }
                    tx.Commit();
                }
            }
        }
    }
}

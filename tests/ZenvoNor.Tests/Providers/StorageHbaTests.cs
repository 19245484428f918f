using System;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor.Provider.Storage;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Providers
{
    // The storage provider (050) registers an HBA by its WWN and links it to a disk controller of
    // an array; an address that is not in the xxxx-xxxx-xxxx-xxxx form is refused.
    public class StorageHbaTests : IDisposable
    {
        private readonly M.DiskArray array = new M.DiskArray { Identifier = Guid.NewGuid(), Name = "sym-hba", Type = "Symmetrix" };
        private readonly M.DiskController controller = new M.DiskController { Identifier = Guid.NewGuid(), Name = "FA-7E:0" };

        public StorageHbaTests()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            controller.DiskArrayId = array.Identifier;
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.DiskArray>().Create(array);
                tx.GetDao<Dao.DiskController>().Create(controller);
                tx.Commit();
            }
        }

        public void Dispose()
        {
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (M.Parts hba in tx.GetDao<Dao.Parts>().Find("1000-0000-c912-3456").ToList())
                {
                    tx.GetDao<Dao.Parts>().Disconnect(controller, new[] { hba });
                    tx.GetDao<Dao.Parts>().Delete(hba);
                }
                tx.GetDao<Dao.DiskController>().Delete(controller);
                tx.GetDao<Dao.DiskArray>().Delete(array);
                tx.Commit();
            }
        }

        [Fact]
        public void SetHbaRegistersTheHbaAndLinksItToTheController()
        {
            M.Parts hba = new M.Parts { Identifier = Guid.NewGuid(), Address = "1000-0000-c912-3456" };

            ISetHba job = new StorageProvider().SetHba(hba, controller);
            job.Invoke();

            Assert.Null(job.Exception);
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                M.Parts stored = Assert.Single(tx.GetDao<Dao.Parts>().Find("1000-0000-c912-3456"));
                Assert.Equal(PartsType.Hba, stored.Type);
                Assert.Equal(controller.Identifier, Assert.Single(tx.GetDao<Dao.DiskController>().Enumerate(stored)).Identifier);
            }
        }

        [Fact]
        public void SetHbaRefusesAnAddressOutOfTheWwnForm()
        {
            ISetHba job = new StorageProvider().SetHba(new M.Parts { Identifier = Guid.NewGuid(), Address = "10000000c9123456" }, controller);
            job.Invoke();

            Assert.IsType<OperationException>(job.Exception);
        }
    }
}

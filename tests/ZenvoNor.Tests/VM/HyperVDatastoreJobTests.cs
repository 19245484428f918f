using Xunit;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.HyperV;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.VM
{
    // The Hyper-V provider's datastore jobs (SMB shares kept as CIFS partitions of the host): the
    // factory makes none for a host that is itself a Hyper-V VM, and a job without the datastore's
    // name stops before it reaches the host, with the provider's embedded message.
    public class HyperVDatastoreJobTests
    {
        private readonly M.Manager manager = new M.Manager { HostName = "hv1", Type = ManagerType.WMI };
        private readonly M.Machine host = new M.Machine { Name = "hv1", Type = MachineType.HyperV };

        [Fact]
        public void CreateAndDeleteRefuseADatastoreWithoutNameAndNestedHostsGetNoJob()
        {
            var provider = new HyperVProvider();

            ICreateDatastore create = provider.CreateDatastore(manager, manager, host, new M.StorageProfile { RemoteHostName = "fs1", MountPoint = @"\share" }, null);
            create.Invoke();
            Assert.IsType<OperationException>(create.Exception);
            Assert.Equal("The parameter DatastoreInfo is invalid.", create.Exception.Message);

            IDeleteDatastore delete = provider.DeleteDatastore(manager, manager, host, new M.DiskPartition());
            delete.Invoke();
            Assert.Equal("The parameter Datastore is invalid.", delete.Exception.Message);

            var nested = new M.Machine { Name = "vm1", Type = MachineType.VirtualMachine | MachineType.HyperV };
            Assert.Null(provider.CreateDatastore(manager, manager, nested, new M.StorageProfile { Name = @"\\fs1\share" }, null));
            Assert.Null(provider.DeleteDatastore(manager, manager, nested, new M.DiskPartition { Name = @"\\fs1\share" }));
        }

        // CreateDatastore puts the new share beside the host's volumes once; the host's next
        // volume refresh (UpdateSMBDatastore) reloads only the CIFS partitions stored for it.
        [Fact]
        public void ANewShareIsTypedAsTheCifsPartitionTheVolumeRefreshReloads()
        {
            VolumeInfo share = Converter.ToVolumeInfo(new M.StorageProfile { Name = @"\\fs1\share", RemoteHostName = "fs1", MountPoint = @"\share" });
            Assert.Equal(FileSystemType.CommonInternetFileSystem, share.FileSystemType);
            Assert.True(share.IsoAvailable);
        }
    }
}

using System;
using System.Collections.Generic;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// Factory of the operations of the NetApp (Data ONTAP) provider
    /// </summary>
    [Module("NetAppProvider", RequiredLicenses = OptionLicenses.Storage)]
    public class NetAppProvider : ProviderBase, IAddManagerFactory, IRemoveManagerFactory, IModifyManagerFactory, IAddStorageFactory, IRemoveStorageFactory, IConfigureStorageFactory, ICollectAllFactory, IRefreshAllFactory, ICollectStorageFactory, IRefreshHardwareFactory, ICollectManagerFactory, IModifyDiskArrayFactory, IRemoveDiskArrayFactory, IBindDiskVolumeFactory, IUnbindDiskVolumeFactory, IGetStoragePoolFactory, IGetDiskVolumeFactory
    {
        /// <summary>
        /// The operations that read or write the configuration database of the filers take this lock.
        /// </summary>
        internal static object OpeLockObj = new object();

        public override bool IsResponsible(Manager manager)
        {
            return manager.Type == ManagerType.NetAppStorage;
        }

        public IAddManager AddManager(Manager manager)
        {
            return new AddManager(manager);
        }

        public IRemoveManager RemoveManager(Manager manager)
        {
            return new RemoveManager(manager);
        }

        public IModifyManager ModifyManager(Manager manager, bool updatePassword)
        {
            return new ModifyManager(manager);
        }

        public IAddStorage AddStorage(Manager manager, MachineProfile machineProfile)
        {
            return new AddStorage(manager, machineProfile);
        }

        public IRemoveStorage RemoveStorage(Manager manager, MachineProfile machineProfile)
        {
            return new RemoveStorage(manager, machineProfile);
        }

        public IConfigureStorage ConfigureStorage(Manager manager, MachineProfile machineProfile)
        {
            return new ConfigureStorage(manager, machineProfile);
        }

        public ICollectAll CollectAll()
        {
            return new CollectAll();
        }

        public IRefreshAll RefreshAll()
        {
            return new RefreshAll();
        }

        public ICollectStorage CollectStorage()
        {
            return new CollectStorage();
        }

        public IRefreshHardware RefreshHardware(ModelBase hardware)
        {
            return new RefreshHardware(hardware);
        }

        public ICollectManager CollectManager(Manager manager)
        {
            return new CollectManager(manager);
        }

        public IModifyDiskArray ModifyDiskArray(DiskArray diskArray, bool updatePassword)
        {
            return new ModifyDiskArray(diskArray, updatePassword);
        }

        public IRemoveDiskArray RemoveDiskArray(DiskArray diskArray)
        {
            return new RemoveDiskArray(diskArray);
        }

        public IBindDiskVolume BindDiskVolume(Manager manager, StorageProfile storageProfile)
        {
            return new BindDiskVolume(manager, storageProfile);
        }

        public IUnbindDiskVolume UnbindDiskVolume(Manager manager, StorageProfile storageProfile)
        {
            return new UnbindDiskVolume(manager, storageProfile);
        }

        public IGetStoragePool GetStoragePool(Manager manager, DiskArray diskArray, Dictionary<string, object> options)
        {
            return new GetStoragePool(manager, diskArray);
        }

        public IGetDiskVolume GetDiskVolume(Manager manager, DiskArray diskArray, Dictionary<string, object> options)
        {
            return new GetDiskVolume(manager, diskArray);
        }
    }
}

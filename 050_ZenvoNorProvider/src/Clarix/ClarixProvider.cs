/*
 * Hands out the Clarix implementations of every storage operation the provider supports, one new
 * object per call. The provider only claims managers whose type is CLARIION; the caller asks
 * IsResponsible first and then calls the matching factory method. Each factory method passes its
 * manager, profile, disk array or hardware arguments into the operation's constructor and keeps no
 * state of its own, so every call gets a separate operation object.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// Factory of the operations of the Clarix provider
    /// </summary>
    [Module("ClarixProvider", RequiredLicenses = OptionLicenses.Storage | OptionLicenses.Clarix)]
    public class ClarixProvider : ProviderBase, IAddManagerFactory, IRemoveManagerFactory, IModifyManagerFactory, IAddStorageFactory, IRemoveStorageFactory, IConfigureStorageFactory, ICollectAllFactory, IRefreshAllFactory, ICollectStorageFactory, IRefreshHardwareFactory, ICollectManagerFactory, IAddDiskArrayFactory, IModifyDiskArrayFactory, IRemoveDiskArrayFactory, IBindDiskVolumeFactory, IUnbindDiskVolumeFactory, IModifyDiskVolumeFactory, IGetStoragePoolFactory, IGetDiskVolumeFactory
    {
        public ClarixProvider()
        {
        }

        /// <summary>
        /// Decides whether this provider handles the manager; only managers typed CLARIION match,
        /// and any other type returns false so another provider can be picked.
        /// </summary>
        public override bool IsResponsible(Manager manager)
        {
            return manager.Type == ManagerType.CLARIION;
        }

        /// <summary>
        /// Each call builds a new operation, so two requests for the same manager never share an
        /// operation object.
        /// </summary>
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

        public IAddDiskArray AddDiskArray(Manager manager, DiskArray diskArray)
        {
            return new AddDiskArray(manager, diskArray);
        }

        /// <summary>
        /// The updatePassword flag is handed on to the disk array operation along with the array
        /// itself.
        /// </summary>
        public IModifyDiskArray ModifyDiskArray(DiskArray diskArray, bool updatePassword)
        {
            return new ModifyDiskArray(diskArray, updatePassword);
        }

        public IRemoveDiskArray RemoveDiskArray(DiskArray diskArray)
        {
            return new RemoveDiskArray(diskArray);
        }

        /// <summary>
        /// Configuring storage takes the same manager and machine profile pair as adding or
        /// removing storage.
        /// </summary>
        public IConfigureStorage ConfigureStorage(Manager manager, MachineProfile machineProfile)
        {
            return new ConfigureStorage(manager, machineProfile);
        }

        /// <summary>
        /// Volume binding, unbinding and modifying all work from a storage profile together with
        /// the manager that owns the array.
        /// </summary>
        public IBindDiskVolume BindDiskVolume(Manager manager, StorageProfile storageProfile)
        {
            return new BindDiskVolume(manager, storageProfile);
        }

        public IUnbindDiskVolume UnbindDiskVolume(Manager manager, StorageProfile storageProfile)
        {
            return new UnbindDiskVolume(manager, storageProfile);
        }

        public IModifyDiskVolume ModifyDiskVolume(Manager manager, StorageProfile storageProfile)
        {
            return new ModifyDiskVolume(manager, storageProfile);
        }

        /// <summary>
        /// The pool lookup is built from the manager and the disk array.
        /// </summary>
        public IGetStoragePool GetStoragePool(Manager manager, DiskArray diskArray, Dictionary<string, object> options)
        {
            return new GetStoragePool(manager, diskArray);
        }

        public IGetDiskVolume GetDiskVolume(Manager manager, DiskArray diskArray, Dictionary<string, object> options)
        {
            // The volume lookup is built from the manager and the disk array, in the same way as
            // the pool lookup.
            return new GetDiskVolume(manager, diskArray);
        }
    }
}

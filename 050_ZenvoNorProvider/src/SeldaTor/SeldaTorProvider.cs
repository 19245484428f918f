using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.Clarix;

using CapabilityType = ZenvoNor.StorageCapability;

namespace ZenvoNor.Provider.SeldaTor
{
	/// <summary>
	/// Implements the provider for Caltetix Storage device.
	/// </summary>
	[Module("SeldaTorProvider", RequiredLicenses = OptionLicenses.Storage)]
	public class SeldaTorProvider : ProviderBase,
		IAddManagerFactory, IRemoveManagerFactory, IModifyManagerFactory, IConfigureStorageFactory, IAddStorageFactory,
		IRemoveStorageFactory, ICollectAllFactory, IRefreshAllFactory, ICollectStorageFactory, IRefreshHardwareFactory,
		ICollectManagerFactory, IBindDiskVolumeFactory, IUnbindDiskVolumeFactory,
		IModifyDiskVolumeFactory, IGetStoragePoolFactory, IGetDiskVolumeFactory, IModifyDiskArrayFactory,
		ISetIOPSToStoragePoolFactory, ISetIOPSToDiskVolumeFactory, IOperationFactory
	{

		/// <summary>
		/// Determine whether it can responsibly control the manager object.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		public override bool IsResponsible(Manager manager)
		{
			// Only managers of type Caltetix are handled by this provider.
			return (manager.Type == ManagerType.Caltetix);
		}

		/// <summary>
		/// This adapter lets the shared Storage operations log through this provider's logger
		/// without referencing it directly.
		/// </summary>
		private static Action<string, DLevel, string, Exception> SeldaTorProviderDebugLog = delegate(string name, DLevel lvl, string msg, Exception e)
		{
			SeldaTorProviderLog.DebugLog(name, lvl, msg, e);
		};

		private bool IsSupportedIOPS(StorageProfile profile)
		{
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				DiskArray diskArray = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>().Read(profile.TargetGuid);
				// IOPS operations need both the StorageQoS capability and a Caltetix manufacturer;
				// the capability test uses a bit mask because capabilities are flags. If the
				// target GUID is not found and Read returns null, the property access throws.
				return (((diskArray.UsesCapability & CapabilityType.StorageQoS) == CapabilityType.StorageQoS) && StorageUtility.GetManufacturer(diskArray.Manufacturer) == ManufacturerId.CALTETIX);
			}
		}

		/// <summary>
		/// Creates the <see cref="AddManager"/> that implements IAddManager.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		public IAddManager AddManager(Manager manager)
		{
			return new AddManager(manager);
		}

		/// <summary>
		/// Creates the <see cref="RemoveManager"/> that implements IRemoveManager.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		public IRemoveManager RemoveManager(Manager manager)
		{
			return new RemoveManager(manager);
		}

		/// <summary>
		/// Creates the <see cref="ModifyManager"/> that implements ModifyManager.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		/// <param name="updatePassword">Specifies whether to update password.</param>
		public IModifyManager ModifyManager(Manager manager, bool updatePassword)
		{
			// updatePassword is accepted to satisfy the interface, but it is not passed on here.
			return new ModifyManager(manager);
		}

		/// <summary>
		/// Creates the <see cref="AddStorage"/> that implements AddStorage.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		/// <param name="machineProfile">Profile object.</param>
		public IAddStorage AddStorage(Manager manager, MachineProfile machineProfile)
		{
			return new AddStorage(manager, machineProfile);
		}

		/// <summary>
		/// Creates the <see cref="RemoveStorage"/> that implements RemoveStorage.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		/// <param name="machineProfile">Profile object.</param>
		public IRemoveStorage RemoveStorage(Manager manager, MachineProfile machineProfile)
		{
			return new RemoveStorage(manager, machineProfile);
		}

		/// <summary>
		/// Creates the <see cref="CollectAll"/> that implements CollectAll.
		/// </summary>
		public ICollectAll CollectAll()
		{
			return new CollectAll();
		}

		/// <summary>
		/// Creates the <see cref="RefreshAll"/> that implements RefreshAll.
		/// </summary>
		public IRefreshAll RefreshAll()
		{
			return new RefreshAll();
		}

		/// <summary>
		/// Creates the <see cref="CollectStorage"/> that implements ICollectStorage.
		/// </summary>
		public ICollectStorage CollectStorage()
		{
			return new CollectStorage();
		}

		/// <summary>
		/// Creates the <see cref="RefreshHardware"/> that implements IRefreshHardware.
		/// </summary>
		/// <param name="hardware">Model object</param>
		public IRefreshHardware RefreshHardware(ModelBase hardware)
		{
			return new RefreshHardware(hardware);
		}

		/// <summary>
		/// Creates the <see cref="CollectManager"/> that implements ICollectManager.
		/// </summary>
		/// <param name="manager">Manager object</param>
		public ICollectManager CollectManager(Manager manager)
		{
			return new CollectManager(manager);
		}

		/// <summary>
		/// Creates the  <see cref="ConfigureStorage"/> that implements IConfigureStorage.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		/// <param name="machineProfile">Profile object.</param>
		public IConfigureStorage ConfigureStorage(Manager manager, MachineProfile machineProfile)
		{
			return new ConfigureStorage(manager, machineProfile);
		}

		/// <summary>
		/// Creates a new instance of <see cref="BindDiskVolume" /> that implements the <see cref="IBindDiskVolume" />
		/// interface.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		/// <param name="storageProfile">Profile object.</param>
		public IBindDiskVolume BindDiskVolume(Manager manager, StorageProfile storageProfile)
		{
			return new BindDiskVolume(manager, storageProfile);
		}

		/// <summary>
		/// Creates a new instance of <see cref="UnbindDiskVolume" /> that implements the <see cref="IUnbindDiskVolume" />
		/// interface.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		/// <param name="storageProfile">Profile object.</param>
		public IUnbindDiskVolume UnbindDiskVolume(Manager manager, StorageProfile storageProfile)
		{
			return new UnbindDiskVolume(manager, storageProfile);
		}

		/// <summary>
		/// Creates a new instance of <see cref="ModifyDiskVolume" /> that implements the <see cref="IModifyDiskVolume" />
		/// interface.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		/// <param name="storageProfile">Profile object.</param>
		public IModifyDiskVolume ModifyDiskVolume(Manager manager, StorageProfile storageProfile)
		{
			return new ModifyDiskVolume(manager, storageProfile);
		}

		/// <summary>
		/// Creates a new instance of <see cref="GetStoragePool" /> that implements the <see cref="IGetStoragePool" />
		/// interface.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		/// <param name="diskArray">Disk array object.</param>
		/// <param name="options">Option information.</param>
		public IGetStoragePool GetStoragePool(Manager manager, DiskArray diskArray, Dictionary<string, Object> options)
		{
			return new GetStoragePool(manager, diskArray, options);
		}

		/// <summary>
		/// Creates a new instance of <see cref="GetDiskVolume" /> that implements the <see cref="IGetDiskVolume" />
		/// interface.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		/// <param name="diskArray">Disk array object.</param>
		/// <param name="options">Option information.</param>
		public IGetDiskVolume GetDiskVolume(Manager manager, DiskArray diskArray, Dictionary<string, Object> options)
		{
			return new GetDiskVolume(manager, diskArray, options);
		}

		/// <summary>
		/// Creates the <see cref="ModifyDiskArray"/> that implements ModifyDiskArray.
		/// </summary>
		/// <param name="diskArray">DiskArray object.</param>
		/// <param name="updatePassword">Specifies whether to update password.</param>
		public IModifyDiskArray ModifyDiskArray(DiskArray diskArray, bool updatePassword)
		{
			// The shared adddel and collect locks are passed in so that array changes are
			// serialized with add/delete and collect operations of this provider.
			return new ZenvoNor.Provider.Storage.ModifyDiskArray(diskArray, updatePassword, SeldaTorProviderMutex.adddel, SeldaTorProviderMutex.collect, SeldaTorProviderDebugLog);
		}

		/// <summary>
		/// Creates a new instance of <see cref="ZenvoNor.Provider.Storage.SetIOPSToStoragePool" /> that implements the <see cref="ISetIOPSToStoragePool" />
		/// interface.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		/// <param name="storageProfile">Profile object.</param>
		public ISetIOPSToStoragePool SetIOPSToStoragePool(Manager manager, StorageProfile storageProfile)
		{
			if (!IsSupportedIOPS(storageProfile))
			{
				// A null return tells the caller that this array cannot take IOPS settings, so
				// callers must check for null.
				return null;
			}
			// OpeLockObj is passed in addition to the add/delete and collect locks, so IOPS
			// changes are serialized with other operations.
			return new ZenvoNor.Provider.Storage.SetIOPSToStoragePool(manager, storageProfile, SeldaTorProviderMutex.OpeLockObj, SeldaTorProviderMutex.adddel, SeldaTorProviderMutex.collect, SeldaTorProviderDebugLog);
		}

		/// <summary>
		/// Creates a new instance of <see cref="ZenvoNor.Provider.Storage.SetIOPSToDiskVolume" /> that implements the <see cref="ISetIOPSToDiskVolume" />
		/// interface.
		/// </summary>
		/// <param name="manager">Manager object.</param>
		/// <param name="storageProfile">Profile object.</param>
		public ISetIOPSToDiskVolume SetIOPSToDiskVolume(Manager manager, StorageProfile storageProfile)
		{
			if (!IsSupportedIOPS(storageProfile))
			{
				// As with storage pools, null means IOPS is not supported on the target array.
				return null;
			}
			return new ZenvoNor.Provider.Storage.SetIOPSToDiskVolume(manager, storageProfile, SeldaTorProviderMutex.OpeLockObj, SeldaTorProviderMutex.adddel, SeldaTorProviderMutex.collect, SeldaTorProviderDebugLog);
		}
	}
}

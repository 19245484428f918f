/*
 * Rebuilds a powered-off KVM virtual machine by replacing its system disk with a new volume
 * derived from a replica machine's system disk, then optionally reapplying a machine profile and
 * refreshing the stored record. The worker validates both machines and the profile, swaps the disk
 * under the storage lock, runs a ModifyVM operation, and writes the collected domain state back
 * through CmdbUtility, raising progress after each stage. The replica domain is opened through a
 * connection to the replica's host and is freed in CleanUp. Template flags decide between a
 * differencing volume and a full clone.
 */
#region

using System;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

#endregion

namespace ZenvoNor.Provider.VM.Kvm
{
	///-------------------------------------------------------------------------------------------------
	/// <summary>
	/// 	仮想マシンの再構築操作
	/// 	リバースデルタクローンされた仮想マシンの復旧用。
	/// 	リバースデルタクローンされたイメージにイメージ(システム)ディスクを変更し、
	/// 	指定された構成プロファイルに従い、各種設定を行う。
	/// </summary>
	///-------------------------------------------------------------------------------------------------
	public class ReconstructVM : KvmMachineOperation, IReconstructVM
	{
		#region Precondition

		private Machine replicaVM;
		private CustomProfile customProfile;
		private MachineProfile machineProfile;
		private Scenario template;
		/// <summary>
		/// Opened in CheckTarget through TargetConnection; it stays null if the operation fails
		/// earlier, which CleanUp checks before freeing it.
		/// </summary>
		private LibvirtDomain replicaDomain;

		/// <summary>
		/// Returns the base Machine, which ReconfigByMachineProfile and CollectVM may replace with
		/// a refreshed model, so reading it after the run gives the updated record.
		/// </summary>
		public Machine VM
		{
			get { return Machine; }
		}

		public Machine ReplicaVM
		{
			get { return replicaVM; }
		}

		public CustomProfile CustomProfile
		{
			get { return customProfile; }
		}

		public MachineProfile MachineProfile
		{
			get { return machineProfile; }
		}

		public Scenario Template
		{
			get { return template; }
		}

		internal LibvirtDomain ReplicaDomain
		{
			get { return replicaDomain; }
		}

		#endregion

		///-------------------------------------------------------------------------------------------------
		/// <summary>
		/// 	KVMの場合、デルタクローンの場合、リバースクローンの場合の、マシンのサブタイプを返す。
		/// </summary>
		///-------------------------------------------------------------------------------------------------
		
		private MachineSubType MachineSubType
		{
			get
			{
				// The delta-clone flag is tested first, so a template carrying both flags yields
				// KVM_DELTA; NONE is returned only for templates that CheckParams would reject.
				if ((Template.Type & ScenarioType.System_DeltaClone) == ScenarioType.System_DeltaClone)
					return MachineSubType.KVM_DELTA;
				else if ((Template.Type & ScenarioType.System_KvmLinkedClone) == ScenarioType.System_KvmLinkedClone)
					return MachineSubType.KVM_LINKED;
				return MachineSubType.NONE;
			}
		}

		///-------------------------------------------------------------------------------------------------
		/// <summary>
		/// 	再構築処理を開始する。
		/// </summary>
		///-------------------------------------------------------------------------------------------------
		public ReconstructVM(Manager manager, Machine vm, Machine replicaVM, CustomProfile customProfile, MachineProfile machineProfile, Scenario template)
			: base(manager, vm, GetTimeout(CloneVMBase.KEY_TIMEOUT, CloneVMBase.defaultTimeout) * 1000)
		{
			// The configured timeout under CloneVMBase's key is multiplied by 1000 before reaching
			// the base, so a setting of 600 passes 600000.
			this.replicaVM = replicaVM;
			this.customProfile = customProfile;
			this.machineProfile = machineProfile;
			this.template = template;
		}

		///-------------------------------------------------------------------------------------------------
		/// <summary>
		/// 	 Workerスレッドで実行されるタスク
		/// </summary>
		///-------------------------------------------------------------------------------------------------
		
		protected override void WorkerImpl()
		{
			// All checks run before any volume is touched, so a rejected request leaves both disks
			// unchanged; ReplaceDisk must precede ReconfigByMachineProfile because the profile's
			// system entry is pointed at the new disk path.
			CheckVM();
			CheckParams();
			CheckTarget();
			ProgressPercentage = 10;

			ReplaceDisk();
			ProgressPercentage = 60;

			ReconfigByMachineProfile();
			ProgressPercentage = 90;

			CollectVM();
		}

		private void CheckParams()
		{
			// Target machines already marked DELTA or DIFFERENTIAL are rejected, as is any
			// template lacking both the delta-clone and the KVM linked-clone flags.
			if ((VM.MachineSubType & MachineSubType.DELTA) == MachineSubType.DELTA
				|| (VM.MachineSubType & MachineSubType.DIFFERENTIAL) == MachineSubType.DIFFERENTIAL)
			{
				throw new NotSupportedException(
					String.Format(Resources.MSG_NOT_SUPPORT_SUBTYPE, VM.Name));
			}
			if ((Template.Type & ScenarioType.System_DeltaClone) != ScenarioType.System_DeltaClone &&
			    (Template.Type & ScenarioType.System_KvmLinkedClone) != ScenarioType.System_KvmLinkedClone)
			{
				throw new NotSupportedException(
					String.Format(Resources.MSG_NOT_SUPPORT_TEMPLATE, Template.Name));
			}
			if (ReplicaVM == null)
				throw new OperationException(Resources.MSG_NOT_FOUND_IMAGE);
		}

		private void CheckTarget()
		{
			// Both the target and the replica must be powered off, since the target's disk is
			// swapped and the replica's disk is read as the clone parent.
			SearchVM(RequiredDomainInfo.Modify);
			if (Domain.PowerStatus != PowerStatus.POWER_OFF)
				throw new OperationException(String.Format(Resources.MSG_VM_NOT_OFF, Domain.Name));

			// The replica may live on another host, so its domain is opened through a connection
			// to that host's manager.
			Manager replicaVMManager = DaoUtility.GetHostManagerByVM(replicaVM);
			TargetConnection = GetConnection(replicaVMManager);
			replicaDomain = TargetConnection.GetVM(replicaVM, RequiredDomainInfo.Modify);
			Debug.Log("Replica({0}) on {1}", replicaVM.Name, TargetConnection.HostName);
			if (ReplicaDomain.PowerStatus != PowerStatus.POWER_OFF)
				throw new OperationException(String.Format(Resources.MSG_VM_NOT_OFF, ReplicaDomain.Name));
			if (machineProfile != null)
			{
				foreach (NetworkProfile networkProfile in MachineProfile.NetworkProfiles)
				{
					if (networkProfile.Type == NetworkType.PUBLIC)
					{
						TraceAll.Log("NIC Profile: {0}, {1}, {2}, {3}, {4}", networkProfile.Request,
									 networkProfile.IndexId, networkProfile.Address,
									 networkProfile.ConnectedDevice, networkProfile.ActiveState);
						if (!string.IsNullOrEmpty(networkProfile.ConnectedDevice))
						{
							// Only public NICs with a connected device are looked up, and on the
							// target's connection, so a missing network fails here before the disk
							// is replaced.
							GetNetwork(networkProfile.ConnectedDevice, Connection);
						}
					}
				}
				foreach (StorageProfile storageProfile in MachineProfile.StorageProfiles)
				{
					TraceAll.Log("Disk Profile: {0}, {1}, {2}MB, Type:[{3}], {4}, {5}, {6}, {7}, {8}, {9}", storageProfile.Request, storageProfile.Type, storageProfile.Size, storageProfile.DiskType, storageProfile.Number, storageProfile.Location,
			            storageProfile.Name, storageProfile.ControllerType, storageProfile.BusNumber, storageProfile.Position);
					// Only storage entries requesting CREATE are prechecked; CPU cores are then
					// checked against the target domain.
					if (storageProfile.Request == ProfileRequest.CREATE)
					{
						CheckAddStorageProfile(storageProfile);
					}
				}
				CheckCpuCoreProfile(machineProfile, Domain);
			}
		}

		private void ReplaceDisk()
		{
			// The semaphore is released in finally even when cloning throws; inside it
			// KvmMutex.Storage and then CancelLock are held for the whole swap, so other
			// operations locking KvmMutex.Storage wait until it finishes.
			WaitForSemaphore();
			try
			{
				PreLock();
				lock(KvmMutex.Storage)
				{
					PostLock();
					Trace.Log("Recreating system disk.");
					lock(CancelLock)
					{
						LibvirtStorageVolume sourceVolume = Domain.GetSystemVolume();
						if (sourceVolume == null)
							throw new OperationException(String.Format(Resources.MSG_NOT_FOUND_SYSTEM_DISK,
															Domain.Name));
						LibvirtStoragePool destinationPool = Connection.GetStoragePool(sourceVolume.PoolName);
						if (destinationPool == null)
							throw new OperationException(String.Format(Resources.MSG_NOT_FOUND_POOL,
															sourceVolume.PoolName, Manager.HostName));
						LibvirtStorageVolume parentVolume = ReplicaDomain.GetSystemVolume();
						if (parentVolume == null)
							throw new OperationException(String.Format(Resources.MSG_NOT_FOUND_SYSTEM_DISK,
															ReplicaDomain.Name));
						// The replica's pool is looked up on the target's connection, so the
						// parent volume must sit in a pool that the target host can see.
						LibvirtStoragePool parentPool = Connection.GetStoragePool(parentVolume.PoolName);
						if (parentPool == null)
							throw new OperationException(String.Format(Resources.MSG_NOT_FOUND_POOL,
															parentVolume.PoolName, Manager.HostName));
						if (Connection.GetStoragePool(parentPool.Name) == null)
							throw new OperationException(String.Format(Resources.MSG_NOT_FOUND_POOL, parentPool.Name,
															Connection.HostName));
						LibvirtStorageVolume clonedVolume = null;
						// Linked clones get a differencing volume backed by the replica's disk;
						// delta clones get a full copy whose provisioning comes from
						// IsSystemDiskThick.
						if (MachineSubType == MachineSubType.KVM_LINKED)
						{
							clonedVolume = Connection.CreateDiffVolume(Domain.Name, parentPool, parentVolume,
																	   destinationPool);
						}
						else
						{
							clonedVolume = Connection.CloneVolume(Domain.Name, IsSystemDiskThick(parentVolume), parentPool, parentVolume,
																  destinationPool);
						}

						// The old volume is deleted only after the domain has been switched to the
						// clone, so a failure during cloning or replacement leaves the original
						// disk in place; the update then reloads the domain definition.
						Domain.ReplaceVolume(clonedVolume, sourceVolume, destinationPool.GetVolType());
						Connection.DeleteVolume(sourceVolume.Path);

						Domain.Update(RequiredDomainInfo.Create);
					}
				}
			}
			finally
			{
				ReleaseSemaphore();
			}
		}

		///-------------------------------------------------------------------------------------------------
		/// <summary>
		/// Determines whether is thick
		/// </summary>
		///-------------------------------------------------------------------------------------------------

		private bool IsSystemDiskThick(LibvirtStorageVolume sourceVolume)
		{
			// The result is false when there is no profile or no storage profiles. With a SYSTEM
			// entry, its THICK_PROVISIONING flag decides; without one, the given volume's
			// converted disk type decides, e.g. a thin replica disk yields false.
			bool isSystemDiskThick = false;	
			if (machineProfile != null && machineProfile.StorageProfiles != null)
			{
				StorageProfile sp =
					machineProfile.StorageProfiles.FirstOrDefault(s => s.Type == StorageType.SYSTEM);
				if (sp == null)
				{
					TraceAll.Log("Create as thick system disk as source volume.");
					if( sourceVolume != null && ((Converter.ToDiskType(sourceVolume) & DiskType.THICK_PROVISIONING ) == DiskType.THICK_PROVISIONING))
					{
					    isSystemDiskThick = true;
					}
				}
				else if ((sp.DiskType & DiskType.THICK_PROVISIONING ) == DiskType.THICK_PROVISIONING)
				{
					isSystemDiskThick = true;
					TraceAll.Log("System Disk Request: {0}, {1}, {2}, {3}, {4}, {5}", sp.Request,
								 sp.Type, sp.Size, sp.Number, sp.Location, sp.Name);
				}
			}
			return isSystemDiskThick;
		}

		///-------------------------------------------------------------------------------------------------
		/// <summary>
		/// 	指定された構成プロファイルに従って、仮想マシンの構成を再設定する。
		/// </summary>
		///-------------------------------------------------------------------------------------------------
		
		private void ReconfigByMachineProfile()
		{
			if (MachineProfile == null) return;
			if (MachineProfile.StorageProfiles != null)
			{
				// The system entry's Name is set to the new disk's path so ModifyVM addresses the
				// disk created by ReplaceDisk rather than the deleted one.
				StorageProfile sProfile = MachineProfile.StorageProfiles.FirstOrDefault(x => x.Type == StorageType.SYSTEM);
				if (sProfile != null)
				{
					LibvirtVDisk systemDisk = Domain.GetSystemDisk();
					if (systemDisk != null)
					{
						sProfile.Name = systemDisk.Path;
					}
				}				
			}
			// ModifyVM runs synchronously; its captured exception is rethrown here so the worker
			// fails, and on success its refreshed VM replaces the base machine.
			ModifyVM action = new ModifyVM(Manager, Machine, MachineProfile);
			action.Invoke();
			if (action.Exception != null)
				throw action.Exception;
			machine = action.VM;
		}

		private void CollectVM()
		{
			// The record is rewritten when the machine is not yet tagged KVM_DELTA or KVM_LINKED,
			// or when a profile was applied; e.g. a KVM_LINKED machine rebuilt without a profile
			// is left as is.
			if (((Machine.MachineSubType & MachineSubType.KVM_DELTA) != MachineSubType.KVM_DELTA
			    && (Machine.MachineSubType & MachineSubType.KVM_LINKED) != MachineSubType.KVM_LINKED)
				|| MachineProfile != null)
			{
				if (MachineProfile != null)
					Domain.Update(RequiredDomainInfo.Collect);
				
				KvmVMMachine vmInfo = KvmVMMachine.Convert(Domain);
				if ((Machine.MachineSubType & MachineSubType.KVM_DELTA) != MachineSubType.KVM_DELTA
		    	&& (Machine.MachineSubType & MachineSubType.KVM_LINKED) != MachineSubType.KVM_LINKED)
				{
					// The template-derived subtype is added only for untagged machines, e.g. a
					// machine with neither flag rebuilt from a delta-clone template gains
					// KVM_DELTA.
					vmInfo.Model.MachineSubType |= MachineSubType;
				}
				CmdbUtility.UpdateVM(Machine, vmInfo, ManagerType.KVM_PROVIDER, NotifyMessage);
				machine = vmInfo.Model;
			}
		}

		///-------------------------------------------------------------------------------------------------
		/// <summary>
		/// 	エラー発生時の後始末
		/// </summary>
		///-------------------------------------------------------------------------------------------------
		
		protected override void CleanUp()
		{
			// Only the replica handle is freed here; it is null if CheckTarget never reached it.
			if (ReplicaDomain != null)
				ReplicaDomain.Free();
			base.CleanUp();
		}
	}
}

/*
 * Creates a frozen replica of a master VM by reference, or reuses an existing domain with exactly
 * the same name. CheckDuplicateVMName searches for the name in every VM server's DB machines and
 * live libvirt domains. CheckRecycle either rejects a match with OperationException or accepts it
 * by setting isRecycled and throwing DuplicateNameException. WorkerImpl catches that exception and
 * rethrows it when IsMasterOrReplica is true, otherwise reuses the domain. CheckSourceVM rejects
 * masters with device boot enabled, and replica system disks are never thick.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
	internal class CreateReplicaVM : KvmCreateVMOperation, ICreateReplicaVM
	{
		private static readonly string KEY_TIMEOUT = "CreateReplicaTimeout";
		/// <summary>
		/// 2 * 3600 = 7200 seconds, which becomes 7,200,000 ms in the constructor unless a value
		/// stored under KEY_TIMEOUT replaces it.
		/// </summary>
		private static readonly int defaultTimeout = 2 * 3600; // sec

		protected const string REPLICA_SNAPSHOT_NAME = ":Frozen-Replica";
		protected const string REPLICA_SNAPSHOT_DESCRIPTION = "Created for protecting the state of replica.";

		/// <summary>
		/// Only checked in CheckSourceVM; a named snapshot is ignored with a warning and the system
		/// disk is cloned.
		/// </summary>
		private Snapshot snapshot;

		// Properties
		public Machine MasterVM { get { return Machine; } }
		public Snapshot Snapshot { get { return snapshot; } }
		protected override ManagedStatus MachineManagedstatus { get { return ManagedStatus.Unmanage; } }
		protected override MachineSubType MachineMachineSubType { get { return MachineSubType.FROZEN_REPLICA; } }

		////////////////////////////////////////////////////////////
		// Constructor & destructor
		////////////////////////////////////////////////////////////
		public CreateReplicaVM(
			Manager manager,
			Machine vm,
			Machine masterVM,
			Snapshot snapshot,
			Manager vmServerManager,
			Machine vmServerMachine,
			DiskPartition datastore) :
		base(
			manager,
			vm,
			masterVM,
			vmServerManager,
			vmServerMachine,
			datastore,
			KvmOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
		{
			KvmOperation.Debug.Log("Master({0}) -> Replica({1})", masterVM.Name, vm.Name);
			this.snapshot = snapshot;
		}

		////////////////////////////////////////////////////////////
		// Public Methods
		////////////////////////////////////////////////////////////

		////////////////////////////////////////////////////////////
		// Protected Methods
		////////////////////////////////////////////////////////////
		protected override void WorkerImpl()
		{
			// Wait for Semaphore(Operation Limitation)
			WaitForSemaphore();
			try
			{
				PreLock();
				lock (KvmMutex.Storage)
				{
					PostLock();
					lock (CancelLock)
					{
						try
						{
							CreateVMByReference(true);

							if (TargetConnection.IsCdMountSupported()){
								TargetDomain.UnmountAll();
							}
						}
						catch (DuplicateNameException ex)
						{
							// A name already known to IsMasterOrReplica stays fatal; any other
							// duplicate that reached here was accepted by CheckRecycle and is
							// reused.
							if (IsMasterOrReplica())
							{
								// if the machine is already registered, just fail.
								throw ex;
							}
							// if the machine is not found, recycle the replica.
							KvmOperation.Debug.Log(string.Format(Resources.MSG_RECYCLE_REPLICA_SUCCESS, VM.Name));
							NotifyMessage(string.Format(Resources.MSG_RECYCLE_REPLICA_SUCCESS, VM.Name));
						}
						ProgressPercentage = 80;

						// Passes true for a new replica and false for a recycled one.
						CreateVMDBCollect(!isRecycled);

						if (isRecycled)
						{
							// Only a recycled replica updates its snapshot; a new one has nothing
							// to update.
							UpdateSnapshot();
						}
					}
				}
			}
			finally
			{
				ReleaseSemaphore();
			}
		}

		protected override void CheckSourceVM()
		{
			base.CheckSourceVM();
			// Device boot on the master fails the operation before any copy starts.
			if (Domain.IsDeviceBootEnabled())
			{
				throw new OperationException(string.Format(Resources.MSG_DEVICE_BOOT_SET, vm.Name));
			}
			if (snapshot == null)
			{
				return;
			}

			if (!string.IsNullOrEmpty(snapshot.Name))
			{
				KvmOperation.Warning.Log("Specifying snapshot for Template is not supported yet. Input({0}) is ignored and system disk will be cloned.", snapshot.Name);
			}
		}

		internal override void CheckDuplicateVMName(string name, KvmConnection host)
		{
			List<Manager> allVms = DaoUtility.GetAllManagers(ManagerType.VM, false);

			foreach (Manager vmServer in allVms)
			{
				List<Machine> replicas = DaoUtility.GetMachines(vmServer);
				// Matches the exact name, unlike the prefix match used for replica copies.
				if (replicas.Exists(mach => IsVM(mach) && mach.Name.Equals(name)))
				{
					CheckRecycle(name, vmServer, host);
				}
			}

			foreach (Manager vmServer in allVms)
			{
				KvmConnection targetVms = null;
				try
				{
					// An unreachable server is logged and skipped; finally closes the connection
					// in every case.
					targetVms = GetConnection(vmServer, true);
					if (targetVms.ExistsVMName(name))
					{
						CheckRecycle(name, vmServer, host);
					}
				}
				catch (LibvirtConnectionException)
				{
					KvmOperation.TraceAll.Log("Failed to connect. Skip. {0}", vmServer.HostName);
					continue;
				}
				finally
				{
					if (targetVms != null)
					{
						targetVms.Close();
					}
				}
			}
		}
		// Check whether the VM is recyclable or not.
		private void CheckRecycle(string name, Manager manager, KvmConnection targetVms)
		{
			// A match on any host other than the target connection is rejected outright instead of
			// switching connections.
			if (manager.HostName != targetVms.HostName)
			{
				// Same name VMs are found in different network:
				// VM1 -> Redmine
				// VM2 -> Zabbix
				throw new OperationException(string.Format(Resources.MSG_RECYCLE_REPLICA_FAILURE, name) + string.Format(Resources.MSG_REPLICA_VMS_ERROR, manager.HostName));
			}

			TargetDomain = TargetConnection.GetDomain(name, RequiredDomainInfo.Create);
			LibvirtStorageVolume systemVol = TargetDomain.GetSystemVolume();
			// A missing system volume, or one in a different pool, rejects reuse; the message
			// shows an empty pool name when the volume is missing.
			if (systemVol == null || systemVol != null &&
				systemVol.PoolName != TargetPool.Name)
			{
				string poolName = systemVol != null ? systemVol.PoolName : string.Empty;
				throw new OperationException(string.Format(Resources.MSG_RECYCLE_REPLICA_FAILURE, name) + string.Format(Resources.MSG_REPLICA_DATACENTER_ERROR, poolName));
			}

			if (TargetDomain.IsDeviceBootEnabled())
			{
				throw new OperationException(string.Format(Resources.MSG_RECYCLE_REPLICA_FAILURE, name) + string.Format(Resources.MSG_DEVICE_BOOT_SET, name));
			}

			// The flag is set before the throw, so WorkerImpl sees the recycle; TargetDomain keeps
			// the accepted domain.
			isRecycled = true;
			throw new DuplicateNameException(string.Format(Resources.MSG_VM_NAME_USED, name));
		}
		/// <summary>
		/// Replica system disks are never thick.
		/// </summary>
		protected override bool IsSystemDiskThick()
		{
			return false;
		}
	}
}

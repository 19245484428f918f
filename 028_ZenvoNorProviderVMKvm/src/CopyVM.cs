/*
 * Copies a source VM into a new KVM domain by reference, then records the new machine in the
 * database. The work runs under the operation semaphore, the storage mutex and the cancel lock.
 * For a replica copy, the name check looks across every VM server for DB machines and live domains
 * whose names share the part before the last hyphen. A candidate whose system disk sits in the
 * target pool is adopted: CheckRecycle sets isRecycled and throws DuplicateNameException, and
 * WorkerImpl catches it and keeps the existing domain. A reused domain gets its snapshot record
 * refreshed, while a new replica inherits the source machine's snapshot list.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
	internal class CopyVM : KvmCreateVMOperation, ICopyVM
	{
		private static readonly string KEY_TIMEOUT = "CopyVMTimeout";
		/// <summary>
		/// The value is in seconds and is multiplied by 1000 in the constructor, so the base gets
		/// 7,200,000 ms unless a value stored under KEY_TIMEOUT replaces the default.
		/// </summary>
		private static readonly int defaultTimeout = 7200; // sec

		/// <summary>
		/// Fixed at construction; it selects the replica branches in FindSourceVolume,
		/// CheckDuplicateVMName, ModifyDBValue, the DuplicateNameException handler and the machine
		/// subtype.
		/// </summary>
		private bool isReplica;

		// Properties
		public Machine SourceVM { get { return Machine; } }
		public bool IsReplica { get { return isReplica; } }

		////////////////////////////////////////////////////////////
		// Constructor & destructor
		////////////////////////////////////////////////////////////
		public CopyVM(
			Manager manager,
			Machine vm,
			Machine masterVM,
			Manager vmServerManager,
			Machine vmServerMachine,
			DiskPartition datastore,
			bool isReplica):
			base(
			manager,
			vm,
			masterVM,
			vmServerManager,
			vmServerMachine,
			datastore,
			KvmOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
		{
			KvmOperation.Debug.Log("Source({0}) -> Target({1})", masterVM.Name, vm.Name);

			this.isReplica = isReplica;
		}

		////////////////////////////////////////////////////////////
		// Public Methods
		////////////////////////////////////////////////////////////

		////////////////////////////////////////////////////////////
		// Protected Methods
		////////////////////////////////////////////////////////////
		protected override void WorkerImpl()
		{
			// The name is validated before any semaphore wait or lock, so an invalid name fails
			// without blocking.
			CheckValidVMName(VM.Name);
			WaitForSemaphore();
			try
			{
				PreLock();
				// PreLock runs before this storage lock is taken and PostLock runs right after it,
				// both still inside the semaphore's try block.
				lock (KvmMutex.Storage)
				{
					PostLock();
					lock (CancelLock)
					{
						try
						{
							// If a DuplicateNameException escapes this call, the handler below
							// decides whether the existing domain is reused or the copy fails.
							CreateVMByReference(true);

							if (TargetConnection.IsCdMountSupported())
							{
								TargetDomain.UnmountAll();
							}

							AdjustCpuTune(TargetDomain);
						}
						catch (DuplicateNameException ex)
						{
							// A non-replica copy never reuses a domain, so any duplicate name is
							// fatal; a replica also fails when IsMasterOrReplica is true.
							if (!IsReplica)
							{
								throw ex;
							}
							if (IsMasterOrReplica())
							{
								throw ex;
							}

							// cross VMS machine recycle
							if (TargetConnection.HostName != vmServerManager.HostName)
							{
								// vms01:repli01 NG -> vms02:repli01 OK
								KvmOperation.Debug.Log("Specified Server({0}) -> VM found on ({1}).", vmServerManager.HostName, TargetConnection.HostName);
								// CheckRecycle may have switched TargetConnection to the host
								// where the candidate lives, so vmServerManager is pointed at that
								// host's manager; it stays unchanged when the lookup returns null.
								Manager replicaVMS = DaoUtility.GetHostManagerByName(TargetConnection.HostName);
								if (replicaVMS != null)
								{
									vmServerManager = replicaVMS;
								}
							}

							KvmOperation.Debug.Log("Specified Edge Cache Replica({0}) -> VM found({1})", VM.Name, TargetDomain.Name);
							NotifyMessage(string.Format(Resources.MSG_RECYCLE_REPLICA_SUCCESS, TargetDomain.Name));
						}
						ProgressPercentage = 80;

						// Passes true for a newly created domain and false for a recycled one.
						CreateVMDBCollect(!isRecycled);

						if (isRecycled)
						{
							UpdateSnapshot();
						}
						else if (isReplica)
						{
							// A new replica copies the source Machine's KEY_SNAPSHOT entry onto
							// the new vm record and saves it; nothing changes when the entry is
							// absent or null.
							string snapshotIds = null;
							if (Machine.ExtendedParameters.TryGetValue(KEY_SNAPSHOT, out snapshotIds)
								&& snapshotIds != null)
							{
								vm.ExtendedParameters[KEY_SNAPSHOT] = snapshotIds;
								CmdbUtility.UpdateMachine(vm);
							}
						}
					}
				}
			}
			finally
			{
				// Sits in finally so the semaphore is returned even when creation, recycling or DB
				// steps throw.
				ReleaseSemaphore();
			}
		}

		protected override void FindSourceVolume()
		{
			base.FindSourceVolume();

			// A replica cannot be built without the source system disk, so a missing volume is an
			// error here instead of being tolerated.
			if (IsReplica && SourceVolume == null)
			{
				throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_SYSTEM_DISK, Domain.Name));
			}
		}

		internal override void CheckDuplicateVMName(string name, KvmConnection host)
		{
			if (IsReplica)
			{
				// Format = {vmname}-{replicaname}-###
				// Detect recycle VM 
				int lastIndex = name.LastIndexOf('-');
				// A name without a hyphen returns at once, skipping both the recycle search and
				// the base duplicate check.
				if (lastIndex < 0)
				{
					return;
				}
				// The trailing hyphen is kept, e.g. "vm-rep-003" gives "vm-rep-", which matches
				// every numbered sibling with that prefix.
				string baseName = name.Substring(0, lastIndex + 1);
				// The first loop scans DB machine records on every VM server, and the second scans
				// each server's live libvirt domain list.
				List<Manager> allVms = DaoUtility.GetAllManagers(ManagerType.VM, false);

				foreach (Manager vmServer in allVms)
				{
					List<Machine> replicas = DaoUtility.GetMachines(vmServer);

					foreach (var item in replicas.FindAll(mach => IsVM(mach) && mach.Name.StartsWith(baseName)))
					{
						CheckRecycle(item.Name, vmServer, host);
					}
				}

				foreach (Manager vmServer in allVms)
				{
					KvmConnection targetVms = null;

					try
					{
						// An unreachable server is logged and skipped; finally closes any
						// connection that was opened, whether or not the scan succeeded.
						targetVms = GetConnection(vmServer, true);
						foreach (var item in targetVms.GetVMList())
						{
							if (item.Name.StartsWith(baseName))
							{
								CheckRecycle(item.Name, vmServer, host);
							}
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
			// Normal duplicate check
			else
			{
				base.CheckDuplicateVMName(name, host);
			}
		}

		// Check whether the VM is recyclable or not.
		private void CheckRecycle(string name, Manager manager, KvmConnection targetVms)
		{
			// When the candidate is on a different host than the target connection, a separate
			// connection is opened to inspect its domain.
			KvmConnection connection = null;
			if (manager.HostName != targetVms.HostName)
			{
				connection = GetConnection(manager);
				TargetDomain = connection.GetDomain(name, RequiredDomainInfo.Create);
			}
			else
			{
				TargetDomain = TargetConnection.GetDomain(name, RequiredDomainInfo.Create);
			}

			LibvirtStorageVolume systemVol = TargetDomain.GetSystemVolume();
			if (systemVol == null)
			{
				KvmOperation.Warning.Log("Edge candidate({0}) has no system disk found.", TargetDomain.Name);
			}
			else
			{
				// The candidate is adopted only if its system disk is in the target pool. Any
				// extra connection replaces the target connection, and the throw ends the search.
				// Because the throw skips Free and Close below, the adopted domain stays in
				// TargetDomain.
				if (systemVol.PoolName == TargetPool.Name)
				{
					if (connection != null)
					{
						TargetConnection.Close();
						TargetConnection = connection;
					}
					isRecycled = true;
					throw new DuplicateNameException(string.Format(Resources.MSG_VM_NAME_USED, name));
				}
				KvmOperation.TraceAll.Log("Edge candidate({0}) found on different storage({1}).", TargetDomain.Name, systemVol.PoolName);
			}
			// A rejected candidate is freed, and its extra connection is closed, before the search
			// moves on.
			TargetDomain.Free();
			if (connection != null)
			{
				connection.Close();
			}
		}

		// Update Order.cpuShare value: only when CPU tune is not available.
		protected override void ModifyDBValue()
		{
			// Replicas skip the CPU share update entirely.
			if (isReplica)
			{
				return;
			}

			// if cputune is supported, db update has already done in AdjustCpuTune
			if (!TargetConnection.IsCpuTuneSupported())
			{
				// Derives the KVM share from the source Machine's CPU record; this runs only when
				// libvirt lacks cputune.
				TargetDomain.CpuShare = Converter.ToKvmCpuShare(GetCpuShare(DaoUtility.GetCpu(Machine)));
				KvmOperation.Debug.Log("CPU Share value(KVM):{0}", TargetDomain.CpuShare);
			}
		}

		// Specification in derived classes
		protected override ManagedStatus MachineManagedstatus { get { return ManagedStatus.Unmanage; } }
		protected override MachineSubType MachineMachineSubType
		{
			get
			{
				// The subtype follows isReplica.
				if (IsReplica)
				{
					return MachineSubType.EDGE_CACHE_REPLICA;
				}
				else
				{
					return MachineSubType.NONE;
				}
			}
		}
	}
}

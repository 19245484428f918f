/*
 * Builds a new KVM domain from a machine profile instead of a source VM. It connects to the chosen
 * server, checks the name and storage pool, assembles the domain definition and commits it. It
 * then applies CPU tuning, creates or attaches disks and CD drives, and writes the DB record.
 * Every profile-driven step is skipped when machineProfile is null, which leaves a 1 GB domain
 * with no disks or NICs. The Windows flag still comes from osNameInfo, which must be non-null. The
 * work runs under the operation semaphore, the storage mutex and the cancel lock. When libvirt
 * lacks cputune, ModifyDBValue falls back to a CPU share.
 */
using System;
using System.Linq;
using System.Threading;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
	internal class CreateEmptyVM: KvmCreateVMOperation, ICreateEmptyVM
	{
		private static readonly string KEY_TIMEOUT = "CreateEmptyVMTimeout";
		/// <summary>
		/// 300 seconds becomes 300,000 ms in the constructor unless a value stored under
		/// KEY_TIMEOUT replaces it.
		/// </summary>
		private static readonly int defaultTimeout = 300; // sec

		private static readonly string KEY_CONSOLE_KEYMAP = "ConsoleKeymap";
		/// <summary>
		/// Read from the registry key KEY_CONSOLE_KEYMAP to set the graphics console keymap; this
		/// value is used when no keymap is configured there.
		/// </summary>
		private static readonly string DEFAULT_CONSOLE_KEYMAP = "ja";

		private MachineProfile machineProfile;
		private OsNameInformation osNameInfo;

		/// <summary>
		/// Set by FindTargetPool and used by CreateSystemDisk, so CheckTarget must run before any
		/// disk is created.
		/// </summary>
		private LibvirtStoragePool targetPool;

		// Properties
		public MachineProfile MachineProfile
		{
			get { return machineProfile; }
		}
		public OsNameInformation OsNameInfo
		{
			get { return osNameInfo; }
		}
		protected override ManagedStatus MachineManagedstatus { get { return ManagedStatus.Unmanage; } }
		protected override MachineSubType MachineMachineSubType { get { return MachineSubType.NONE; } }

		////////////////////////////////////////////////////////////
		// Constructor & destructor
		////////////////////////////////////////////////////////////
		public CreateEmptyVM(
			Manager manager,
			Machine vm,
			MachineProfile machineProfile,
			OsNameInformation osNameInfo,
			Manager vmServerManager,
			Machine vmServerMachine,
			DiskPartition datastore) :
		base(
			manager,
			vm,
			null,	// masterVM
			vmServerManager,
			vmServerMachine,
			datastore,
			KvmOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
		{
			KvmOperation.Debug.Log("Create ({0})", vm.Name);
			this.machineProfile = machineProfile;
			this.osNameInfo = osNameInfo;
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
				// Connection, name and pool checks happen before the storage lock; a failure
				// leaves through finally, which releases the semaphore.
				CheckTarget();

				PreLock();
				lock (KvmMutex.Storage)
				{
					PostLock();
					lock (CancelLock)
					{
						// Create XML
						TargetDomain = new LibvirtDomain(TargetConnection, VM.Name, GetMemory());
						TargetDomain.SetXmlAddGraphics(true, 0, true, KvmOperation.GetRegistryString(KEY_CONSOLE_KEYMAP, DEFAULT_CONSOLE_KEYMAP));
						TargetDomain.SetXmlTablet();
						TargetDomain.SetXmlHdCdBoot();
						if (TargetConnection.IsGuestAgentSupported()){
							TargetDomain.SetXmlAgentChannel(true, this.VM.Name);
						}
						if (machineProfile != null)
						{
							// Create CPU core settings
							SetCpuNum(machineProfile.CpuProfile, TargetDomain);
							SetCpuTopology(machineProfile, TargetDomain);

							SetNetwork();
						}

						// Only these three OS types get the Windows-specific settings; every other
						// type uses the default definition.
						if (osNameInfo.OsType == OperatingSystemType.WINDOWS ||
							osNameInfo.OsType == OperatingSystemType.WINDOWS2008_64
							|| osNameInfo.OsType == OperatingSystemType.WINDOWS_GENEREIC){
							TargetDomain.SetXmlWindows();
						}
						TargetDomain.CommitXml();

						// Create Disks
						if (machineProfile != null)
						{
							// CpuTune must be applied before boot action
							SetCpuTune();

							// The system disk may be null (no storage profiles or no System
							// profile), and CreateExtendedDisks then adds nothing.
							LibvirtStorageVolume systemDisk = CreateSystemDisk();
							CreateExtendedDisks(systemDisk);

							AddCdDrives(machineProfile.StorageProfiles, TargetConnection, TargetDomain);
						}
						ProgressPercentage = 80;

						// Always passes true because this operation never recycles an existing
						// domain.
						CreateVMDBCollect(true);
					}
				}
			}
			finally
			{
				ReleaseSemaphore();
			}
		}

		private void CheckTarget()
		{
			// The connection stored here is used by every later step, including the pool lookup
			// and domain creation.
			TargetConnection = GetConnection(vmServerManager);
			CheckDuplicateVMName(VM.Name, TargetConnection);
			FindTargetPool();
		}

		private void FindTargetPool()
		{
			// A missing datastore or datastore name fails before the pool lookup.
			if (Datastore == null || Datastore.Name == null)
			{
				throw new OperationException(Resources.MSG_NO_GOOD_DATACENTER);
			}
			targetPool = TargetConnection.GetStoragePool(Datastore.Name);
			if (targetPool == null)
			{
				throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_POOL, Datastore.Name, vmServerManager.HostName));
			}
		}

		private uint GetMemory()
		{
			// 1024 * 1024 KB = 1 GB, used when there is no profile or no memory profile.
			uint DEFAULT_KB = 1024 * 1024; // 1GB
			if (machineProfile == null ||
				machineProfile.MemoryProfile == null)
			{
				return DEFAULT_KB;
			}

			KvmOperation.TraceAll.Log("Memory Profile:{0}MB", machineProfile.MemoryProfile.VirtualQuantity);
			return Converter.ToMemoryKB(machineProfile.MemoryProfile);
		}

		private void SetNetwork()
		{
			if (machineProfile.NetworkProfiles == null)
			{
				return;
			}

			// Only Internal NICs with a ConnectedDevice become interfaces; other types and
			// unconnected NICs are logged and skipped.
			foreach (NetworkProfile profile in machineProfile.NetworkProfiles)
			{
				KvmOperation.TraceAll.Log("NIC Request: {0}, {1}, {2}, {3}",
					profile.Request, profile.Type, profile.IndexId, profile.ConnectedDevice);
				// Not supported Now
				if (profile.Type != NetworkType.Internal)
				{
					KvmOperation.TraceAll.Log("Invalid Network Type: {0}", profile.Type);
					continue;
				}
				if (profile.ConnectedDevice == null)
				{
					// ConnectedDevice: A Network is not specified. Ignored.
					KvmOperation.Warning.Log(Resources.MSG_NIC_NONETWORK_NOT_SUPPORTED);
					continue;
				}

				// When the host cannot apply bandwidth limits, they are dropped with a warning,
				// but the NIC is still added.
				Bandwidth[] bandwidth = GetBandwidth(profile, null);
				if (bandwidth != null && !TargetConnection.IsBandwidthSupported())
				{
					KvmOperation.Warning.Log(Resources.MSG_NIC_BANDWIDTH_NOT_SUPPORTED);
					bandwidth = null;
				}
				
				TargetDomain.SetXmlAddNic(
					GetNetwork(profile.ConnectedDevice, TargetConnection),	// Network Connection Source.
					null,		// Nic driver name.
					false,		// Mac specification is not supported by now.
					bandwidth
					);
			}
		}

		private void SetCpuTune()
		{
			// Tuning is skipped when there is no CPU profile or libvirt lacks cputune. The warning
			// in that case appears only when a nonzero Limit was requested. Tuning is also skipped
			// when the domain's rated CPU frequency is 0.
			if (machineProfile.CpuProfile == null)
			{
				return;
			}

			if (!TargetConnection.IsCpuTuneSupported())
			{
				if (machineProfile.CpuProfile.Limit != 0)
				{
					KvmOperation.Warning.Log("CPU Limit is not supported by libvirt version:{0}", TargetConnection.LibVersion);
				}
				return;
			}

			if (TargetDomain.CpuRatedFrequency == 0)
			{
				KvmOperation.Warning.Log("Failed to get cpu frequency. Skip CPU Tuning.");
				return;
			}

			SetCpuTune(machineProfile.CpuProfile, TargetDomain);
		}

		private LibvirtStorageVolume CreateSystemDisk()
		{
			// Only the first profile of type System is used; none means no system disk is created.
			if (machineProfile.StorageProfiles == null)
			{
				return null;
			}

			StorageProfile sysProfile = machineProfile.StorageProfiles.FirstOrDefault(s => s.Type == StorageType.System);
			if (sysProfile == null)
			{
				return null;
			}
			KvmOperation.TraceAll.Log(
				"Disk Profile: {0}, {1}, {2}MB, Type:[{3}], {4}, {5}, {6}, {7}, {8} {9}, {10}",
				sysProfile.Name, sysProfile.Request, sysProfile.Type, sysProfile.Size, sysProfile.DiskType,
				sysProfile.Number, sysProfile.Location, sysProfile.ControllerType,
				sysProfile.BusNumber, sysProfile.Position, sysProfile.Limit
				);
			

			// UpdateNode refreshes the host's disk information before a volume is created or
			// looked up.
			CheckLvm(sysProfile, targetPool);
			TargetConnection.UpdateNode(RequiredNodeInfo.Disk);

			string prefix = null;
			// Virtio and VirtioScsi use the "virtio" bus, Ide uses "ide", and Scsi uses "scsi".
			// Any other controller type throws NotSupportedException.
			if (sysProfile.ControllerType == ZenvoNor.ControllerType.Virtio || sysProfile.ControllerType == ZenvoNor.ControllerType.VirtioScsi)
			{
				prefix = "virtio";
			}
			else if (sysProfile.ControllerType == ZenvoNor.ControllerType.Ide)
			{
				prefix = "ide";
			}
			else if (sysProfile.ControllerType == ZenvoNor.ControllerType.Scsi)
			{
				if (!TargetConnection.IsScsiSupported())
				{
					throw new OperationException(Resources.MSG_NOT_SUPPORT_SCSI);
				}
				prefix = "scsi";
				// SCSI also needs a controller, placed at the first open PCI slot; ElementAt(0)
				// throws if there is none.
				TargetDomain.AddController(0, TargetDomain.GetPciOpenSlots().ElementAt(0));
			}
			else
			{
				throw new NotSupportedException(string.Format(Resources.MSG_NOT_SUPPORT_CONTROLLERTYPE, sysProfile.ControllerType));
			}

			// When the host lacks I/O throttling, Limit is reset to 0 on the profile object
			// itself, so later use of this profile sees no limit.
			if (sysProfile.Limit != 0 && !TargetConnection.IsIOThrottlingSupported())
			{
				KvmOperation.Warning.Log(Resources.MSG_DISK_IOPS_NOT_SUPPORTED);
				sysProfile.Limit = 0;
			}

			LibvirtStorageVolume systemDisk = null;
			// A create request builds a new qcow2 volume in the target pool and registers it with
			// the connection. Otherwise an existing volume is found by name, after
			// CheckDiskAssignment, and attached; a missing volume is an error.
			if (IsCreateRequest(sysProfile))
			{
				KvmOperation.Debug.Log("Create system disk:{0}MB {1} {2} {3}", sysProfile.Size, targetPool.Name, prefix, sysProfile.Limit);
				systemDisk = TargetDomain.AddVolume(
					"qcow2",
					Converter.ToCapacity(sysProfile),
					Converter.ToAlllocation(sysProfile),
					targetPool,
					prefix,	// storageInterface
					sysProfile.Limit
					);
				TargetConnection.SetVolume(systemDisk);
			}
			else
			{
				KvmOperation.Debug.Log("Connect system disk:{0} {1} {2}", sysProfile.Name, prefix, sysProfile.Limit);
				CheckDiskAssignment(sysProfile.Name);
				systemDisk = TargetConnection.GetVolume(sysProfile.Name);
				if (systemDisk == null)
				{
					throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_FILE, sysProfile.Name));
				}
				TargetDomain.ConnectVolume(systemDisk, targetPool, prefix, sysProfile.Limit);
			}
			return systemDisk;
		}

		private void CreateExtendedDisks(LibvirtStorageVolume systemDisk)
		{
			if (machineProfile.StorageProfiles == null || systemDisk == null)
			{
				return;
			}

			// Extended disks are added only when at least one Extended profile exists. The
			// domain's disk info is refreshed first so AddStorage works against the disks already
			// attached.
			if (machineProfile.StorageProfiles.ToList().Any(s => s.Type == StorageType.Extended))
			{
				CheckStorageProfiles(machineProfile.StorageProfiles);
				TargetDomain.Update(RequiredDomainInfo.Disk);
				AddStorage(machineProfile.StorageProfiles, TargetConnection, TargetDomain, Datastore);
			}
		}

		// Update Order.cpuShare value: only when CPU tune is not available.
		protected override void ModifyDBValue()
		{
			// Nothing is written without a CPU profile; with cputune support the share is also
			// left alone.
			if (machineProfile == null || machineProfile.CpuProfile == null)
			{
				return;
			}

			// libvirt version specification
			if (TargetConnection.IsCpuTuneSupported())
			{
				return;
			}

			// The profile's Weight is converted to a KVM share and set on the domain.
			ulong newCpuShare = Converter.ToKvmCpuShare(machineProfile.CpuProfile.Weight);
			KvmOperation.Debug.Log("CPU Share value(KVM):{0} -> {1}", TargetDomain.CpuShare, newCpuShare);
			TargetDomain.CpuShare = newCpuShare;
		}
	}
}

/*
 * Provides the shared machine-level work for KVM operations through libvirt: finding the domain,
 * validating names, MAC addresses, networks and disk placement, and writing CPU, memory, bandwidth
 * and storage settings into the domain. A derived operation usually calls SearchVM first to fill
 * the cached domain, and CleanUp later frees it. Most setters compare the requested value with the
 * domain's current one and only write the domain when they differ, logging "No ... modification"
 * otherwise. A static semaphore with one permit is shared by every instance, so WaitForSemaphore
 * and ReleaseSemaphore serialise the sections between them across all machine operations in the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm {
	public abstract class KvmMachineOperation : KvmOperation {
		/// <summary>
		/// Protected key for derived operations; it is not read anywhere in this class.
		/// </summary>
		protected const string KEY_SNAPSHOT = "SNAPSHOT";
		/// <summary>
		/// Custom profile property whose value sets the cores per socket; SetCpuTopology and
		/// CheckCpuCoreProfile read it.
		/// </summary>
		private const string CUSTOM_PROFILE_CORES_PER_SOCKET = "vm.vcpu.cores-per-socket";

		protected Machine machine;

		public Machine Machine => machine;

		/// <summary>
		/// Cached libvirt handle for the machine. It is filled by the SearchVM overloads and freed
		/// and cleared in CleanUp, so members that use Domain need a SearchVM call first.
		/// </summary>
		private LibvirtDomain domain;

		internal LibvirtDomain Domain => domain;

		/// <summary>
		/// Static, so one semaphore is shared by every machine operation in the process rather than
		/// one per instance.
		/// </summary>
		static Semaphore semaphore = null;
		/// <summary>
		/// With one permit, at most one operation at a time can be inside a
		/// WaitForSemaphore/ReleaseSemaphore section.
		/// </summary>
		static int maxConcurrency = 1;

		/// <summary>
		/// Holds the cores-per-socket property once SetCpuTopology has applied it from the profile;
		/// it stays null when the topology came from the domain.
		/// </summary>
		protected CustomProperty appliedCustomProperty;


		static KvmMachineOperation() {
			semaphore = new Semaphore(maxConcurrency, maxConcurrency);
		}

		public KvmMachineOperation(Manager manager, Machine machine) : base(manager) {
			this.machine = machine;
		}
		public KvmMachineOperation(Manager manager, Machine machine, bool cancelSupported) : base(manager, cancelSupported) {
			this.machine = machine;
		}

		public KvmMachineOperation(Manager manager, Machine machine, int timeout) : base(manager, timeout) {
			this.machine = machine;
		}

		public KvmMachineOperation(Manager manager, Machine machine, int timeout, bool cancelSupported) : base(manager, timeout, cancelSupported) {
			this.machine = machine;
		}

		protected bool IsVM() {
			return IsVM(machine);
		}

		/// <summary>
		/// Throws NotSupportedException when the machine is not a VM, so callers can stop before
		/// touching libvirt.
		/// </summary>
		protected void CheckVM() {
			if (!IsVM()) {
				throw new NotSupportedException(ZenvoNor.Provider.VM.Kvm.Resources.MSG_HOST_IS_NOT_SUPPORT);
			}
		}

		protected virtual void SearchVM() {
			domain = SearchVM(machine, RequiredDomainInfo.Standard);
		}

		/// <summary>
		/// Resolves the domain on a given connection instead of the default one, as when an
		/// operation works on a second host.
		/// </summary>
		internal virtual void SearchVM(KvmConnection conn) {
			LibvirtDomain vm = conn.GetVM(machine, RequiredDomainInfo.Standard);
			Debug.Log("{0} on {1}", vm.Name, conn.HostName);
			domain = vm;
		}

		internal void SearchVM(RequiredDomainInfo r) {
			domain = SearchVM(machine, r);
		}

		/// <summary>
		/// Frees the libvirt domain and clears the field before the base cleanup, so a second
		/// CleanUp call does not free it again.
		/// </summary>
		protected override void CleanUp() {
			if (domain != null) {
				domain.Free();
				domain = null;
			}
			base.CleanUp();
		}

		/// <summary>
		/// The name must be unused both among VMs recorded in the DAO store and on the target host
		/// itself; either hit throws the same DuplicateNameException.
		/// </summary>
		internal virtual void CheckDuplicateVMName(string name, KvmConnection host) {

			var vmList = DaoUtility.GetMachines(Manager);
			if (vmList.Exists(m => IsVM(m) && m.Name.Equals(name))) {
				throw new DuplicateNameException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_VM_NAME_USED, name));
			}

			if (host.ExistsVMName(name)) {
				throw new DuplicateNameException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_VM_NAME_USED, name));
			}
		}

		/// <summary>
		/// A null name passes; only a name containing a space is rejected.
		/// </summary>
		internal virtual void CheckValidVMName(string name) {
			if (name != null && name.Contains(" ")) {
				throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_VM_NAME_WHITESPACE, name));
			}
		}

		/// <summary>
		/// For each NIC, the machines recorded with that MAC address are looked up and the machine
		/// with the given id is removed from the list. Any machine left means a conflict, and the
		/// message names the first one and the count. Example: two other machines holding the
		/// address give list.Count 2 and throw.
		/// </summary>
		internal void CheckDuplicateMacAddress(LibvirtDomain vm, Guid id) {
			foreach (var n in vm.NicList) {
				var list = DaoUtility.GetMachines(n.Address);
				if (list != null && list.Count != 0) {
					list.RemoveAll(m => m.Identifier == id);
					if (list.Count != 0) {
						throw new AddressConflictException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_DUPLICATE_MAC, vm.Name, n.Address, list[0].Name, list.Count));
					}
				}
			}
		}

		/// <summary>
		/// A machine counts as a replica when its sub-type flags include LogicalVolume or Snapshot;
		/// either flag alone is enough.
		/// </summary>
		protected bool IsReplicaVM() {
			if ((Machine.MachineSubType & MachineSubType.LogicalVolume) == MachineSubType.LogicalVolume
				|| (Machine.MachineSubType & MachineSubType.Snapshot) == MachineSubType.Snapshot)
				return true;

			return false;
		}

		protected bool IsMasterVM() {
			if ((Machine.MachineSubType & MachineSubType.SnapshotMaster) == MachineSubType.SnapshotMaster)
				return true;

			return false;
		}

		/// <summary>
		/// The share is only written here when the host lacks cputune support. It is read from the
		/// stored CPU part of the machine.
		/// </summary>
		protected void SetCpuShare() {
			if (!Connection.IsCpuTuneSupported()) {
				SetCpuShare(GetCpuShare(DaoUtility.GetCpu(Machine)));
			}
		}
		/// <summary>
		/// A share of 0 means nothing was configured and is skipped. Failures are logged as
		/// warnings rather than thrown, so the operation goes on.
		/// </summary>
		protected void SetCpuShare(int share) {
			if (share != 0) {
				try {
					Domain.SetCpuShare(Converter.ToKvmCpuShare(share));
				} catch (Exception e) {
					Warning.Log("Failed to set cpu share:{0}", e);
				}
			}
		}

		/// <summary>
		/// Returns 0 for a missing part, a missing value or text that does not parse as an int,
		/// which SetCpuShare then treats as "no share".
		/// </summary>
		protected int GetCpuShare(Parts cpu) {
			if (cpu == null || cpu.ShareValue == null) {
				return 0;
			}

			int i;
			if (int.TryParse(cpu.ShareValue, out i)) {
				return i;
			}

			return 0;
		}

		/// <summary>
		/// A VirtualQuantity of 0 counts as unspecified and leaves the CPU count as it is. The
		/// quantity is narrowed to ushort for the domain XML.
		/// </summary>
		internal void SetCpuNum(ResourceAllocationBase profile, LibvirtDomain vm) {
			if (!IsCpuProfileSpecified(profile)) {
				return;
			}
			TraceAll.Log("CPU Profile:{0} {1} {2} {3}", profile.Request, profile.VirtualQuantity, profile.Weight, profile.Limit);
			if (vm.CpuNum == profile.VirtualQuantity) {
				TraceAll.Log("No CPU quantity modification");
				return;
			}
			Debug.Log("CPU quantity:{0} -> {1}", vm.CpuNum, profile.VirtualQuantity);
			vm.SetXmlCpu((ushort)profile.VirtualQuantity);
		}

		/// <summary>
		/// Topology comes from the cores-per-socket property when it is set; otherwise it keeps the
		/// domain's current cores per socket, but only when the CPU count is changing. Sockets are
		/// cpu / core and threads are always 1. Example: 8 CPUs at 4 cores gives 2 sockets; 8 CPUs
		/// at 3 cores fails because 8 % 3 is 2.
		/// </summary>
		internal void SetCpuTopology(MachineProfile profile, LibvirtDomain vm) {
			if (profile == null || vm == null) {
				return;
			}

			int cpu;
			int core;
			var p = profile.FindCustomProperty(CUSTOM_PROFILE_CORES_PER_SOCKET);
			if (p == null || p.Value == null) {
				// Without the property there is nothing to redo when the CPU count is unchanged or
				// when the domain reports no core count.
				if (!IsCpuProfileSpecified(profile.CpuProfile) || profile.CpuProfile.VirtualQuantity == vm.CpuNum || vm.CpuCores == 0) {
					return;
				}
				cpu = profile.CpuProfile.VirtualQuantity;
				core = (int)vm.CpuCores;
			} else {
				// With the property set, an unspecified CPU profile falls back to the domain's
				// current CPU count.
				cpu = IsCpuProfileSpecified(profile.CpuProfile) ? profile.CpuProfile.VirtualQuantity : vm.CpuNum;
				if (!int.TryParse(p.Value, out core)) {
					throw new OperationException(string.Format(Resources.MSG_INVALID_CORE_NUM, p.Value, cpu));
				}
				TraceAll.Log("Cores:{0}", p.Value);
				// Recorded only on this branch, so only a topology driven by the custom property
				// is reported as applied.
				appliedCustomProperty = p;
			}
			// Cores must be between 1 and the CPU count and must divide it exactly, which keeps
			// sockets a whole number.
			if (core <= 0 || core > cpu || ((cpu % core) != 0)) {
				throw new OperationException(string.Format(Resources.MSG_INVALID_CORE_NUM, core, cpu));
			}
			var socket = cpu / core;
			if (socket == vm.CpuSockets && core == (int)vm.CpuCores) {
				TraceAll.Log("No CPU topology modification");
				return;
			}
			Debug.Log("CPU topology:Sockets:{0} -> {1} Cores:{2} -> {3} Threads:{4} -> {5}", vm.CpuSockets, socket, vm.CpuCores, core, vm.CpuThreads, 1);
			vm.SetXmlCpuTopology((uint)socket, (uint)core, 1);
		}

		protected virtual bool IsCpuProfileSpecified(ResourceAllocationBase profile) {
			return profile != null && profile.VirtualQuantity != 0;
		}

		/// <summary>
		/// Runs the same validation as SetCpuTopology without changing the domain. It differs in
		/// testing only profile.CpuProfile for null, so a CpuProfile with VirtualQuantity 0 is used
		/// here as a CPU count of 0.
		/// </summary>
		internal void CheckCpuCoreProfile(MachineProfile profile, LibvirtDomain vm) {
			if (profile == null || vm == null) {
				return;
			}

			int cpu;
			int core;
			var p = profile.FindCustomProperty(CUSTOM_PROFILE_CORES_PER_SOCKET);
			if (p == null || p.Value == null) {
				if (profile.CpuProfile == null || profile.CpuProfile.VirtualQuantity == vm.CpuNum || vm.CpuCores == 0) {
					return;
				}
				cpu = profile.CpuProfile.VirtualQuantity;
				core = (int)vm.CpuCores;
			} else {
				cpu = profile.CpuProfile == null ? vm.CpuNum : profile.CpuProfile.VirtualQuantity;
				if (!int.TryParse(p.Value, out core)) {
					throw new OperationException(string.Format(Resources.MSG_INVALID_CORE_NUM, p.Value, cpu));
				}
			}
			if (core <= 0 || core > cpu || ((cpu % core) != 0)) {
				throw new OperationException(string.Format(Resources.MSG_INVALID_CORE_NUM, core, cpu));
			}
		}


		/// <summary>
		/// The quota is derived from the profile's limit, the domain's rated CPU frequency and its
		/// period, and the share is derived from the weight. Each one is written only when it
		/// differs from the domain's current value.
		/// </summary>
		internal void SetCpuTune(ResourceAllocationBase profile, LibvirtDomain vm) {

			if (profile == null) {
				return;
			}
			long quota = Converter.ToCpuQuota(profile.Limit, vm.CpuRatedFrequency, vm.Period);
			if (vm.Quota == quota) {
				TraceAll.Log("No CPU Limit modification");
			} else {
				Debug.Log("CPU Quota(KVM):{0} -> {1}", vm.Quota, quota);
				vm.SetCpuQuota(quota);
			}

			ulong share = Converter.ToKvmCpuShare(profile.Weight);
			if (vm.CpuShare == share) {
				TraceAll.Log("No CPU Share modification");
			} else {
				Debug.Log("CPU Share value(KVM):{0} -> {1}", vm.CpuShare, share);
				vm.SetCpuShareConfig(share);
			}
		}

		/// <summary>
		/// Because the quota depends on the host's rated frequency, a domain moved to a target host
		/// with a different average frequency needs its quota recomputed. Nothing is done when the
		/// target lacks cputune support or the quota is 0 (unlimited).
		/// </summary>
		internal void AdjustCpuTune(LibvirtDomain vm) {
			if (!TargetConnection.IsCpuTuneSupported()) {
				return;
			}
			vm.Update(RequiredDomainInfo.CpuTune);
			if (vm.Quota == 0) {
				return;
			}
			// A null Connection skips this equality shortcut, so the quota is always recomputed in
			// that case.
			if (Connection != null && Connection.GetCpuRatedFrequencyAverage() == TargetConnection.GetCpuRatedFrequencyAverage()) {
				return;
			}

			// Rebuilds a CPU profile from the stored limit and share of the machine so SetCpuTune
			// can compute values for the target host.
			ResourceAllocationBase cpu = new ResourceAllocationBase();
			Parts cpu1 = DaoUtility.GetCpu(Machine);
			cpu.Limit = cpu1.Limit;
			cpu.Weight = GetCpuShare(cpu1);
			SetCpuTune(cpu, vm);
		}

		/// <summary>
		/// The profile quantity is in MB and is converted to KB before it is compared with the
		/// domain's maximum memory.
		/// </summary>
		internal void SetMemory(ResourceAllocationBase profile, LibvirtDomain vm) {
			if (profile == null) {
				return;
			}
			TraceAll.Log("Memory Profile:{0} {1}MB", profile.Request, profile.VirtualQuantity);

			uint m = Converter.ToMemoryKB(profile);
			if (vm.MaxMemory == m) {
				TraceAll.Log("No Memory modification");
				return;
			}
			Debug.Log("Memory:{0} -> {1}", vm.MaxMemory, m);
			vm.SetXmlMemory(m);
		}

		/// <summary>
		/// Returns [network, portgroup]. A name that is an interface or a network on the host is
		/// used directly with no portgroup. Otherwise the name is treated as a portgroup and
		/// resolved to its owning network, and the call fails when no network owns it or the host
		/// does not support portgroups.
		/// </summary>
		internal string[] GetNetwork(string name, KvmConnection conn) {
			string[] l = new string[2];
			if (conn.ExistsInterface(name) || conn.ExistsNetwork(name)) {
				l[0] = name;
				l[1] = null;
			} else {
				string n = conn.GetNetworkByPortGroup(name);
				if (n == null) {
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_FOUND_NETWORK, name, conn.HostName));
				}
				l[0] = n;
				l[1] = name;
				if (!conn.IsPortgroupSupported()) {
					throw new OperationException(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_SUPPORT_PORTGROUP);
				}
			}
			Debug.Log("network:{0} portgroup:{1}", l[0], l[1]);
			return l;
		}

		/// <summary>
		/// Returns [inbound, outbound], or null when the profile has no shaping policies or neither
		/// direction needs a change. The NIC's current settings, when a NIC is given, are passed on
		/// so unchanged values come back as null.
		/// </summary>
		internal Bandwidth[] GetBandwidth(NetworkProfile profile, LibvirtVNic nic) {
			if (profile.TrafficShapingPolicies == null || profile.TrafficShapingPolicies.Count == 0) {
				return null;
			}
			Bandwidth[] b = new Bandwidth[2];
			b[0] = ToBandwidth(profile.TrafficShapingPolicies.FirstOrDefault(x => x.Type == TrafficShapingType.Inbound), nic == null ? null : nic.Inbound);
			b[1] = ToBandwidth(profile.TrafficShapingPolicies.FirstOrDefault(x => x.Type == TrafficShapingType.Outbound), nic == null ? null : nic.Outbound);
			Debug.Log("{0} {1} {2}", profile.Address, b[0], b[1]);
			if (b[0] == null && b[1] == null) {
				return null;
			}
			return b;
		}

		/// <summary>
		/// Returns null to mean "leave this direction alone" and a Bandwidth to write. None and
		/// Burst produce an all-zero Bandwidth that clears an existing setting, or null when
		/// nothing is set. Qos produces the converted policy unless it already equals the current
		/// setting.
		/// </summary>
		private Bandwidth ToBandwidth(TrafficShapingPolicy policy, Bandwidth conf) {
			if (policy == null) {
				return null;
			}
			// An average of 0 with a peak or burst value forces the policy to Burst, so it is
			// cleared like None. This changes the caller's policy object.
			if (policy.AverageBandwidth == 0L) {
				if (policy.PeakBandwidth != 0 || policy.BurstSize != 0) {
					policy.BandControl = BandControlType.Burst;
				}
			}
			switch (policy.BandControl) {
				case BandControlType.None:
				case BandControlType.Burst:
					if (conf == null) {
						return null;
					}
					return new Bandwidth(0, 0, 0, policy.Type == TrafficShapingType.Inbound ? Bandwidth.Direction.INBOUND : Bandwidth.Direction.OUTBOUND);
				case BandControlType.Qos:
					if (conf != null && Converter.Equals(policy, conf)) {
						return null;
					}
					return Converter.ToBandwidth(policy);
				default:
					return null;
			}
		}

		/// <summary>
		/// Checks each NIC against the target host: "bridge" NICs need the interface to exist, and
		/// "network" NICs need the network and, when given, the portgroup. Other NIC types are
		/// logged and skipped.
		/// </summary>
		internal void CheckNetwork(List<LibvirtVNic> nicList) {
			foreach (var item in nicList) {
				if (string.Equals(item.Type, "bridge")) {
					if (!TargetConnection.ExistsInterface(item.Network)) {
						throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_FOUND_NETWORK, item.Network, TargetConnection.HostName));
					}
				} else if (string.Equals(item.Type, "network")) {
					if (!TargetConnection.Exists(item.Network, item.PortGroup)) {
						string err;
						// The message names the portgroup only when one was requested.
						if (item.PortGroup == null) {
							err = string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_FOUND_NETWORK, item.Network, TargetConnection.HostName);
						} else {
							err = string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_FOUND_NETWORK2,
								item.Network, item.PortGroup, TargetConnection.HostName);
						}
						throw new OperationException(err);
					}
				} else {
					Debug.Log("Type({0}) not supported. skip.", item.Type);
				}
			}
		}

		/// <summary>
		/// Returns true when the profile asks for a change that can be applied and false when
		/// nothing differs. Unsupported changes throw. A CD-ROM is modified when its mounted path
		/// differs; a disk is modified only when its size grows.
		/// </summary>
		protected bool IsModified(StorageProfile p, string path) {
			if (p.Type == StorageType.CDRom) {
				var vd = Converter.ToVDisk(p);
				LibvirtVDisk cd = Domain.GetCd(vd);
				if (cd == null) {
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_FOUND_DEVICE, vd));
				}
				if (p.Name == cd.Path) {
					TraceAll.Log("No CD mount modification: {0}", cd);
					return false;
				}
				Debug.Log("CD:({0}):{1} -> {2}", vd, cd.Path, p.Name);
				if (!Connection.IsCdMountSupported()) {
					throw new NotSupportedException(ZenvoNor.Provider.VM.Kvm.Resources.MSG_ISO_MOUNT_NOT_SUPPORTED);
				}
				return true;
			}
			LibvirtStorageVolume vol = Domain.GetVolume(p.Name);
			if (vol != null) {
				var part = Converter.ToDiskPartition(vol);
				var changeModeDiskType = DiskType.ReplicaMask;
				TraceAll.Log("original:{0} {1} [{2}] request:{3} {4} [{5}]", part.Size, vol.PoolName, part.Type & changeModeDiskType,
					p.Size, p.Location, p.DiskType & changeModeDiskType);
				// && binds tighter than ||: the check fails when a non-empty location names a
				// different pool, or when the request sets replica bits that differ from the
				// disk's current ones.
				if (!string.IsNullOrEmpty(p.Location)
					&& string.Compare(p.Location, vol.PoolName) != 0
					|| (p.DiskType & changeModeDiskType) != 0
					&& (part.Type & changeModeDiskType) != (p.DiskType & changeModeDiskType)) {
					throw new OperationException(ZenvoNor.Provider.VM.Kvm.Resources.MSG_STORAGE_MOD_NOT_SUPPORTED);
				}

				// A smaller size is a shrink and is refused, and LVM volumes cannot be resized
				// even to grow.
				if (part.Size != p.Size) {
					if (part.Size > p.Size) {
						throw new OperationException(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_SUPPORT_SHRINK_DISK);
					}

					if ((part.Type & DiskType.Lvm) == DiskType.Lvm) {
						throw new OperationException(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_SUPPORT_RESIZE_LVM);
					}

					if (!Connection.IsResizeDiskSupported()) {
						throw new OperationException(ZenvoNor.Provider.VM.Kvm.Resources.MSG_RESIZE_NOT_SUPPORTED);
					}

					// When the profile name differs from the given path, the volume at path is the
					// one checked for being a provisioning overlay.
					if (p.Name != path) {
						vol = Domain.GetVolume(path);
						part = Converter.ToDiskPartition(vol);
					}

					if ((part.Type & DiskType.ProvisioningOverlay) == DiskType.ProvisioningOverlay) {
						throw new OperationException(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_SUPPORT_RESIZE_OVERLAY);
					}
					Debug.Log("{0} {1}MB -> {2}MB", p.Name, part.Size, p.Size);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A named location must exist as a storage pool on the host, and linked or full clone disk
		/// types are refused for an added disk.
		/// </summary>
		protected void CheckAddStorageProfile(StorageProfile p) {
			if (!string.IsNullOrEmpty(p.Location) && Connection.GetStoragePool(p.Location) == null) {
				throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_FOUND_POOL, p.Location, Connection.HostName));
			}
			if ((p.DiskType & DiskType.LinkedClone) == DiskType.LinkedClone
				|| (p.DiskType & DiskType.FullClone) == DiskType.FullClone) {
				throw new OperationException(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_SUPPORT_DISK_TYPE);
			}
		}

		/// <summary>
		/// Adds each hard-disk profile to the domain: picks a pool, validates it, works out the bus
		/// and slot from the system disk, then creates a new volume or attaches an existing one.
		/// The system disk is required because the default bus, free-slot search and new volume
		/// format all come from it. Non-hard-disk profiles are skipped.
		/// </summary>
		internal void AddStorage(IList<StorageProfile> profiles, KvmConnection conn, LibvirtDomain vm, DiskPartition datastore) {
			if (profiles == null || profiles.Count < 1) {
				return;
			}
			LibvirtVDisk s = vm.GetSystemDisk();
			if (s == null) {
				throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_FOUND_SYSTEM_DISK, vm.Name));
			}

			foreach (StorageProfile p in profiles) {
				TraceAll.Log("Disk Profile: {0}, {1}, {2}MB, Type:[{3}], {4}, {5}, {6}, {7}, {8} {9}", p.Request, p.Type,
					p.Size, p.DiskType, p.Number, p.Location, p.ControllerType, p.BusNumber, p.Position, p.Limit);
				if (p.Type == StorageType.HardDisk) {

					LibvirtStoragePool pool = null;
					// The profile's own location wins, and the datastore's name is the fallback
					// pool.
					if (p.Location != null) {
						pool = conn.GetStoragePool(p.Location);
					}
					if (pool == null && datastore != null && datastore.Name != null) {
						pool = conn.GetStoragePool(datastore.Name);
					}
					if (pool == null) {
						throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_FOUND_POOL, p.Location, conn.HostName));
					}

					CheckLvm(p, pool);


					string busType = ToBusType(conn, p.ControllerType, s, vm.Name);
					int[] position = ToPosition(p, busType, s, vm);

					// IDE disks can only be added while the domain is powered off.
					if (busType.Equals("ide") && vm.PowerStatus != PowerStatus.Off) {
						throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_VM_NOT_OFF, vm.Name));
					}

					if (busType.Equals("scsi")) {
						// searching the controller type by index - position[0]
						var controllers = vm.GetScsiControllers();

						if (controllers.ContainsKey(position[0])) {
							if (!string.Equals(controllers[position[0]], "virtio-scsi")) {
								Warning.Log("SCSI controller found at index({0}) is not virtio-scsi model.", position[0]);
							}
						} else {
							// list of open pci assignments
							var usedAssignment = vm.GetPciOpenSlots();

							// create list of index - 0 to current index
							// ensure missing controllers index are also included and existing are excluded
							// EXAMPLE: controller currently [2,3,5], index to be used [7], create [0,1,4,6,7]
							var controllersToBeCreated = Enumerable.Range(0, position[0] + 1).Where(x => !controllers.ContainsKey(x));

							// ensure available pci bus assignments
							if (controllersToBeCreated.ToList().Count > usedAssignment.ToList().Count) {
								throw new OperationException(ZenvoNor.Provider.VM.Kvm.Resources.MSG_PCI_FULL_CONTROLLER);
							}

							// variable to be used for pci assignment.
							int i = 0;
							foreach (var c in controllersToBeCreated) {
								Debug.Log("Creating controller: {0}.", c);
								vm.AddController(c, usedAssignment.ElementAt(i++));
							}
						}
					}

					// When the host cannot throttle I/O, the limit is dropped with a warning. This
					// also clears the limit on the caller's profile.
					if (p.Limit != 0 && !conn.IsIOThrottlingSupported()) {
						Warning.Log(ZenvoNor.Provider.VM.Kvm.Resources.MSG_DISK_IOPS_NOT_SUPPORTED);
						p.Limit = 0;
					}

					// A profile with no name asks for a new volume, which uses the system disk's
					// format. A named profile attaches the existing volume with that volume's own
					// format.
					if (IsCreateRequest(p)) {
						Debug.Log("Create disk:{0}MB {1} {2} {3}", p.Size, pool.Name, busType, p.Limit);
						conn.SetVolume(vm.AddVolume(ToVDisk(busType, position, s.FormatType), Converter.ToCapacity(p),
							Converter.ToAlllocation(p), pool, p.Limit));
						continue;
					}
					Debug.Log("Connect disk:{0} {1} {2}", p.Name, busType, p.Limit);
					LibvirtStorageVolume v = conn.GetVolume(p.Name);
					if (v == null) {
						throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_FOUND_FILE, p.Name));
					}
					vm.ConnectVolume(v, pool, ToVDisk(busType, position, v.FormatType), p.Limit);
				}
			}
		}

		/// <summary>
		/// A null profile is not a create request.
		/// </summary>
		protected bool IsCreateRequest(StorageProfile s) {
			if (s != null && s.Name == null) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Thin provisioning is refused only for new volumes in an LVM pool; existing volumes are
		/// not checked.
		/// </summary>
		internal void CheckLvm(StorageProfile s, LibvirtStoragePool pool) {

			if (IsCreateRequest(s) && pool.IsLvm() && ((s.DiskType & DiskType.Thin) == DiskType.Thin)) {
				throw new OperationException(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_SUPPORT_LVM_THIN);
			}
		}

		/// <summary>
		/// Default follows the system disk's bus. VirtIO block is refused when the system disk is
		/// on SCSI, IDE is refused when the system disk is on VirtIO or SCSI, and SCSI requires
		/// host support. Any other controller type throws NotSupportedException.
		/// </summary>
		private string ToBusType(KvmConnection conn, ControllerType c, LibvirtVDisk system, string domainName) {
			if (c == ControllerType.Default) {
				return system.BusType;
			} else if (c == ControllerType.VirtIBlk) {
				if (system.BusType.Equals("scsi")) {
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_VIRTIO_DISK_DISABLE_BOOT, domainName));
				}
				return "virtio";
			} else if (c == ControllerType.Ide) {
				if (system.BusType.Equals("virtio") || system.BusType.Equals("scsi")) {
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_IDE_DISK_DISABLE_BOOT, domainName));
				}
				return "ide";
			} else if (c == ControllerType.VirtScsi) {
				if (!conn.IsScsiSupported()) {
					throw new OperationException(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_SUPPORT_SCSI);
				}
				return "scsi";
			}
			throw new NotSupportedException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_SUPPORT_CONTROLLERTYPE, c));
		}

		/// <summary>
		/// Returns [bus or controller, slot or unit]. Default controllers search for the first free
		/// place after the system disk, and explicit controllers check the requested place.
		/// </summary>
		private int[] ToPosition(StorageProfile p, string busType, LibvirtVDisk system, LibvirtDomain vm) {
			int[] l = new int[] { p.BusNumber, p.Position };
			if (p.ControllerType == ControllerType.Default) {
				if (busType.Equals("virtio")) {
					// The increment runs before the test, so the search covers slots SlotNum+1
					// through 31. Example: system disk at slot 5 tries 6 to 31 and takes the first
					// open one.
					for (int i = system.SlotNum; ++i < 32;) {
						if (vm.IsPciSlotOpen(i)) {
							l[0] = 0;
							l[1] = i;
							return l;
						}
					}
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_DISK_POSITION_UNAVAILABLE, busType));
				} else if (busType.Equals("ide")) {
					int ide0 = system.BusNum;
					int unit = system.UnitNum + 1;

					// Starts one unit after the system disk on its bus, then resets to unit 0 on
					// the next bus. Example: system disk at 0:0 tries 0:1, 1:0, 1:1; at 1:1
					// nothing is left and the call throws.
					for (; ide0 <= 1; ide0++) {
						for (; unit <= 1; unit++) {
							if (vm.IsIdeOpen(ide0, unit)) {
								l[0] = ide0;
								l[1] = unit;
								return l;
							}
						}
						unit = 0;
					}
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_DISK_POSITION_UNAVAILABLE, busType));
				} else {
					// Unlike IDE, this starts at the system disk's own unit. Units 0 to 6 are
					// tried on controllers up to 3, and IsScsiOpen decides which are free.
					int controller = system.ControllerNum;
					int unit = system.UnitNum;
					for (; controller <= 3; controller++) {
						for (; unit <= 6; unit++) {
							if (vm.IsScsiOpen(controller, 0, unit)) {
								l[0] = controller;
								l[1] = unit;
								return l;
							}
						}
						unit = 0;
					}
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_DISK_POSITION_UNAVAILABLE, busType));
				}
			} else if (p.ControllerType == ControllerType.VirtIBlk) {

				if (p.Position > 32 || p.Position < 0) {
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_INVALID_DISK_POSITION, p.ControllerType, p.BusNumber, p.Position));
				}

				if (system.BusType.Equals("virtio")) {
					if (p.Position <= system.SlotNum) {
						throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_SYSTEMDISK_SLOT, system.SlotNum));
					}
				}

				// Slots 0 to 2 are refused even when open, along with any slot already in use.
				if (p.Position < 3 && p.Position >= 0 || !vm.IsPciSlotOpen(p.Position)) {
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_DISK_POSITION_TAKEN, p.ControllerType, p.BusNumber, p.Position));
				}
			} else if (p.ControllerType == ControllerType.Ide) {

				if (p.BusNumber > 1 || p.BusNumber < 0 || p.Position > 1 || p.Position < 0) {
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_INVALID_DISK_POSITION, p.ControllerType, p.BusNumber, p.Position));
				}

				if (system.BusType.Equals("ide")) {
					// On an IDE system disk, the new disk must come after it in bus-then-unit
					// order.
					if ((p.BusNumber < system.BusNum)
						|| (p.BusNumber == system.BusNum && p.Position <= system.UnitNum)) {
						throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_SYSTEMDISK_BUSUNIT, system.BusNum, system.UnitNum));
					}
				}

				if (!vm.IsIdeOpen(p.BusNumber, p.Position)) {
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_DISK_POSITION_TAKEN, p.ControllerType, p.BusNumber, p.Position));
				}

			} else {

				if (p.BusNumber > 3 || p.BusNumber < 0 || p.Position > 6 || p.Position < 0) {
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_INVALID_DISK_POSITION, p.ControllerType, p.BusNumber, p.Position));
				}

				if (system.BusType.Equals("scsi")) {
					// On a SCSI system disk, the new disk must come after it in
					// controller-then-unit order.
					if ((p.BusNumber < system.ControllerNum)
						|| (p.BusNumber == system.ControllerNum && p.Position <= system.UnitNum)) {
						throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_SYSTEMDISK_CONTROLLERUNIT, system.ControllerNum, system.UnitNum));
					}
				}

				if (!vm.IsScsiOpen(p.BusNumber, 0, p.Position)) {
					throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_DISK_POSITION_TAKEN, p.ControllerType, p.BusNumber, p.Position));
				}
			}
			return l;
		}

		/// <summary>
		/// Builds the disk address from the position pair: VirtIO uses only the slot, while SCSI
		/// and IDE pass the first element and the unit in different argument positions of the
		/// constructor.
		/// </summary>
		private LibvirtVDisk ToVDisk(string busType, int[] position, string formatType) {
			LibvirtVDisk v = null;
			if (busType.Equals("virtio")) {
				v = new LibvirtVDisk(position[1]);
			} else if (busType.Equals("scsi")) {
				v = new LibvirtVDisk("scsi", position[0], 0, 0, position[1]);
			} else if (busType.Equals("ide")) {
				v = new LibvirtVDisk("ide", 0, position[0], 0, position[1]);
			}
			v.FormatType = formatType;
			Debug.Log("{0} format:{1}", v, v.FormatType);
			return v;
		}

		/// <summary>
		/// CD and DVD drives take the first free IDE place. A named image must exist as a volume on
		/// the host, and an empty name adds the drive without checking.
		/// </summary>
		internal void AddCdDrives(IList<StorageProfile> profiles, KvmConnection conn, LibvirtDomain vm) {

			if (profiles == null || profiles.Count == 0) {
				return;
			}

			foreach (StorageProfile s in profiles) {
				if (s.ResourceType == ResourceType.CDDrive || s.ResourceType == ResourceType.DVDDrive) {
					Debug.Log("Add CD drive.");
					CheckFilePath(conn, s.Name);
					int[] position = GetPosition(vm);
					if (position == null) {
						throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_DISK_POSITION_UNAVAILABLE, "ide"));
					}
					vm.AddCdDrive(s.Name, position[0], position[1]);
				}
			}
		}

		internal void CheckFilePath(KvmConnection conn, string name) {
			if (string.IsNullOrEmpty(name)) {
				return;
			}
			var vol = conn.GetVolume(name);
			if (vol == null) {
				throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_NOT_FOUND_FILE, name));
			}
		}

		/// <summary>
		/// Tries IDE places in order 0:0, 0:1, 1:0, 1:1 and returns null when all four are taken.
		/// </summary>
		private int[] GetPosition(LibvirtDomain vm) {
			int[] l = new int[2];
			for (int i = 0; i <= 1; ++i) {
				for (int j = 0; j <= 1; ++j) {
					if (vm.IsIdeOpen(i, j)) {
						l[0] = i;
						l[1] = j;
						return l;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Reports the first VM other than this domain (compared by Uuid) that uses the partition,
		/// through the out parameter.
		/// </summary>
		protected bool IsShared(DiskPartition partition, out Machine machine) {
			machine = null;
			if (partition == null) {
				return false;
			}
			foreach (var item in DaoUtility.GetMachines(partition)) {
				if (item.Uuid != Domain.Uuid && IsVM(item)) {
					machine = item;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Refuses a path that any recorded machine already uses; a null path, as for a disk still
		/// to be created, is allowed.
		/// </summary>
		protected void CheckDiskAssignment(string path) {
			if (path == null) {
				return;
			}
			List<Machine> list = DaoUtility.GetMachinesByDiskPath(path);
			if (list != null && list.Count > 0) {
				throw new OperationException(string.Format(ZenvoNor.Provider.VM.Kvm.Resources.MSG_DISK_IN_USE, path));
			}
		}

		protected void CheckStorageProfiles(IList<StorageProfile> profiles) {
			if (profiles == null || profiles.Count == 0) {
				return;
			}
			foreach (StorageProfile p in profiles) {
				if (p.Type == StorageType.HardDisk) {
					CheckDiskAssignment(p.Name);
				}
			}
		}

		/// <summary>
		/// Obtain semaphore.
		/// </summary>
		protected void WaitForSemaphore() {
			TraceAll.Log("Wait for semaphore.");
			// Waits only for the operation's remaining time. A successful wait must be paired with
			// ReleaseSemaphore, or every later operation waits until it times out.
			if (!semaphore.WaitOne(TimeLeft)) {
				Debug.Log("Failed to get semaphore. MaxConcurrency: {0}, Semaphore Timeout: {1}ms", maxConcurrency, Timeout);
				throw new TimeoutException(Resources.MSG_LOCK_WAIT_TIMEOUT);
			}
		}

		/// <summary>
		/// Release semaphore.
		/// </summary>
		protected void ReleaseSemaphore() {
			semaphore.Release();
		}

		/// <summary>
		/// Returns true and raises a warning event and log entry when the path belongs to a storage
		/// profile, so the caller can leave it alone.
		/// </summary>
		protected bool HasStorageProfileRelation(string path) {
			if (DaoUtility.HasStorageProfileRelation(path)) {
				var m = string.Format(Resources.MSG_DISK_IN_PROFILE, path);
				NotifyMessage(EventHistoryLevel.Warning, m);
				Warning.Log(m);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Deleting file records from the DiskPartition.
		/// </summary>
		protected void DeleteFileFromCmdb(List<DiskPartition> disks) {
			// Files are grouped by datastore so each datastore gets a single delete call with all
			// of its files.
			var table = GetDatastoreFileTable(disks);
			foreach (var t in table) {
				DaoUtility.DeleteDatastoreFiles(t.Key, t.Value.ToArray());
			}
		}

		/// <summary>
		/// Disks with no datastore or no matching file record are left out, and null or empty input
		/// yields an empty table.
		/// </summary>
		private Dictionary<DiskPartition, List<DatastoreFile>> GetDatastoreFileTable(List<DiskPartition> disks) {
			var table = new Dictionary<DiskPartition, List<DatastoreFile>>(new DiskPartitionComparer());
			if (disks == null || disks.Count == 0) {
				return table;
			}

			foreach (var disk in disks) {
				var storage = DaoUtility.GetDatastore(disk);
				if (storage != null) {
					var file = DaoUtility.GetDatastoreFile(disk, disk.Name);
					if (file != null) {
						if (!table.ContainsKey(storage)) {
							table.Add(storage, new List<DatastoreFile>());
						}
						table[storage].Add(file);
					}
				}
			}

			return table;
		}

		/// <summary>
		/// Compares partitions by ElementId, so separate objects for the same datastore fall into
		/// one table entry.
		/// </summary>
		private class DiskPartitionComparer : IEqualityComparer<DiskPartition> {
			public int GetHashCode(DiskPartition disk) {
				return disk.ElementId.GetHashCode();
			}
			public bool Equals(DiskPartition disk1, DiskPartition disk2) {
				return disk1.ElementId.Equals(disk2.ElementId);
			}
		}

	}

}

using System;
using System.Runtime.InteropServices;

namespace ZenvoNor.Provider.VM.Kvm.Libvirt
{
	/// <summary>
	/// Returns the native status code of the free call.
	/// </summary>
	public delegate int FreePointer(IntPtr ptr);

	[Flags]
	public enum VirDomainUndefineFlagValues : uint
	{
		VIR_DOMAIN_UNDEFINE_MANAGED_SAVE = 1, /* Also remove any managed save */
		VIR_DOMAIN_UNDEFINE_SNAPSHOTS_METADATA = 2, /* If last use of domain, then also remove any snapshot metadata */
	}

	[Flags]
	public enum VirDomainModificationImpact : uint
	{
		/// <summary>
		/// CURRENT is zero, so HasFlag(VIR_DOMAIN_AFFECT_CURRENT) is always true; test for it by
		/// comparing equal to zero.
		/// </summary>
		VIR_DOMAIN_AFFECT_CURRENT = 0, /* Affect current domain state.  */
		VIR_DOMAIN_AFFECT_LIVE = 1, /* Affect running domain state.  */
		VIR_DOMAIN_AFFECT_CONFIG = 2, /* Affect persistent domain state.  */
	}

	[Flags]
	public enum VirDomainDeviceModifyFlags : uint
	{
		VIR_DOMAIN_DEVICE_MODIFY_CCURRENT = 0, /* Modify current domain state.  */
		VIR_DOMAIN_DEVICE_MODIFY_LIVE = 1 << 0, /* Modify running domain state.  */
		VIR_DOMAIN_DEVICE_MODIFY_CONFIG = 1 << 1, /* Modify persistent domain state.  */
		VIR_DOMAIN_DEVICE_MODIFY_FORCE = 1 << 2, /* Force device modification (currently disk hotunplug for IDE remains unsupported) */
	}

	[Flags]
	public enum VirDomainVcpuFlags : uint
	{
		/// <summary>
		/// VCPU_CURRENT is zero, so it can only be tested by equality, never with HasFlag or a
		/// bitwise AND.
		/// </summary>
		VIR_DOMAIN_VCPU_VCPU_CONFIG = 1 << 1, /* Set or get vcpu settings in config */
		VIR_DOMAIN_VCPU_CURRENT = 0, /* Modify current vcpu count */
		VIR_DOMAIN_VCPU_LIVE = 1 << 0, /* Modify running vcpu count */
		VIR_DOMAIN_VCPU_MAXIMUM = 1 << 2, /* Modify/get max possible vcpus */
		VIR_DOMAIN_VCPU_GUEST = 1 << 3, /* Query state as seen by the guest os */
	}

	[Flags]
	public enum VirDomainShutdownFlagValues : uint
	{
		VIR_DOMAIN_SHUTDOWN_DEFAULT = 0, /* hypervisor choice */
		VIR_DOMAIN_SHUTDOWN_ACPI_POWER_BTN = 1, /* Send ACPI event */
		VIR_DOMAIN_SHUTDOWN_GUEST_AGENT = 1 <<  1, /* Use guest agent */
	}

	/// <summary>
	/// Stored as a byte because the native state values fit in 0 to 6.
	/// </summary>
	public enum VirDomainState : byte
	{
		VIR_DOMAIN_NOSTATE = 0, /* no state */
		VIR_DOMAIN_RUNNING = 1, /* the domain is running */
		VIR_DOMAIN_BLOCKED = 2, /* the domain is blocked on resource */
		VIR_DOMAIN_PAUSED = 3, /* the domain is paused by user */
		VIR_DOMAIN_SHUTDOWN = 4, /* the domain is being shut down */
		VIR_DOMAIN_SHUTOFF = 5, /* the domain is shut off */
		VIR_DOMAIN_CRASHED = 6, /* the domain is crashed */
	}

	/// <summary>
	/// Fields must keep the native struct's order and widths, or every later field is read from the
	/// wrong offset. The IntPtr fields point to native memory and must be marshalled by the caller.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct VirError
	{
		[MarshalAs(UnmanagedType.I4)]
		public Int32 code;
		[MarshalAs(UnmanagedType.I4)]
		public Int32 domain;
		[MarshalAs(UnmanagedType.SysInt)]
		public IntPtr message;
		[MarshalAs(UnmanagedType.I4)]
		public Int32 level;
		[MarshalAs(UnmanagedType.SysInt)]
		public IntPtr conn;
		[MarshalAs(UnmanagedType.SysInt)]
		public IntPtr dom;
		[MarshalAs(UnmanagedType.SysInt)]
		public IntPtr str1;
		[MarshalAs(UnmanagedType.SysInt)]
		public IntPtr str2;
		[MarshalAs(UnmanagedType.SysInt)]
		public IntPtr str3;
		[MarshalAs(UnmanagedType.I4)]
		public Int32 int1;
		[MarshalAs(UnmanagedType.I4)]
		public Int32 int2;
		[MarshalAs(UnmanagedType.SysInt)]
		public IntPtr net;
	}

	[Flags]
	public enum VirDomainMigrateFlag : uint
	{
		VIR_MIGRATE_LIVE = 1, /* live migration */
		VIR_MIGRATE_PEER2PEER = 1 << 1, /* direct source -> dest host control channel */
		VIR_MIGRATE_TUNNELLED = 1 << 2, /* tunnel migration data over libvirtd connection */
		VIR_MIGRATE_PERSIST_DEST = 1 << 3, /* persist the VM on the destination */
		VIR_MIGRATE_UNDEFINED_SOURCE = 1 << 4, /* undefine the VM on the source */
		VIR_MIGRATE_PAUSED = 1 << 5, /* pause on remote side */
		VIR_MIGRATE_NON_SHARED_DISK = 1 << 6, /* migration with non-shared storage with full disk copy */
		VIR_MIGRATE_NON_SHARED_INC = 1 << 7, /* migration with non-shared storage with incremental copy (same base image shared between source and destination) */
		VIR_MIGRATE_CHANGE_PROTECTION = 1 << 8, /* protect for changing VM state during migration */
		VIR_MIGRATE_UNSAFE = 1 << 9, /* force migration even if it is considered unsafe */
		VIR_MIGRATE_OFFLINE = 1 << 10, /* offline migrate */
		VIR_MIGRATE_COMPRESSED = 1 << 11, /* compress migration data */
		VIR_MIGRATE_ABORT_ON_ERROR = 1 << 12, /* abort migration on I/O errors happened during migration */
		VIR_MIGRATE_AUTO_CONVERGE = 1 << 13, /* force convergence */
		VIR_MIGRATE_RDMA_PIN_ALL = 1 << 14, /* enable RDMA memory pinning */
	}

	public enum VirDomainJobType : int
	{
		VIR_DOMAIN_JOB_NONE = 0,
		VIR_DOMAIN_JOB_BOUNDED = 1,
		VIR_DOMAIN_JOB_UNBOUNDED = 2,
		VIR_DOMAIN_JOB_COMPLETED = 3,
		VIR_DOMAIN_JOB_FAILED = 4,
		VIR_DOMAIN_JOB_CANCELLED = 5,
	}

	/// <summary>
	/// ROOTS and DESCENDANTS share the value 1, so the two cannot be told apart once they are
	/// combined.
	/// </summary>
	public enum VirDomainSnapshotListFlags : uint
	{
		VIR_DOMAIN_SNAPSHOT_LIST_DESCENDANTS = (1 << 0), /* Filter by snapshots with parent as ancestor */
		VIR_DOMAIN_SNAPSHOT_LIST_ROOTS = (1 << 0), /* Filter by snapshots with no parents */
		VIR_DOMAIN_SNAPSHOT_LIST_METADATA = (1 << 1), /* Filter by snapshots which have metadata */
		VIR_DOMAIN_SNAPSHOT_LIST_LEAVES = (1 << 2), /* Filter by snapshots with no children */
		VIR_DOMAIN_SNAPSHOT_LIST_NO_LEAVES = (1 << 3), /* Filter by snapshots with children */
		VIR_DOMAIN_SNAPSHOT_LIST_NO_METADATA = (1 << 4), /* Filter by snapshots without metadata */
	}

	/// <summary>
	/// All fields overlap at offset 0, so the struct is 8 bytes. Read only the field that matches
	/// the parameter's declared type; any other field reinterprets the same bits.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct TypedValue // virTypedParameterValue
	{
		[FieldOffset(0)]
		public int i;

		[FieldOffset(0)]
		public uint ui;

		[FieldOffset(0)]
		public long l;

		[FieldOffset(0)]
		public ulong ul;

		[FieldOffset(0)]
		public double d;

		[FieldOffset(0)]
		public byte b;
	}

	/// <summary>
	/// Same overlapping layout as TypedValue, but without the byte field.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
    public struct SchedValue
    {
        [FieldOffset(0)]
        public int i;

        [FieldOffset(0)]
        public uint ui;

        [FieldOffset(0)]
        public long l;

        [FieldOffset(0)]
        public ulong ul;

        [FieldOffset(0)]
        public double d;
    }

	[Flags]
	public enum VirDomainXMLFlags
	{
		VIR_DOMAIN_XML_SECURE = 1 << 0,
		VIR_DOMAIN_XML_INACTIVE = 1 << 1,
		VIR_DOMAIN_XML_UPDATE_CPU = 1 << 2,
	}

    /// <summary>
    /// Flags choose which parts of a domain are fetched; the composites below are unions of the
    /// single bits.
    /// </summary>
    [Flags]
    internal enum RequiredDomainInfo
    {
        None = 0,
        Name = 1,
        Uuid = 1 << 1,
        DomainInfo = 1 << 2, // ram cpu
        Nic = 1 << 3,
        Disk = 1 << 4,
        Volume = 1 << 5,
        SchedInfo = 1 << 6, // weight
        Graphic = 1 << 7,
        CpuTune = 1 << 8,
        Vcpus = 1 << 9,
        Agent = 1 << 10,
        CpuTopology = 1 << 11,
        IOPerformance = 1 << 12,
        /// <summary>
        /// Power has the same bit as DomainInfo (4), so asking for Power also fetches DomainInfo,
        /// and MachineStatus and Console include it too.
        /// </summary>
        Power = 1 << 2,

        OperatingSystem = DomainInfo | Agent,
        Base = Name | Uuid,
        XML = Base | Nic | Disk | Graphic | CpuTune | CpuTopology,
        MachineStatus = Power,

        Console = Power | Graphic,

        Standard = Base | DomainInfo | Nic | Disk | SchedInfo | CpuTune,

        Modify = Base | DomainInfo | Nic | Disk | SchedInfo | CpuTune | CpuTopology,

        /// <summary>
        /// Value 1375 = Name 1 + Uuid 2 + Power 4 + Nic 8 + Disk 16 + SchedInfo 64 + CpuTune 256 +
        /// Agent 1024.
        /// </summary>
        Collect = Base | Power | Nic | Disk | SchedInfo | CpuTune | Agent,

        /// <summary>
        /// Create is everything in Modify plus volume details.
        /// </summary>
        Create = Modify | Volume,
    }

    [Flags]
    internal enum RequiredNodeInfo
    {
        None = 0,
        Name = 1,
        Uuid = 1 << 1,
        NodeInfo = 1 << 2,
        Version = 1 << 3,
        Disk = 1 << 4,
        DiskInactive = 1 << 5,
        Network = 1 << 6,
        NetworkInactive = 1 << 7,
        Stats = 1 << 8,

        DiskAll = Disk | DiskInactive,
        NetworkAll = Network | NetworkInactive,
        /// <summary>
        /// Base for nodes includes Version, unlike the domain Base.
        /// </summary>
        Base = Name | Uuid | Version,

        MachineStatus = NodeInfo | Stats,

        /// <summary>
        /// Value 95 = 1 + 2 + 4 + 8 + 16 + 64; the inactive disks and networks are left out.
        /// </summary>
        Collect = Base | NodeInfo | Disk | Network,
    }
}

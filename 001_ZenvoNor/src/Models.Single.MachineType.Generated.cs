namespace ZenvoNor;

using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.Flags()]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum MachineType
{

    [EnumMember()]
    None = 0,

    [EnumMember()]
    Unknown = 0,

    [EnumMember()]
    Unitary = 1,

    [EnumMember()]
    Blade = 2,

    [EnumMember()]
    Partition = 4,

    [EnumMember()]
    RackMount = 8,

    [EnumMember()]
    Reserved4 = 16,

    [EnumMember()]
    Reserved5 = 32,

    [EnumMember()]
    Reserved6 = 64,

    [EnumMember()]
    Reserved7 = 128,

    [EnumMember()]
    SigmaBlade = 256,

    [EnumMember()]
    UCS = 512,

    [EnumMember()]
    Reserved10 = 1024,

    [EnumMember()]
    Reserved11 = 2048,

    [EnumMember()]
    Reserved12 = 4096,

    [EnumMember()]
    Reserved13 = 8192,

    [EnumMember()]
    Reserved14 = 16384,

    [EnumMember()]
    Reserved15 = 32768,

    [EnumMember()]
    VirtualMachine = 65536,

    [EnumMember()]
    LostVirtualMachine = 131072,

    [EnumMember()]
    VMServer = 262144,

    [EnumMember()]
    Reserved19 = 524288,

    [EnumMember()]
    VMware = 1048576,

    [EnumMember()]
    Xen = 2097152,

    [EnumMember()]
    HyperV = 4194304,

    [EnumMember()]
    Kvm = 8388608,

    [EnumMember()]
    Reserved24 = 16777216,

    [EnumMember()]
    Reserved25 = 33554432,

    [EnumMember()]
    Reserved26 = 67108864,

    [EnumMember()]
    Reserved27 = 134217728,

    [EnumMember()]
    Reserved28 = 268435456,

    [EnumMember()]
    Reserved29 = 536870912,

    [EnumMember()]
    Reserved30 = 1073741824,

    [EnumMember()]
    Reserved31 = -2147483648,
    [EnumMember()]
    HddInstantRestore = Reserved4,
    [EnumMember()]
    SanBootOnly = Reserved5,
    [EnumMember()]
    VirtualMachineAndServer = Reserved6,
    [EnumMember()]
    VirtualMachineOnly = Reserved7,
    KVMPublicGuestOS = 16777216,
    [EnumMember()]
    Generic = 33554432,
    [EnumMember()]
    OABase = 67108864,
    [EnumMember()]
    KVM = Kvm,
    [EnumMember()]
    SPServer = 134217728,
    [EnumMember()]
    HostMachine = 268435456,
    [EnumMember()]
    TowerServer = 536870912,
    [EnumMember()]
    PowerStation = 1073741824,
    [EnumMember()]
    BladeServer = Blade,
    [EnumMember()]
    RackServer = RackMount,
    [EnumMember()]
    Loadbalancer = Reserved13,
    [EnumMember()]
    Logical = Reserved14,
    [EnumMember()]
    VmServer = VMServer,

    // 007 MachineType condition (another version's kinds, on reserved bits)
    PHYSICAL_SERVER = Reserved10,
    NETWORK_DEVICE = Reserved11,
    OTHER_DEVICE = Reserved12,
    VERTUAL_SERVER = VirtualMachine,
    // The KVM provider's names (028): a KVM virtual machine is a VirtualMachine on Kvm and a KVM
    // host a VMServer on Kvm, as the other providers type theirs.
    VM = VirtualMachine,
    KvmVirtualMachine = VirtualMachine | Kvm,
    KvmVMServer = VMServer | Kvm,
    PARTITION_VM = KvmVirtualMachine,
    PARTITION_VMHOST = KvmVMServer,
    // 006 converter: the machine kinds of the older CMDB.
    Physical = PHYSICAL_SERVER,
    Virtual = VirtualMachine,
    Network = NETWORK_DEVICE,
    Storage = Reserved15,
    Normal = Reserved19,
    // 036 VM builders: VM server / VM under other names; the hint of a machine known only by reference and the other kinds are combinations with the last bits that no other member has
    [EnumMember()]
    VMParent = VMServer,
    [EnumMember()]
    VMServerVM = VMServer,
    [EnumMember()]
    VMChild = VirtualMachine,
    [EnumMember()]
    AVM = VirtualMachine,
    [EnumMember()]
    VirtualServer = VirtualMachine,
    [EnumMember()]
    PhysicalServer = PHYSICAL_SERVER,
    [EnumMember()]
    LogicalServer = Logical,
    [EnumMember()]
    SubstinceHint = Reserved31 | Reserved30,
    [EnumMember()]
    CustomImage = PHYSICAL_SERVER | Logical,
    [EnumMember()]
    Relay = PHYSICAL_SERVER | Reserved31,
    [EnumMember()]
    Template = Logical | Reserved31,
    [EnumMember()]
    SupportsVMServerBuild = VMServer | Reserved31,
    // 008 Machine.GetType: another version's spellings, and the roles a managed server plays (only listed, never stored as a machine's type), on the free bit Reserved31 and combinations with it
    Vmsvr = VMServer,
    Vm = VirtualMachine,
    Camp = Reserved31,
    BladeCamp = Camp | Blade,
    Mirror = Reserved31 | Reserved24,
    IscsiBoot = Reserved31 | Reserved25,
    ISStandbymonitorer = Reserved31 | Reserved26,
    Dpr = Reserved31 | Reserved27,
    DprAgent = Reserved31 | Reserved28,
    // 008 Scenario: another version's kind
    ResourceStock = Reserved31 | Reserved29,
    // 008 Node: another version's names
    Unset = None,
    Machine = Reserved31 | Reserved30 | Reserved29,
    // 036 OperationFactory: another spelling of VirtualMachine
    [EnumMember()]
    VIRTUAL = VirtualMachine,
    // Another version's spellings (the shell's ShowUtility).
    VMWare = VMware,
    Hyperv = HyperV,
    LostVM = LostVirtualMachine,
    // Other versions' names of None (no machine type) (the shell).
    Unspecified = None,
    Undefined = None,
    NULL = None,
    General = None,
    // Other versions' names used by the ESMPRO provider (026). Server: the physical kinds; the virtual masks: the virtual kinds (bits 16-18) and the hypervisors (bits 20-23); the management modules share the last free bit.
    Server = Unitary | Blade | Partition | RackMount,
    VirtualPrimaryMask = VirtualMachine | LostVirtualMachine | VMServer,
    VirtualSecondaryMask = VMware | Xen | HyperV | Kvm,
    ManagementBlade = Reserved31,
    ManagementController = ManagementBlade,
    // 053 MachineUtility: another version's roles of a managed server: a VM server, a VM under one (given its VM server's
    // identifier) and, on a combination of the free bits that no other member has, a satellite manager
    PhysicalVmManagedServer = VMServer,
    ServicePocessorVMServer = VirtualMachine,
    ServicePocessorManager = Reserved31 | Reserved24 | Reserved28,
    HardwareErrorStatus = Reserved31 | Reserved24 | Reserved29,
    // 053 RoleUtility: the machine of a VM server manager, on a free-bit combination
    VirtualMachineServerManager = Reserved31 | Reserved24 | Reserved30,
    // Other versions' names used by the storage providers (050). Hosts that share virtual disks are the VM servers.
    HostSharingVirtualDisk = VMServer,
    // 053 UniversalConnectorServer: another version's host (the machine a server definition stands on), on a free-bit combination
    Host = Reserved31 | Reserved25 | Reserved27,
    // 022 parts: other versions' spellings of VMServer, VirtualMachine, RackMount and LostVirtualMachine
    VM_SERVER = VMServer,
    VMHost = VMServer,
    VirtualMachineServer = VMServer,
    Vms = VMServer,
    VIRTUAL_MACHINE = VirtualMachine,
    VMachine = VirtualMachine,
    VMGuest = VirtualMachine,
    Rackmount = RackMount,
    lostVMachine = LostVirtualMachine,
    // 030 placement: another spelling of VMServer (VM_SERVER stands above)
    VMServerPM = VMServer,
    // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values (no bit is left: combinations that no other member has)
    Hyperv_AdminOS = VMServer|HyperV,
    Hyperv_VM = VirtualMachine|HyperV,
    LOGICAL = Logical,
    NonPersistentVM = Unitary | Blade,
    NormalUser = Unitary | Partition,
    UsageHost = Unitary | RackMount,
    VIRTUAL_MACHINE_SERVER = VMServer,
    VMHostOfVMApplianceModel = Unitary | Reserved4,
    VMServerMachine = VMServer,
    VM_VMWARE_ESX = VMServer|VMware,
    VMsManaged = Unitary | Reserved5,
    VMwareVirtualMachine = VirtualMachine|VMware,
    XenHost = VMServer|Xen,
    XenServer = VMServer|Xen,
    XenVirtualMachine = VirtualMachine|Xen,
    vmAvailable = Unitary | Reserved6,
    xenVMServer = VMServer|Xen,
    // 053 server set: names of another version that the connector's operations read
    [EnumMember()]
    AcpowerModule = 0x11000000,  // unused combination of bits 28 and 24 (not the virtual machine bit)
    [EnumMember()]
    DcpowerModule = 0x6000000,  // unused combination of bits 26 and 25 (not the virtual machine bit)
    [EnumMember()]
    IsVirtualMachine = 0x90000, // unused combination of high bits
    [EnumMember()]
    Pool = 0x5000000,  // unused combination of bits 26 and 24 (0x110000 is VMwareVirtualMachine)
    [EnumMember()]
    Repository = 0x9000000,  // unused combination of bits 27 and 24 (0x210000 is XenVirtualMachine)
    [EnumMember()]
    SharedHardware = 0x3000000,  // unused combination of bits 25 and 24 (0x410000 is Hyperv_VM)
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    AgentLess = 0x60000000,  // unused combination of bits 30 and 29
    [System.Runtime.Serialization.EnumMemberAttribute()]
    AutoCreate = 0x50000000,  // unused combination of bits 30 and 28
    [System.Runtime.Serialization.EnumMemberAttribute()]
    BMC_CHASSIS_type_chassis = 0x48000000,  // unused combination of bits 30 and 27
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Esx = 0x44000000,  // unused combination of bits 30 and 26
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ForVirtualMachine = 0x42000000,  // unused combination of bits 30 and 25
    [System.Runtime.Serialization.EnumMemberAttribute()]
    GuestOS = 0x41000000,  // unused combination of bits 30 and 24
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HostBmc = 0x40800000,  // unused combination of bits 30 and 23
    [System.Runtime.Serialization.EnumMemberAttribute()]
    IsVMServer = 0x40400000,  // unused combination of bits 30 and 22
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LogicalVM = 0x40200000,  // unused combination of bits 30 and 21
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NODE_type_block_server = 0x40100000,  // unused combination of bits 30 and 20
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NotHostBmc = 0x40080000,  // unused combination of bits 30 and 19
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PhysicalOS = 0x40040000,  // unused combination of bits 30 and 18
    // Another version's name of a VM server (053's datastore operations check it): this version's VMServer.
    UsedVMServer = VMServer,
    // Another version's name of a VM server whose VMs a manager lists (053's Virtual tree): this version's VMServer.
    VMSManagementTarget = VMServer,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualMachineIncludedTemplate = 0x30000000,  // unused combination of bits 29 and 28
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualMachineManager = 0x28000000,  // unused combination of bits 29 and 27
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualMachineSystem = 0x22000000,  // unused combination of bits 29 and 25
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VmsMachine = 0x21000000,  // unused combination of bits 29 and 24
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    FAILOVER_SERVER_TEMPLATE = 0x20800000,  // unused combination of bits 29 and 23
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VM_SERVER_TEMPLATE = 0x20100000,  // unused combination of bits 29 and 20
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    IOWarpSwitch = 0x20400000,  // unused combination of bits 29 and 22
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PowerDevice = 0x20080000,  // unused combination of bits 29 and 19
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Combined = 0x20200000,  // unused combination of bits 29 and 21
    [System.Runtime.Serialization.EnumMemberAttribute()]
    CombinedMain = 0x20040000,  // unused combination of bits 29 and 18
    // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VmGuest = VMGuest,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VmHost = VMHost,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    KvmGuest = KvmVirtualMachine,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DpmOnly = Reserved25 | Reserved28, // unused combination
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Regular = Reserved26 | Reserved28, // unused combination
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ServerRoot = Reserved27 | Reserved28, // unused combination
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VolumePackage = Reserved24 | Reserved25 | Reserved27, // unused combination
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ClientPackage = Reserved25 | Reserved27, // unused combination
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DNA = Reserved26 | Reserved27, // unused combination
    [System.Runtime.Serialization.EnumMemberAttribute()]
    WINLINUX_MANAGED = Reserved24 | Reserved25 | Reserved26, // unused combination
    // 035 PIM: machines the out-of-band providers refuse (chassis management module, HA server), on unused combinations
    [System.Runtime.Serialization.EnumMemberAttribute()]
    CMM = 0x08040000,  // unused combination of bits 27 and 18
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HASERVER = 0x08020000,  // unused combination of bits 27 and 17
    // 022 parts: members of another version
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Distributed = 0x24000000, // unused combination (bits 26 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HyperVRootManager = 0x20020000, // unused combination (bits 17 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    MachineConnectedWithLicense = 0x20010000, // unused combination (bits 16 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ManagementServerMask = 0x10800000, // unused combination (bits 23 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Primary = 0x10400000, // unused combination (bits 22 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ReplicaVirtualMachine = 0x10200000, // unused combination (bits 21 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Spare = 0x10100000, // unused combination (bits 20 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    UndefinedVlanToDeleteAndRouteLevel7 = 0x10080000, // unused combination (bits 19 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VCenter = 0x10040000, // unused combination (bits 18 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMPhysical = 0x10020000, // unused combination (bits 17 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMServerOnly = 0x10010000, // unused combination (bits 16 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMTemplate = 0x08800000, // unused combination (bits 23 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VM_NOT_USE = 0x08400000, // unused combination (bits 22 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualMachineMonitor = 0x08200000, // unused combination (bits 21 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VmsLogicalServer = 0x08100000, // unused combination (bits 20 and 27)
    // 022 parts: members of another version
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HypervisorCluster = 0x08080000, // unused combination (bits 19 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMManagementServer = VMServer,
    // 022 parts: member of another version (an out-of-band scenario target)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OutbandScenario = 0x08010000, // unused combination (bits 16 and 27)
}

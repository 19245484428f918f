namespace ZenvoNor;

using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.Flags()]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum MachineSubType
{

    [EnumMember()]
    None = 0,

    [EnumMember()]
    Unknown = 0,

    [EnumMember()]
    ESM = 1,

    [EnumMember()]
    LogicalMachine = 2,

    [EnumMember()]
    Reserved2 = 4,

    [EnumMember()]
    FaultTolerantMachine = 4,

    [EnumMember()]
    Reserved3 = 8,

    [EnumMember()]
    TaltanorApp = 8,

    [EnumMember()]
    Reserved4 = 16,

    [EnumMember()]
    VCenterApp = 16,

    [EnumMember()]
    Reserved5 = 32,

    [EnumMember()]
    RescueApp = 32,

    [EnumMember()]
    Reserved6 = 64,

    [EnumMember()]
    Reserved7 = 128,

    [EnumMember()]
    Reserved8 = 256,

    [EnumMember()]
    Reserved9 = 512,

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
    Master = 65536,

    [EnumMember()]
    MasterReplica = 131072,

    [EnumMember()]
    EdgeCacheReplica = 262144,

    [EnumMember()]
    Reserved19 = 524288,

    [EnumMember()]
    FullClone = 1048576,

    [EnumMember()]
    HWProfileClone = 2097152,

    [EnumMember()]
    DiffClone = 4194304,

    [EnumMember()]
    DiskClone = 8388608,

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
    KVM_LINKED = 64,
    [EnumMember()]
    KVM_DELTA = 128,
    [EnumMember()]
    MMV = 256,
    [EnumMember()]
    RMMV = 512,
    [EnumMember()]
    ReplicaVM = 1024,
    [EnumMember()]
    Scenario = 2048,
    [EnumMember()]
    DiffCloneMachine = DiffClone,
    [EnumMember()]
    Logical = LogicalMachine,
    [EnumMember()]
    Physical = Reserved12,
    [EnumMember()]
    Service = Reserved13,
    Azure = 4096,
    [EnumMember()]
    OpenStackType = 8192,
    [EnumMember()]
    AWS = 16384,
    [EnumMember()]
    ThinServer = 32768,
    // Virtualization servers that the placement engine's reboot treats as managers (030), on
    // reserved bits.
    HYPER_V_TYPE = Reserved24,
    KVM_TYPE = Reserved25,
    // 036 OperationFactory: a DP server
    [EnumMember()]
    DPServer = Reserved28,
    // 028 KVM provider: other spellings of the clone and replica kinds; snapshots, logical volumes and recycled VMs on free reserved bits
    [EnumMember()]
    NONE = Unknown,
    [EnumMember()]
    DELTA = KVM_DELTA,
    [EnumMember()]
    DeltaReplica = KVM_DELTA,
    [EnumMember()]
    DIFFERENTIAL = DiffClone,
    [EnumMember()]
    TemplateDifference = DiffClone,
    [EnumMember()]
    TemplateDisk = DiskClone,
    [EnumMember()]
    EDGE_CACHE_REPLICA = EdgeCacheReplica,
    [EnumMember()]
    FROZEN_REPLICA = MasterReplica,
    [EnumMember()]
    Replica = ReplicaVM,
    [EnumMember()]
    Snapshot = Reserved19,
    [EnumMember()]
    SnapshotMaster = Reserved26,
    [EnumMember()]
    LogicalVolume = Reserved29,
    [EnumMember()]
    Recycled = Reserved30,
    // Another version's spellings (the shell's ShowUtility).
    MasterVM = Master,
    MasterReplicaVM = MasterReplica,
    EdgeReplicaVM = EdgeCacheReplica,
    FullVM = FullClone,
    DiffVM = DiffClone,
    CloneVM = DiskClone,
    HWClone = HWProfileClone,
    TaltanorApplianceVM = TaltanorApp,
    VCenterApplianceVM = VCenterApp,
    RescueAgentApplianceVM = RescueApp,
    // Other versions' names used by the ESMPRO provider (026).
    EsmPro = ESM,
    // Other versions' names used by the network providers (029).
    VirtualMachine = Reserved19,
    // 030 placement: another spelling of FaultTolerantMachine
    FaultTolerant = FaultTolerantMachine,
        // 030 placement: another spelling of TaltanorApp
        TALTANOR_TYPE = TaltanorApp,
    // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values (no bit is left: combinations that no other member has)
    CompDelta = ESM | LogicalMachine,
    CompDisk = DiskClone,
    DIFF = DiffClone,
    DIFF_CLONE_VM = DiffClone,
    DiffVMChildFlag = ESM | Reserved2,
    DiffVMFlag = DiffClone,
    DiskDetachable = ESM | Reserved3,
    EMPTY_VM = ESM | Reserved4,
    FULL_CLONE_VM = FullClone,
    Full_Clone = FullClone,
    GUEST_OS = ESM | Reserved5,
    Generation1 = ESM | Reserved6,
    HaTarget = ESM | Reserved7,
    Handling = ESM | Reserved8,
    IS_MASTER = Master,
    IS_REPLICA = Replica,
    IS_REPLICA_COPY = ESM | Reserved9,
    Import = ESM | Reserved10,
    IndividualVM = ESM | Reserved11,
    LINKED_CLONE = DiffClone,
    LOGICAL_PARTITION = LogicalMachine,
    Linked = DiffClone,
    LinkedCreatedVm = DiffClone,
    Linked_Clone = DiffClone,
    MASTER = Master,
    Normal = None,
    REPLICA = Replica,
    REPLICA_SUB = ESM | Reserved12,
    REPLICA_VIRTUAL_MACHINE = ReplicaVM,
    Regulator = ESM | Reserved13,
    ReplicaVMFlag = ReplicaVM,
    ReplicaVm = ReplicaVM,
    ScenarioVM = Scenario,
    UNKNOWN = Unknown,
    VM = ESM | Reserved14,
    VMClone = CloneVM,
    VMWARE_FT_SECONDARY_VIRTUAL_MACHINE = FaultTolerantMachine,
    VirtualMachineModel = ESM | Reserved15,
    VirtualMachineReplica = ReplicaVM,
    Virtual_Replica = ReplicaVM,
    fullClone = FullClone,
    linkedClone = DiffClone,
    replica = Replica,
    tobe_the_format_of_file = ESM | Master,
    // 053 server set: names of another version that the connector's operations read
    [EnumMember()]
    VMTemplate = 0x30000, // unused combination of high bits
    [EnumMember()]
    VTTemplate = 0x50000, // unused combination of high bits
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Cluster = 0x60000000,  // unused combination of bits 30 and 29
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ComputingServer = 0x50000000,  // unused combination of bits 30 and 28
    [System.Runtime.Serialization.EnumMemberAttribute()]
    GUESTOS = 0x48000000,  // unused combination of bits 30 and 27
    [System.Runtime.Serialization.EnumMemberAttribute()]
    GeneralVm = 0x44000000,  // unused combination of bits 30 and 26
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HasVmServer = 0x42000000,  // unused combination of bits 30 and 25
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Host = 0x41000000,  // unused combination of bits 30 and 24
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Internal = 0x40800000,  // unused combination of bits 30 and 23
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Lpar = 0x40400000,  // unused combination of bits 30 and 22
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PhysicalMachine = 0x40200000,  // unused combination of bits 30 and 21
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Simple = 0x40100000,  // unused combination of bits 30 and 20
    [System.Runtime.Serialization.EnumMemberAttribute()]
    hvrTemplate = 0x40040000,  // unused combination of bits 30 and 18
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ovfTemplate = 0x40020000,  // unused combination of bits 30 and 17
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    LogicalPartition = Lpar,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    RealPhysical = 0x40010000,  // unused combination of bits 30 and 16
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualIOModule = 0x30000000,  // unused combination of bits 29 and 28
    // 022 parts: other versions' spellings of members above
    MasterReplicaVm = MasterReplicaVM,
    MasterVm = MasterVM,
    // 035 PIM: another version's member (the logical side of a machine)
    FC = 0x28000000,  // unused combination of bits 29 and 27
    // 022 parts: members of another version
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Blade = 0x40080000, // unused combination (bits 19 and 30)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    BladeVM = 0x24000000, // unused combination (bits 26 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ComponentManager = 0x22000000, // unused combination (bits 25 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DummyMachine = 0x21000000, // unused combination (bits 24 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Dynamic = 0x20800000, // unused combination (bits 23 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DynamicCloud = 0x20400000, // unused combination (bits 22 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DynamicMacMoveAddress = 0x20200000, // unused combination (bits 21 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ESXi = 0x20100000, // unused combination (bits 20 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    EdgeCacheReplicaVm = EdgeCacheReplica,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    EdgeCacheVM = 0x20080000, // unused combination (bits 19 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HyperV = 0x20040000, // unused combination (bits 18 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    IndirectlyFromAimEp = 0x20020000, // unused combination (bits 17 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    IndirectlyFromUim = 0x20010000, // unused combination (bits 16 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    IsLogicalMachine = 0x18000000, // unused combination (bits 27 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    KVM = 0x14000000, // unused combination (bits 26 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LM = 0x12000000, // unused combination (bits 25 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LogicalServer = 0x11000000, // unused combination (bits 24 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Management = 0x10800000, // unused combination (bits 23 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PhysicalServer = 0x10400000, // unused combination (bits 22 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Private = 0x10200000, // unused combination (bits 21 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Public = 0x10100000, // unused combination (bits 20 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Removed = 0x10080000, // unused combination (bits 19 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SharingStorage = 0x10040000, // unused combination (bits 18 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Special = 0x10020000, // unused combination (bits 17 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    StaticMacMoveAddress = 0x10010000, // unused combination (bits 16 and 28)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    TALTANOR = 0x0C000000, // unused combination (bits 26 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Template = 0x0A000000, // unused combination (bits 25 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Undefined = 0x09000000, // unused combination (bits 24 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMServerHA = 0x08800000, // unused combination (bits 23 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMwareServer = 0x08400000, // unused combination (bits 22 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VioManaged = 0x08200000, // unused combination (bits 21 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Virtual = 0x08100000, // unused combination (bits 20 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualCenter = 0x08080000, // unused combination (bits 19 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Vms = 0x08040000, // unused combination (bits 18 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    XenServer = 0x08020000, // unused combination (bits 17 and 27)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    agent_data_collector = 0x08010000, // unused combination (bits 16 and 27)
    // 022 parts: members of another version
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LogicalPartitioned = LogicalPartition,
}

namespace ZenvoNor;

using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[System.Flags()]
public enum ManagedSubStatus
{

    [EnumMember()]
    None = 0,

    [EnumMember()]
    Unknown = 0,

    [EnumMember()]
    Discovered = 1,

    [EnumMember()]
    Managed = 2,

    [EnumMember()]
    Lost = 4,

    [EnumMember()]
    DeletePending = 8,
    DELETE_PENDING = DeletePending,

    [EnumMember()]
    Reserved4 = 16,

    [EnumMember()]
    PartsStatusNotified = 16,

    [EnumMember()]
    Reserved5 = 32,

    [EnumMember()]
    PartsStatusAbnormal = 32,

    [EnumMember()]
    Reserved6 = 64,

    [EnumMember()]
    RestrainedVmPowerOn = 64,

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
    User = 65536,

    [EnumMember()]
    Esm = 131072,

    [EnumMember()]
    Pim = 262144,

    [EnumMember()]
    Dpm = 524288,

    [EnumMember()]
    Storage = 1048576,

    [EnumMember()]
    Network = 2097152,

    [EnumMember()]
    VM = 4194304,

    [EnumMember()]
    Reserved23 = 8388608,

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
    Unmanaged = 128,
    [EnumMember()]
    SoftwareSetting = 256,
    [EnumMember()]
    ManagementCoverageCreated = 512,
    [EnumMember()]
    ServerStatusManager = Reserved10,
    [EnumMember()]
    Vm = VM,
    WaitingForAssignment = 1024,
    [EnumMember()]
    Processing = 2048,
    [EnumMember()]
    Snapshot = 4096,
    [EnumMember()]
    Inconsistent = Reserved13,
    [EnumMember()]
    StrangeVersion = Reserved14,
    [EnumMember()]
    Suspended = Reserved15,
    // 036 VM builders: the lost and delete-pending marks under other names; a VM server being built takes Reserved27
    [EnumMember()]
    UnderControlLost = Lost,
    [EnumMember()]
    VMLost = Lost,
    [EnumMember()]
    UnderControlDeleteRequest = DeletePending,
    [EnumMember()]
    DeleteMark = DeletePending,
    [EnumMember()]
    InUse = DeletePending,
    [EnumMember()]
    VMServerSetup = Reserved27,
    // 008 HardwarePartsStatusSetting (another version's names, on free reserved bits)
    HardwarePartsDegraded = Reserved23,
    HardwarePartsFatal = Reserved24,
    // Another version's spellings (the shell's ShowUtility).
    ESM = Esm,
    DPM = Dpm,
    // Other versions' names used by the providers (021/045); new flags take free reserved bits.
    Deleting_Pending_Flag = DeletePending,
    NORMAL_MANAGED = Managed,
    Normal = None,
    ConfigurationDifferences = Reserved28,
    Create = Reserved29,
    // Other versions' names used by the ESMPRO provider (026).
    EsmPro = Esm,
    Provider = Reserved30,
    SomeInformation = Reserved31,
    // Other versions' names used by the storage providers (050): every bit is taken, so the master mark is a pair of high reserved bits.
    PendingDelete = DeletePending,
    Master = Reserved28 | Reserved29,
    // Other versions' names used by the network providers (029). Every bit is taken: new marks are pairs of high reserved bits.
    Instructed = Reserved23 | Reserved28,
    MaintenanceRegister = Reserved23 | Reserved29,
        // 030 placement: another spelling of RestrainedVmPowerOn
        RestrainedVMPowerON = RestrainedVmPowerOn,
    // 050 NetApp provider: Unused is no mark; Error marks a volume gone from the array (Lost)
    Unused = None,
    Error = Lost,
    // 050 SeldaTor provider: an available volume carries no mark
    AVAILABLE = None,
    // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values (no bit is left: combinations that no other member has)
    AgentUnmanaged = Discovered | Managed,
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Active = 0x60000000,  // unused combination of bits 30 and 29
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Creating = 0x50000000,  // unused combination of bits 30 and 28
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Deleting = 0x48000000,  // unused combination of bits 30 and 27
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ErrorConfirmation = 0x42000000,  // unused combination of bits 30 and 25
    [System.Runtime.Serialization.EnumMemberAttribute()]
    InformationChanged = 0x41000000,  // unused combination of bits 30 and 24
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LostOrDeletePending = 0x40800000,  // unused combination of bits 30 and 23
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LostOrDeletePendingUnderLost = 0x40400000,  // unused combination of bits 30 and 22
    [System.Runtime.Serialization.EnumMemberAttribute()]
    MarkedForDelete = 0x40200000,  // unused combination of bits 30 and 21
    [System.Runtime.Serialization.EnumMemberAttribute()]
    MarkedForLost = 0x40100000,  // unused combination of bits 30 and 20
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Partial = 0x40080000,  // unused combination of bits 30 and 19
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PortActive = 0x40040000,  // unused combination of bits 30 and 18
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PowerActive = 0x40020000,  // unused combination of bits 30 and 17
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Ready = 0x40010000,  // unused combination of bits 30 and 16
    [System.Runtime.Serialization.EnumMemberAttribute()]
    WaitHwNotification = 0x28000000,  // unused combination of bits 29 and 27
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HostLunNotSet = 0x24000000,  // unused combination of bits 29 and 26
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NonOptimizedPath = 0x22000000,  // unused combination of bits 29 and 25
    // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    D_DeletePending = DeletePending,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ManagedByDpm = Dpm,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NicOwnerDpm = Reserved25, // free bit 25 (single)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Physical = Reserved26, // free bit 26 (single)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DpmMask = Dpm | Reserved25, // the DPM bits: Dpm and NicOwnerDpm
    [System.Runtime.Serialization.EnumMemberAttribute()]
    H_Imaging = Reserved27 | Reserved28, // unused combination
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NotProvisioned = Reserved23 | Reserved24, // unused combination
    // 053 server: another version's member (unused combination of bits 28 and 22)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ConfirmationNecessaryLost = 0x10400000,
    // 022 parts: members of another version
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Added = 0x44000000, // unused combination (bits 26 and 30)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    BITS = 0x21000000, // unused combination (bits 24 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    CONNECT = 0x20400000, // unused combination (bits 22 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DeleteReservation = 0x20200000, // unused combination (bits 21 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DisabledVMServer = 0x20100000, // unused combination (bits 20 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    InfoAcquired = 0x20080000, // unused combination (bits 19 and 29)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SynchronismDeletePending = 0x20040000, // unused combination (bits 18 and 29)
    // 050 SMI-S provider: a volume or initiator waiting for the array, defined on it, consistent with it, or whose managed state is unknown (no bit is left: unused combinations)
    Wait = 0x20020000,  // unused combination of bits 29 and 17
    Define = 0x10100000,  // unused combination of bits 28 and 20
    Consistency = 0x20010000,  // unused combination of bits 29 and 16
    ManagedUnknown = 0x10200000,  // unused combination of bits 28 and 21
    // Other versions' names used by the NetvisorPro provider (029). OPERATIONAL is the managed mark; the others take unused combinations.
    OPERATIONAL = Managed,
    Collected = 0x14000000,  // unused combination of bits 28 and 26
    INCOMPLETE = 0x12000000,  // unused combination of bits 28 and 25
    SETTING_FAILED = 0x11000000,  // unused combination of bits 28 and 24
}

namespace ZenvoNor;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum ManagedStatus
{

    [EnumMember()]
    Unknown,

    [EnumMember()]
    Discovered,

    [EnumMember()]
    Managed,
    [EnumMember()]
    Registered = Managed,
    [EnumMember()]
    Free = 3,
    [EnumMember()]
    NA = 4,
    [EnumMember()]
    NotManaged = 5,
    [EnumMember()]
    UnManaged = 6,
    [EnumMember()]
    VirtualUnmanaged = 7,
    [EnumMember()]
    PhysicalMachine = 8,
    // Another version's name of Unknown: the shell's show machine filter for every status.
    All = Unknown,
    // Another version's spelling (008 Node)
    Supervise = Managed,
    // 036 VM builders: Manage and Unmanaged are other spellings; a template in use is Assigned
    [EnumMember()]
    Manage = Managed,
    [EnumMember()]
    Unmanaged = UnManaged,
    [EnumMember()]
    Assigned = 420,
    // 028 KVM provider: Unmanage and Running respell UnManaged and Managed; a partly managed VM server and a standby datacenter
    [EnumMember()]
    Unmanage = UnManaged,
    [EnumMember()]
    Running = Managed,
    [EnumMember()]
    Partial = 421,
    [EnumMember()]
    StandBy = 422,
    // Other versions' names used by the providers (021/033/045/054).
    [EnumMember()]
    Create = 291,
    // Other versions' names used by the ESMPRO provider (026).
    [EnumMember()]
    Exist = 292,
    [EnumMember()]
    NotExist = 293,
    // Other versions' names used by the network providers (029).
    Normal = Managed,
    Monitored = Managed,
    [EnumMember()]
    Adaptive = 294,
    [EnumMember()]
    Change = 295,
    [EnumMember()]
    Instructed = 296,
    [EnumMember()]
    Reserve = 297,
    [EnumMember()]
    Transition = 298,
    // 053 UniversalConnector: another spelling of Managed (the machines in operation)
    Operational = Managed,
        // 030 placement: another spelling of Managed
        Online = Managed,
    // 050 NetApp provider: a volume the product created (bound) itself
    [EnumMember()]
    Auto = 981,
    // 050 SeldaTor provider: another spelling of Managed
    MANAGED = Managed,
    // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
    [EnumMember()]
    ALT = 1081,
    Active = Managed,
    Approved = Managed,
    [EnumMember()]
    Deploying = 1082,
    [EnumMember()]
    Entering = 1083,
    Identified = Discovered,
    Ignored = NotManaged,
    InScope = Managed,
    Maintenance = Managed,
    ManagedOnly = Managed,
    Management = Managed,
    Monitoring = Managed,
    NonManagedMachin = NotManaged,
    [EnumMember()]
    Optional = 1084,
    [EnumMember()]
    Preparing = 1085,
    [EnumMember()]
    ReplicaVM = 1086,
    [EnumMember()]
    Staying = 1087,
    UNREGISTERED = Unknown,
    managed = Managed,
    // 053 server set: names of another version that the connector's operations read
    [EnumMember()]
    In = 1222,
    [EnumMember()]
    StoppedManaged = 1223,
    // another version's managed storage supplied to the product: this version's Managed (007's StoragePool DAO lists those)
    SuppliedManaged = Managed,
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    AllocatedOrRecognized = 931,
    // Another version's name of a managed element (053: a managed disk array, the load balancer groups listed): this
    // version's Managed, which the providers leave a group in once applied (MANAGING).
    Enable = Managed,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    InUse = 933,
    Managing = Managed,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    None = 934,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Operative = 935,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Register = 936,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    RegistrationNotifySuceed = 937,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    RemoteInstalled = 938,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Spare = 939,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Unregistered = 940,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Using = 941,
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    UseDevice = 1671,
    // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    InOperation = 2100,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NotProvisioned = 2101,
    // 022 parts: members of another version
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OK = 2222,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    On = 2223,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PreAdded = 2224,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Shortage = 2225,
    // Other versions' names used by the NetvisorPro provider (029).
    MANAGING = Managed,
    [EnumMember()]
    Collected = 2900,
    [EnumMember()]
    DelPending = 2901,
}

namespace ZenvoNor;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum ManagerType
{

    [EnumMember()]
    Unknown,

    [EnumMember()]
    DpmWinLinux,

    [EnumMember()]
    DpmHpux,

    [EnumMember()]
    VirtualCenter,

    [EnumMember()]
    Esx,

    [EnumMember()]
    Gsx,

    [EnumMember()]
    GlobalMaster,

    [EnumMember()]
    SigmaBladeController,

    [EnumMember()]
    DpmWebServer,

    [EnumMember()]
    NetvisorPro,

    [EnumMember()]
    XenManager,

    [EnumMember()]
    XenHost,

    [EnumMember()]
    SwitchBlade,

    [EnumMember()]
    SeldaTor,

    [EnumMember()]
    Symmetrix,

    [EnumMember()]
    Clarix,

    [EnumMember()]
    StandaloneEsxManager,

    [EnumMember()]
    HyperVManager,

    [EnumMember()]
    HyperVHost,

    [EnumMember()]
    Pim,

    [EnumMember()]
    HyperVCluster,

    [EnumMember()]
    PowerControl,

    [EnumMember()]
    KvmManager,

    [EnumMember()]
    KvmHost,

    [EnumMember()]
    SoftwareLoadBalancer,

    [EnumMember()]
    NetAppStorage,

    [EnumMember()]
    SmisService,

    [EnumMember()]
    FirewallManager,

    [EnumMember()]
    ProgrammableFlowController,

    [EnumMember()]
    VCloudNetworkAndSecurity,
    [EnumMember()]
    XenServer = XenManager,
    [EnumMember()]
    VM = 30,
    [EnumMember()]
    VMManager = 31,
    [EnumMember()]
    VMwareServer = 32,
    [EnumMember()]
    VMwareManager = 33,
    [EnumMember()]
    OpenStackManager = 34,
    [EnumMember()]
    PoolManagerServer = 35,
    [EnumMember()]
    GenericServer = 36,
    [EnumMember()]
    VMwareVCServer = 37,
    [EnumMember()]
    IaasGateway = 38,
    [EnumMember()]
    AzureManager = 39,
    [EnumMember()]
    AWSManager = 40,
    [EnumMember()]
    OpenStackServer = 41,
    [EnumMember()]
    OPMNetAgent = 42,
    [EnumMember()]
    OracleManager = 43,
    [EnumMember()]
    KVMController = 44,
    [EnumMember()]
    OPMStorageAgent = 45,
    [EnumMember()]
    OAManagerMachine = 46,
    [EnumMember()]
    KVMpManager = 47,
    [EnumMember()]
    SPManager = 48,
    [EnumMember()]
    SPServer = 49,
    [EnumMember()]
    SPTopologyServer = 50,
    [EnumMember()]
    ThinCLM = 51,
    [EnumMember()]
    ThinServerManager = 52,
    [EnumMember()]
    VM_SERVER_EXPRESS = 53,
    [EnumMember()]
    VM_SERVER = 54,
    [EnumMember()]
    HYPERVCLUSTER = HyperVCluster,
    [EnumMember()]
    INFRA_VIRTUAL = 55,
    [EnumMember()]
    XEN = 56,
    [EnumMember()]
    VIRTUAL_EXPRESS = 57,
    [EnumMember()]
    VMWAREVCENTER = VirtualCenter,
    [EnumMember()]
    SCVMM = 58,
    [EnumMember()]
    EXSI = 59,
    [EnumMember()]
    VIRTUAL = 60,
    [EnumMember()]
    VCFOUNDATION = 61,
    // The KVM provider's manager (028).
    [EnumMember()]
    VMPARTITION_MANAGER = 62,
    // The KVM provider's name (028) of VM_SERVER.
    [EnumMember()]
    VMServer = VM_SERVER,
    // 009/021/045 providers: Firewall and SLB are other spellings; LocalProvider is new.
    [EnumMember()]
    Firewall = FirewallManager,
    [EnumMember()]
    SLB = SoftwareLoadBalancer,
    [EnumMember()]
    LocalProvider = 63,
    [EnumMember()]
    PvMW = 64,
    // Other versions' names used by the providers (021/033/045/054).
    PFC = ProgrammableFlowController,
    PhysicalFabricConfigurator = ProgrammableFlowController,
    VCNS = VCloudNetworkAndSecurity,
    LUMIX_CENTER = VCloudNetworkAndSecurity,
    VirtualElement = VCloudNetworkAndSecurity,
    VCenter = VirtualCenter,
    VIRTUAL_CENTER = VirtualCenter,
    SlbSsh = SoftwareLoadBalancer,
}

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
    // Another version's name of VMware's manager (008's Virtual tree, 053's node types): this version's VirtualCenter.
    VMwareManager = VirtualCenter,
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
    // 036 VM CmdbController: the VM managers and VM servers of another version (SCVMM 2012 and Hyper-V under other names)
    [EnumMember()]
    VirtualMachineManager2012 = SCVMM,
    [EnumMember()]
    HyperV = HyperVHost,
    [EnumMember()]
    SCVMMForAJA = 381,
    [EnumMember()]
    PVMManager2012 = 382,
    [EnumMember()]
    VirtualMachineManager2012UR3 = 383,
    [EnumMember()]
    VirtualMachineManager2012UR5 = 384,
    [EnumMember()]
    VirtualMachineManager2012UR3_10MB = 385,
    [EnumMember()]
    VirtualServerWindows = 386,
    [EnumMember()]
    HyperV2012UR3 = 387,
    [EnumMember()]
    VirtualServerWindows2012 = 388,
    // 008 Machine: another version's managers
    [EnumMember()]
    Camp = 402,
    [EnumMember()]
    InfoMgr = 403,
    [EnumMember()]
    ResourcePoolOperation = 404,
    [EnumMember()]
    ResourcePoolGrouping = 405,
    [EnumMember()]
    VirtualMgr = 406,
    [EnumMember()]
    Mirror = 407,
    [EnumMember()]
    IscsiBootOperation = 408,
    [EnumMember()]
    IscsiBootAgent = 409,
    [EnumMember()]
    ISStandbymonitorer = 410,
    [EnumMember()]
    DpManager = 411,
    [EnumMember()]
    DeduplicationClient = 412,
    // 008 Scenario: another version's deployment servers
    [EnumMember()]
    vmServer = 413,
    [EnumMember()]
    ovServer = 414,
    [EnumMember()]
    pcServer = 415,
    [EnumMember()]
    imageServer = 416,
    [EnumMember()]
    DeploymentServer = 417,
    [EnumMember()]
    pxeServer = 418,
    // 008 Node: another version's managers and spellings
    XenServerManager = XenManager,
    ScvmmManager = SCVMM,
    [EnumMember()]
    TenantManager = 419,
    [EnumMember()]
    PxeManager = 420,
    [EnumMember()]
    NETAppManager = 421,
    [EnumMember()]
    IPStarManager = 422,
    // 036 OperationFactory: the managers of another version's priority tables (vCenter, Hyper-V, DPM and the local provider under other names)
    [EnumMember()]
    vCenter = VirtualCenter,
    [EnumMember()]
    Hyper_V = HyperVHost,
    [EnumMember()]
    DPM = DpmWinLinux,
    [EnumMember()]
    Local = LocalProvider,
    [EnumMember()]
    VMware = 451,
    [EnumMember()]
    SapporoVM = 452,
    [EnumMember()]
    BrowserVM = 453,
    [EnumMember()]
    vCenterLdap = 454,
    [EnumMember()]
    SCVMMLdap = 455,
    [EnumMember()]
    Hyper_V_Ldap = 456,
    [EnumMember()]
    SapporoVM_Ldap = 457,
    [EnumMember()]
    BladeEnclosure = 458,
    [EnumMember()]
    TALTANOR = 459,
    [EnumMember()]
    EsmPro = 460,
    [EnumMember()]
    BrowserBMC = 461,
    [EnumMember()]
    BrowserIMM = 462,
    [EnumMember()]
    EsmPro_v3_2_0_000 = 463,
    [EnumMember()]
    IVMManager = 464,
    [EnumMember()]
    IVMService = 465,
    [EnumMember()]
    IVMManagerOVM = 466,
    [EnumMember()]
    IVMManagerEx = 467,
    [EnumMember()]
    ELCMService = 468,
    [EnumMember()]
    IVMManagerEd = 469,
    [EnumMember()]
    IESMPROXYSY = 470,
    [EnumMember()]
    IESMPROXY = 471,
    [EnumMember()]
    IESMPRO = 472,
    [EnumMember()]
    IESMPROEX = 473,
    [EnumMember()]
    DPMAgentLess = 474,
    // 028 KVM provider: Kvm and KVM_PROVIDER respell KvmManager; a compute resource and a VM server datacenter
    [EnumMember()]
    Kvm = KvmManager,
    [EnumMember()]
    KVM_PROVIDER = KvmManager,
    [EnumMember()]
    ComputeResource = 475,
    [EnumMember()]
    VmsDatacenter = 476,
    // Another version's name of Unknown (no manager type), read as default(ManagerType).
    None = Unknown,
    // Another version's name of Unknown (the shell).
    Unspecified = Unknown,
    // 022 StartupWatcher: a misspelling of Unknown
    Unkown = Unknown,
    // 022 power control: another version's managers (HP-UX VSE; the out-of-band and monitoring managers whose OS status is a fallback)
    [EnumMember()]
    HpVSE = 1237,
    [EnumMember()]
    LightsOut = 1238,
    [EnumMember()]
    MonitoringManager = 1239,
    // 022 parts: other versions' spellings of the hypervisor managers
    HYPERV_MANAGER = HyperVManager,
    XENSERVER_MANAGER = XenManager,
    XEN_MANAGER = XenManager,
    VCENTER = VirtualCenter,
    VMwareVCenter = VirtualCenter,
    ESXi = Esx,
    VmServer = VMServer,
    VMS = VMServer,
    Vms = VMServer,
    DeploymentManager = DPM,
    Deployment = DPM,
    // Other versions' names used by the providers (021/033/045/054).
    PFC = ProgrammableFlowController,
    PhysicalFabricConfigurator = ProgrammableFlowController,
    VCNS = VCloudNetworkAndSecurity,
    LUMIX_CENTER = VCloudNetworkAndSecurity,
    VirtualElement = VCloudNetworkAndSecurity,
    VCenter = VirtualCenter,
    VIRTUAL_CENTER = VirtualCenter,
    SlbSsh = SoftwareLoadBalancer,
    // Other versions' names used by the network providers (029).
    NetworkSwitchBlade = SwitchBlade,
    Switch = SwitchBlade,
    // 030 placement: a VM server's own hypervisor, host OS and node manager of that version
    [EnumMember()]
    Hypervisor = 781,
    [EnumMember()]
    HostOS = 782,
    [EnumMember()]
    VmServerNodeManager = 783,
    // 053 MachineUtility: another version's storage managers
    [EnumMember()]
    Storage = 1101,
    [EnumMember()]
    DxBelderenCli = 1102,
    [EnumMember()]
    ThinCli = 1103,
    [EnumMember()]
    TofuEwComplete = 1104,
    // 053 RoleUtility: another version's manager kinds
    [EnumMember()]
    Node = 1105,
    [EnumMember()]
    VmManagerUnreigister = 1106,
    // 050 NetApp provider: other spellings of NetAppStorage
    NetApp = NetAppStorage,
    NETAPP = NetAppStorage,
    OntapStorage = NetAppStorage,
    // 050 Symmetrix provider: its manager (EM, the SYMCLI host) under other names
    EM = Symmetrix,
    SYMMETRIX = Symmetrix,
    // 050 SeldaTor provider: its storage manager under other names (Hs | Nas is the same type); the M700 BELDEREN manager is a manager of its own
    SeldaTorIStorageManager = SeldaTor,
    Caltetix = SeldaTor,
    Hs = SeldaTor,
    Nas = SeldaTor,
    [EnumMember()]
    SeldaTorM700BELDEREN = 1291,
    // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
    CLUSTER = HyperVCluster,
    Cluster = HyperVCluster,
    [EnumMember()]
    ClusterFailoverWMI = 1200,
    ESX = Esx,
    [EnumMember()]
    ESXMANAGERFORVC = 1201,
    Esxi = Esx,
    FailOverClusteringManager = HyperVCluster,
    Host = HyperVHost,
    HostAgent = Esx,
    HostManager = HyperVHost,
    HyperVNode = HyperVHost,
    HyperVmanager = HyperVManager,
    Hyperv_Cluster = HyperVCluster,
    Hyperv_ScVMM = HyperVManager,
    Hyperv_VMS = HyperVHost,
    [EnumMember()]
    HypervisorManager = 1202,
    [EnumMember()]
    LeftVMHost = 1203,
    [EnumMember()]
    LibraryServer = 1204,
    LocalManager = LocalProvider,
    [EnumMember()]
    PVMConvertVM = 1205,
    Provider_HyperV = HyperVManager,
    StandaloneEsx = StandaloneEsxManager,
    Undef = Unknown,
    VC = VirtualCenter,
    VMCluster = HyperVCluster,
    VMSERVER = VM_SERVER,
    VMServerStandalone = StandaloneEsxManager,
    VM_SERVER_CLUSTER_WINDOWS = HyperVCluster,
    VM_SERVER_HV = HyperVHost,
    VM_VMWARE_ESX35 = Esx,
    VM_VMWARE_STANDALONE_ESX = StandaloneEsxManager,
    VM_VMWARE_VCS = VirtualCenter,
    VMwareAgent = Esx,
    VMwareVCService = VirtualCenter,
    VMwareVMServer = Esx,
    VMwareVMwareVC = VirtualCenter,
    VMwareVirtualCenter = VirtualCenter,
    VMwarevMS = Esx,
    VirtualCenter20 = VirtualCenter,
    VirtualMachine = VM,
    Vmware = VMware,
    VmwareEsxServer = Esx,
    WMI = HyperVHost,
    WMIHost = HyperVHost,
    WindowsHostOS = HyperVHost,
    XENServerManager = XenServerManager,
    Xen = XEN,
    XenHosts = XenHost,
    XenManagerHOST = XenHost,
    XenPlugIn = XenManager,
    XenServerHost = XenHost,
    Xen_VMServer = XenHost,
    // 053 server set: names of another version that the connector's operations read
    [EnumMember()]
    StorageController = 1703,
    [EnumMember()]
    StorageServer = 1704,
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DEVICEVIRTUALSWITCH = 1355,
    Dpm = DPM,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HyperV_VMsProvider = 1357,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ImageManager = 1358,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    KVM_VMsProvider = 1359,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    MpioManager = 1360,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NetworkManager = 1361,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OPTIMALPATH = 1362,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SSAM = 1363,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SccvmmManager = 1364,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMware_VMsProvider = 1365,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualResourceManager = 1366,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VmmManager = 1367,
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    StorageManagerSMIS = 1978,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    StorageManagerSVP = 1979,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    StorageManagerUVM = 1980,
    // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DpmServer = 1400,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Web = 1401,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Topology = 1402,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DpmLm = 1403,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Blade = 1404,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Deploy = 1405,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DpmCenter = 1406,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DpmDepot = 1407,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ManagementSoftware = 1408,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Windows = 1409,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    WindowsServer = 1410,
    // 022 parts: other versions' spellings of members above
    KVM = Kvm,
    VM_MANAGER = VMManager,
    // 053 server: another version's manager of a switching storage
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SwitchingStorage = 1997,
    // 035 PIM: the out-of-band providers' own manager types (PimProvider, PowerControlProvider)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    IPMI = 1637,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    BASEBOARDMGT = 1638,
    // 022 parts: members of another version
    [System.Runtime.Serialization.EnumMemberAttribute()]
    All = 2683,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    CALTETIX_ESMPRO_Manager_Management = 2684,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DeviceManager = 2685,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Dpa = 2686,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    EquallogicPS = 2687,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    FileSharingNetworkEquipmentManager = 2688,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HYPERV_JOINED_CLUSTER_MOD_MANAGER = 2689,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HYPERV_RESOURCE_MANAGER = 2690,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HyperVScvmmService = 2691,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    JVMManager = 2692,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    JVMManagerforHV = 2693,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    KVMScvmmService = 2694,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LcAppliance = 2695,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    MANAGEMENT_SERVER = 2696,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    MANAGER = 2697,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Management = 2698,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OverlayNetwork = 2699,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OvfVmwareVCenter = 2700,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OvfXenCenter = 2701,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PhysicalServer = 2702,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Pvm = 2703,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PvmRoot = 2704,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    RACDISKSET = 2705,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    RCVM = 2706,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    RHEVM = 2707,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    RHEV_M = RHEVM,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Redundancy = 2708,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SCExpress = 2709,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ScvmmRoot = 2710,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SigmaViewVirtualCenter = 2711,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SmiFileStg = 2712,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    System = 2713,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SystemProvisioning = 2714,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VCENTER_MANAGER = 2715,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VCS = 2716,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VCenterRoot = 2717,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMEraEnterpriseServer = 2718,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMEraPrivateServer = 2719,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMRouter = 2720,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMSStandardEdition = 2721,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMS_RESOURCE_MANAGER = 2722,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VM_TRIAL_NET = 2723,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VSphere = 2724,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VSphere6 = 2725,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VSphere6LinkedMode = 2726,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VSphereLinkedMode = 2727,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualCenterStandardEdition = 2728,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualCenterStandardIndependent = 2729,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualCenterStandardVmAddOn = 2730,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualSwitchManager = 2731,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualTenantNetwork = 2732,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VlanManager = 2733,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    WindowsServerSystemCenter = 2734,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    WindowsServerSystemCenter2012 = 2735,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    XenCenter = 2736,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ZoneController = 2737,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    vCenterforHV = 2738,
    // 050 Clarix provider: its manager (the Navisphere CLI host) under other names
    NAVIAGENTCLI = Clarix,
    CLARIION = Clarix,
    MANAGER_CLARIX = Clarix,
    // 050 SMI-S provider: its manager (the SMI-S / WBEM service) under other names
    Smis = SmisService,
    STRG = SmisService,
    WBEM = SmisService,
    // Other versions' names used by the NetvisorPro provider (029).
    Netvisor = NetvisorPro,
    NETVISOR_PRO = NetvisorPro,
}

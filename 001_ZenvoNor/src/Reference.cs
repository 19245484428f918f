namespace ZenvoNor
{
    /// <summary>
    /// ManufacturerIdの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ManufacturerId", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ManufacturerId
    {
        /// <summary>
        /// "不明"を示す定数
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,

        /// <summary>
        /// "IBM"を示す定数
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IBM = 2,

        /// <summary>
        /// "HP"を示す定数
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HP = 11,

        /// <summary>
        /// "CALTETIX"を示す定数
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CALTETIX = 119,

        /// <summary>
        /// "DELL"を示す定数
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DELL = 674,

        /// <summary>
        /// "Cisco"を示す定数
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cisco = 5771,

        /// <summary>
        /// "EMC"を示す定数
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EMC = 1139,

        /// <summary>
        /// "NetApp"を示す定数
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetApp = 789,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hitachi = 6012,
        // 050 SMI-S provider: another spelling of Hitachi
        HITACHI = Hitachi,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManufacturerIdIStorage = 6013,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 6014,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VIRTUALSTORE = 6015,
    }

    /// <summary>
    /// ModifyMachineTypeの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ModifyMachineType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    public enum ModifyMachineType
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Storage = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Network = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Software = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LoadBalancer = 8,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Shutdown = 16,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualNetwork = 32,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogicalMachine = 64,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachineServer = 128,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualTenantNetwork = 256,
        // 053 UniversalConnectorServer: another version's release of a machine to its pool, on the free bit 9
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Release = 512,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MACHINE = 0x400,  // free bit 10
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PHYSICAL = 0x800,  // free bit 11
        Physical = PHYSICAL,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VM = 0x1000,  // free bit 12
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReplaceInfo = 0x00002000, // free bit 13
    }

    /// <summary>
    /// NameServerTypeの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "NameServerType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum NameServerType
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dns = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Wins = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        IpAddress = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = -1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IpCustomSetting = 4,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FixedNS = 246,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 746,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Public = 747,
        // 022 parts: other versions' spellings of members above
        DNS = Dns,
        WINS = Wins,
    }

    /// <summary>
    /// NetworkDeviceTypeの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "NetworkDeviceType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum NetworkDeviceType
    {
        /// <summary>
        /// 不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,

        /// <summary>
        /// Switch Blade
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SwitchBlade = 1,

        /// <summary>
        /// 汎用Switch
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GeneralSwitch = 2,

        /// <summary>
        /// Load Balancer
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LoadBalancer = 3,

        /// <summary>
        /// Virtual Switch
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualSwitch = 4,

        /// <summary>
        /// Distributed Virtual Switch
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DistributedVirtualSwitch = 5,

        /// <summary>
        /// Firewall
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Firewall = 6,

        /// <summary>
        /// Router
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Router = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Bridge = 13,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lb = 14,
        // Another version's name of a switch the providers register (029's NetvisorPro and SwitchBlade): this version's
        // GeneralSwitch, which the shell's and the console's switch lists take.
        Switch = GeneralSwitch,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VRouter = 16,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FCSwitch = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SignatureSwitch = 9,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IntelligentEthernetSwitch = 10,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InfinibandSwitch = 11,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StorageControlEthernetSwitch = 12,
        // The PFC provider's names of the virtual bridge and router.
        VirtualBridge = Bridge,
        VirtualRouter = VRouter,
        // The KVM provider's name (028) of the virtual bridge.
        VIRTUAL_BRIDGE = Bridge,
        // 036 VM builders: a VM server's switch of a third party
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VM_SERVER_3RD_PARTY = 531,
        // 028 KVM provider: a physical switch
        Physical = 532,
        // Another version's name of Unknown (the shell).
        None = Unknown,
        // Other versions' names used by the providers (021/033/045/054).
        LB = LoadBalancer,
        PhysicalFirewall = Firewall,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PFSWITCH = 377,
        // Other versions' names used by the network providers (029).
        SWITCH = Switch,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        DISTRIBUTED_VIRTUAL_SWITCH = DistributedVirtualSwitch,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Distributed_Virtual_Switch_based_on_Port_Group = 1210,
        DvSwitch = DistributedVirtualSwitch, // 057 VMwareSwitch: a distributed switch of a vCenter
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hardware = 1212,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Network = 1213,
        VIRTUAL_SWITCH = VirtualSwitch,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMNetworkAdapter = 1214,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Virtual = 1215,
        // 053 server set: names of another version that the connector's operations read
        [System.Runtime.Serialization.EnumMemberAttribute()]
        L2SWEMU = 1263,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LeafSpine = 1264,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Manage = 1265,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Node = 1266,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Universal = 1267,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        // a distributed virtual switch (053 CreatePrivateVlan, DeletePrivateVlan take its private VLANs)
        Dvswitch = DistributedVirtualSwitch,
        // a stack of physical switches: this version's GeneralSwitch (053 EnumerateVLANBySwitchId lists its VLANs)
        PhysicalStackSwitch = GeneralSwitch,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalWorkerSwitch = 1336,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerAppliance = 1337,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareSwitch = 1338,
        // a VM server's virtual switch and a distributed one (053 UpdateVLAN)
        VIRTUALNETWORK = VirtualSwitch,
        VIRTUALNETWORKDISTROUTED = DistributedVirtualSwitch,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualIOVMSwitch = 1341,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualIOVSwitch = 1342,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualPortSwitch = 1343,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualSwitchADS = 1344,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        pSwitch = 1345,
        vDSwitch = DistributedVirtualSwitch, // 053 NetworkUtility: its private VLANs
        // 053 server: another version's members the connector's operations read (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalSwitchDevice = Physical,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualSwitchDevice = VirtualSwitch,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DVSSwitch = 1764,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        L2_Switch = 1765,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Leaf = 1766,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RootSwitch = 1767,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SWITCH_HW = 1768,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SWITCH_VMS = 1769,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Spine = 1770,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMSwitch = 1771,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VplusVSwitch = 1772,
    }

    /// <summary>
    /// NetworkNodeTypeの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "NetworkNodeType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum NetworkNodeType
    {
        /// <summary>
        /// 不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        /// <summary>
        /// 拠点ネットワーク
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TenantNetwork = 1,

        /// <summary>
        /// Switch
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Switch = 2,

        /// <summary>
        /// Router
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Router = 3,

        /// <summary>
        /// Interface
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Interface = 4,
        // Other versions' names used by the providers (021/033/045/054).
        VirtualTenantNetwork = TenantNetwork,
        VirtualBridge = Switch,
        VirtualRouter = Router,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LightPath = 272,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Network = 273,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Port = 274,
    }

    /// <summary>
    /// NetworkResourceMappingTypeの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "NetworkResourceMappingType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum NetworkResourceMappingType
    {
        /// <summary>
        /// 不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        /// <summary>
        /// VLAN
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vlan = 1,

        /// <summary>
        /// OFS
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ofs = 2,
    }

    /// <summary>
    /// NetworkTypeの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "NetworkType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    public enum NetworkType
    {
        /// <summary>
        /// NONE
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        /// <summary>
        /// 不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,

        /// <summary>
        /// Network Adapter
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkAdapter = 1,

        /// <summary>
        /// Virtual Port Group
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualPortGroup = 2,

        /// <summary>
        /// Virtual Switch
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualSwitch = 4,

        /// <summary>
        /// Distributed Virtual Switch
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DistributedVirtualSwitch = 8,

        /// <summary>
        /// VLAN
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vlan = 16,

        /// <summary>
        /// 論理NIC
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Logical = 32,

        /// <summary>
        /// 物理NIC
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalNic = 256,

        /// <summary>
        /// 仮想NIC
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualNic = 512,

        /// <summary>
        /// 古い仮想NIC
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualLegacyNic = 1024,

        /// <summary>
        /// 仮想マシン
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachine = 65536,

        /// <summary>
        /// VMKernel
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMKernel = 131072,

        /// <summary>
        /// Service Console
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceConsole = 262144,

        /// <summary>
        /// Uplink
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Uplink = 524288,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Internal = 1048576,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Iscsi = 2097152,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lan = 4194304,

        // Hyper-V's synthetic adapter, the virtual NIC that is not the legacy one (031's OVF import).
        Synthetic = VirtualNic,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Management = 8388608,
        // The KVM provider's bridge networks and port groups (028), on a free bit.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Normal = 64,
        // Port group kinds of the virtual network parts (022 ModifyVirtualNetwork), on free bits 24-27.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsLeaf = 0x01000000,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsSwitching = 0x02000000,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsRouting = 0x04000000,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsUplink = 0x08000000,
        // 028 KVM provider: Adapter and Ethernet respell NetworkAdapter, Root the virtual switch; a public network and a VLAN link on free bits
        Adapter = NetworkAdapter,
        Ethernet = NetworkAdapter,
        Root = VirtualSwitch,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Public = 2048,
        PUBLIC = Public,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VlanLink = 128,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values on free bits
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Access = 268435456,
        BRIDGE = VirtualSwitch,
        DISTRIBUTED_VIRTUAL_SWITCH = DistributedVirtualSwitch,
        EXTERNAL = PhysicalNic,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Group = 8192,
        PHYSICAL = PhysicalNic,
        Physical = PhysicalNic,
        Physical_Nic = PhysicalNic,
        SC_MANAGEMENT = ServiceConsole,
        STANDARD_VIRTUAL_SWITCH = VirtualSwitch,
        TeamingUplink = Uplink,
        UPLINK = Uplink,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UntaggedPortGroup = 16384,
        VIRTUAL_MACHINE = VirtualMachine,
        VIRTUAL_PORT_GROUP = VirtualPortGroup,
        VLAN = Vlan,
        VM_KERNEL = VMKernel,
        VMotion = VMKernel,
        Virtual = VirtualNic,
        VirtualNetwork = VirtualPortGroup,
        VmKernel = VMKernel,
        eth = NetworkAdapter,
        portProfile = VirtualPortGroup,
        vMotion = VMKernel,
        vNIC = VirtualNic,
        // 062 Xen: another spelling of Public
        PublicLan = Public,
        // 022 parts: other versions' spellings of members above
        // 053 server: another version's port group kinds (Distributed respells DistributedVirtualSwitch; the VM command port group on the unused combination of bits 30 and 20)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Distributed = DistributedVirtualSwitch,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMCommand = 0x40100000,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DVSSwitchType = 0x00008000, // free bit 15
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceVlan = 0x20000000, // free bit 29
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DistributedVirtualSwitchCreate = 0x40000000, // free bit 30
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GENERAL = 0x60000000, // unused combination (bits 29 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NIC = 0x50000000, // unused combination (bits 28 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetWorkConnection = 0x48000000, // unused combination (bits 27 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PVLAN = 0x44000000, // unused combination (bits 26 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Private = 0x42000000, // unused combination (bits 25 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrivateVlan = 0x41000000, // unused combination (bits 24 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VM = 0x40800000, // unused combination (bits 23 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachineManagement = 0x40400000, // unused combination (bits 22 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualSwitchCreate = 0x40200000, // unused combination (bits 21 and 30)
    }

    /// <summary>
    /// NetworkVirtualizationTypeの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "NetworkVirtualizationType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum NetworkVirtualizationType
    {
        /// <summary>
        /// NONE
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        /// <summary>
        /// Programmable Flow
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProgrammableFlow = 1,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoVirtualization = 674,
    }

    /// <summary>
    /// NodeCapabilityの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "NodeCapability", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    public enum NodeCapability
    {
        /// <summary>
        /// 不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,

        /// <summary>
        /// モデルの情報が変更可能
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModifySupported = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = Unknown,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delete = 0x2,  // free bit 1
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PatchApply = 0x4,  // free bit 2
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SmartGroup = ModifySupported,  // a smart group is a group whose model can be changed (061 AddSmartGroupAction)
    }

    /// <summary>
    /// NodeStatusの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "NodeStatus", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    public enum NodeStatus
    {
        /// <summary>
        /// なし
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        /// <summary>
        /// 不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,

        /// <summary>
        /// 正常
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Normal = 1,

        /// <summary>
        /// エラー
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 2,

        /// <summary>
        /// 警告
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning = 4,

        /// <summary>
        /// メンテナンス
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Maintenance = 8,

        /// <summary>
        /// 実行
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Execute = 16,

        /// <summary>
        /// プール
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pool = 32,

        /// <summary>
        /// 検出済
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Discovered = 64,

        /// <summary>
        /// 消失
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lost = 128,

        /// <summary>
        /// 削除中
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeletePending = 256,

        /// <summary>
        /// 稼動
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerOn = 512,

        /// <summary>
        /// 停止
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerOff = 1024,

        /// <summary>
        /// 中断
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerSuspend = 2048,

        /// <summary>
        /// 管理下
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Managed = 4096,

        /// <summary>
        /// パーツの状態を反映
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PartsStatusNotified = 8192,

        /// <summary>
        /// 接続:不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionUnknown = 65536,

        /// <summary>
        /// 接続:Connected
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionConnected = 131072,

        /// <summary>
        /// 接続:Disconnected
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionDisconnected = 262144,

        /// <summary>
        /// 接続:Not Responding
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionNotResponding = 524288,

        /// <summary>
        /// 接続:Maintenance Mode
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionMaintenanceMode = 1048576,

        /// <summary>
        /// 接続:認証失敗
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionNotAuthenticate = 2097152,

        /// <summary>
        /// 接続:不正
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionInvalid = 4194304,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateVM_Loading = 8388608,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RequestToAssign = 16777216,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        On = PowerOn,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Off = PowerOff,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pause = PowerSuspend,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DuringSnapshotProcessing = 33554432,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionStatus_Register = 67108864,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionStatus_Discovered = 134217728,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionStatus_Connecting = 268435456,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionStatus_Ready = ConnectionConnected,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionStatus_Disconnect = ConnectionDisconnected,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionStatus_Disconnecting = 536870912,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionStatus_None = ConnectionUnknown,
        // 053 server set: names of another version that the connector's operations read
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enabled = 0x60000000, // unused combination of high bits
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopped = 32768, // free bit 15
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Supplied = 1073741824, // free bit 30
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INFLUENCE_MANAGED = 0x4000,  // free bit 14
    }

    /// <summary>
    /// NodeTypeの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "NodeType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum NodeType
    {
        /// <summary>
        /// 不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,

        /// <summary>
        /// カテゴリグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CategoryGroup = 1,

        /// <summary>
        /// 運用グループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationGroup = 2,

        /// <summary>
        /// VMモデルグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMModelGroup = 3,

        /// <summary>
        /// VM-Sモデルグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMSModelGroup = 4,

        /// <summary>
        /// 物理モデルグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalModelGroup = 5,

        /// <summary>
        /// サーバグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineGroupTop = 6,

        /// <summary>
        /// ネットワークグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkGroupTop = 7,

        /// <summary>
        /// ストレージグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StorageGroupTop = 8,

        /// <summary>
        /// ソフトウェアグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareGroupTop = 9,

        /// <summary>
        /// ユーザーグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserGroup = 10,

        /// <summary>
        /// ラックグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RackGroup = 11,

        /// <summary>
        /// シャシグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChassisGroup = 12,

        /// <summary>
        /// デバイスグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceGroup = 13,

        /// <summary>
        /// 拠点グループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DataCenter = 14,

        /// <summary>
        /// スマートグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SmartGroup = 15,

        /// <summary>
        /// サーバ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Host = 16,

        /// <summary>
        /// OSイメージグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OSImageGroup = 17,

        /// <summary>
        /// テンプレートグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TemplateGroup = 18,

        /// <summary>
        /// バクグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BackupTaskGroup = 19,

        /// <summary>
        /// アプリグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AppAndUpdateGroup = 20,

        /// <summary>
        /// スクリプトグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScriptGroup = 21,

        /// <summary>
        /// その他ソフトグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OtherSoftwareGroup = 22,

        /// <summary>
        /// OSイメージ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OSImageScenario = 23,

        /// <summary>
        /// バクタスク
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BackupTaskScenario = 24,

        /// <summary>
        /// アプリ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AppAndUpdateScenario = 25,

        /// <summary>
        /// スクリプト
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Script = 26,
        /// <summary>
        /// ローカルスクリプト
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LocalScript = 27,

        /// <summary>
        /// FullCloneテンプレート
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FullCloneTemplate = 28,

        /// <summary>
        /// HWプロファイルクローンテンプレート
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HWProfileCloneTemplate = 29,

        /// <summary>
        /// 差分クローンテンプレート
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DifferentialCloneTemplate = 30,

        /// <summary>
        /// ディスククローンテンプレート
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskCloneTemplate = 31,

        /// <summary>
        /// その他ソフト
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OtherSoftware = 32,

        /// <summary>
        /// バックアップイメージ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScenarioImage = 33,

        /// <summary>
        /// スナップショット
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Snapshot = 34,

        /// <summary>
        /// スイッチグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SwitchGroup = 35,

        /// <summary>
        /// ロードバランサグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LBGroup = 36,

        /// <summary>
        /// ファイアウォールグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FirewallGroup = 37,

        /// <summary>
        /// Switch Blade
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SwitchBlade = 38,

        /// <summary>
        /// 汎用スイッチ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GeneralSwitch = 39,

        /// <summary>
        /// ロードバランサ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LoadBalancer = 40,

        /// <summary>
        /// 仮想スイッチ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualSwitch = 41,

        /// <summary>
        /// VLAN
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vlan = 42,

        /// <summary>
        /// VLANグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VlanGroup = 43,

        /// <summary>
        /// DISKアレイ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskArray = 44,

        /// <summary>
        /// ディスクボリューム
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskVolume = 45,

        /// <summary>
        /// ユニタリー
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unitary = 46,

        /// <summary>
        /// ブレード
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Blade = 47,

        /// <summary>
        /// パーティション
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Partition = 48,

        /// <summary>
        /// SigmaBlade
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SigmaBlade = 49,

        /// <summary>
        /// ASAMG
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AsAmA = 50,

        /// <summary>
        /// VMwareVM 
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMwareVM = 51,

        /// <summary>
        /// VMwareVMS
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMwareVMS = 52,

        /// <summary>
        /// VMwareマスタVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMwareMasterVM = 53,

        /// <summary>
        /// VMwareマスタレプリカVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMwareMasterReplicaVM = 54,

        /// <summary>
        /// VMwareEdgeCacheレプリカVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMwareEdgeCacheReplicaVM = 55,

        /// <summary>
        /// VMwareDifferentialクローンVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMwareDifferentialCloneVM = 56,

        /// <summary>
        /// XenVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XenVM = 57,

        /// <summary>
        /// XenVMS
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XenVMS = 58,

        /// <summary>
        /// Xenマスタ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XenMasterVM = 59,

        /// <summary>
        /// Xenマスタレプリカ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XenMasterReplicaVM = 60,

        /// <summary>
        /// XenEdgeCacheレプリカVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XenEdgeCacheReplicaVM = 61,

        /// <summary>
        /// XenDifferentialクローンVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XenDifferentialCloneVM = 62,

        /// <summary>
        /// HyperVVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVVM = 63,

        /// <summary>
        /// HyperVVMS
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVVMS = 64,

        /// <summary>
        /// HyperVマスタ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVMasterVM = 65,

        /// <summary>
        /// HyperVマスタレプリカ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVMasterReplicaVM = 66,

        /// <summary>
        /// HyperVEdgeCacheレプリカVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVEdgeCacheReplicaVM = 67,

        /// <summary>
        /// HyperVDifferentialクローンVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVDifferentialCloneVM = 68,

        /// <summary>
        /// LostVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LostVM = 69,

        /// <summary>
        /// VirtualCenter
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualCenter = 70,

        /// <summary>
        /// XenPoolマスター
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XenPoolMaster = 71,

        /// <summary>
        /// Hyper-Vマネージャ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVManager = 72,

        /// <summary>
        /// HyperVクラスタ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVCluster = 73,

        /// <summary>
        /// スタンドアロンESXiマネージャ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StandaloneEsxManager = 74,

        /// <summary>
        /// デプロイ対象 Win/Lin
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DpmWinLinux = 75,

        /// <summary>
        /// デプロイ対象 HP-UX
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DpmHpux = 76,

        /// <summary>
        /// デプロイ対象 DPM WebServer
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DpmWebServer = 77,

        /// <summary>
        /// Netvisor Pro
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetvisorPro = 78,

        /// <summary>
        /// CALTETIX Storage
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SeldaTor = 79,

        /// <summary>
        /// Symmetrix
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Symmetrix = 80,

        /// <summary>
        /// Clarix
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Clarix = 81,

        /// <summary>
        /// Global Master
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GlobalMaster = 82,

        /// <summary>
        /// PIM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pim = 83,

        /// <summary>
        /// Power Control
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerControl = 84,

        /// <summary>
        /// 運用トップ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationTop = 85,

        /// <summary>
        /// リソーストップ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceTop = 86,

        /// <summary>
        /// 仮想化トップ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualTop = 87,

        /// <summary>
        /// 監視設定トップ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MonitoringTop = 88,

        /// <summary>
        /// システム設定トップ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ControlTop = 89,

        /// <summary>
        /// KvmVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KvmVM = 90,

        /// <summary>
        /// KvmVMS
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KvmVMS = 91,

        /// <summary>
        /// Kvmマスタ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KvmMasterVM = 92,

        /// <summary>
        /// Kvmマスタレプリカ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KvmMasterReplicaVM = 93,

        /// <summary>
        /// KvmEdgeCacheレプリカVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KvmEdgeCacheReplicaVM = 94,

        /// <summary>
        /// KvmDifferentialクローンVM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KvmDifferentialCloneVM = 95,

        /// <summary>
        /// Kvmマネージャ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KvmManager = 96,

        /// <summary>
        /// Distributed Virtual Switch
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DistributedVirtualSwitch = 97,

        /// <summary>
        /// 組織グループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OrganizationGroup = 98,

        /// <summary>
        /// 部署グループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DepartmentGroup = 99,

        /// <summary>
        /// セクションGroup
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SectionGroup = 100,

        /// <summary>
        /// コンテナーグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContainerGroup = 101,

        /// <summary>
        /// 伝送グループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeployFileGroup = 102,

        /// <summary>
        /// 伝送ファイル
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeployFile = 103,

        /// <summary>
        /// バックアップイメージグループ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BackupImageGroup = 104,

        /// <summary>
        /// バックアップイメージ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BackupImageScenario = 105,

        /// <summary>
        /// カスタムオブジェクトグループトップ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomObjectGroupTop = 106,

        /// <summary>
        /// カスタムオブジェクト
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomObject = 107,

        /// <summary>
        /// ストレージプール
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StoragePool = 108,

        /// <summary>
        /// カスタム物理スイッチ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomPhysicalSwitch = 109,

        /// <summary>
        /// カスタムディスクアレイ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomDiskArray = 110,

        /// <summary>
        /// FCスイッチ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FCSwitch = 111,

        /// <summary>
        /// UPS
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UPS = 112,

        /// <summary>
        /// EMCard
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EMCard = 113,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScenarioImageFolder = 114,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SPServerProgram = 115,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerDefinition = 116,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RackServer = 117,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BladeServer = 118,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TowerServer = 119,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModularServer = 120,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachine = 121,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GenericServer = 122,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AzureVM = 123,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AWSVM = 124,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThinServerVM = 125,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenStackVM = 126,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OAVirtualMachine = 127,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OABaseMachine = 128,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AzureOAVM = 129,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AWSOAVM = 130,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThinServerOAVM = 131,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenStackOAVM = 132,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KVMVirtualMachine = 133,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KVM = 134,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AzureKVMVM = 135,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AWSKVMVM = 136,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThinServerKVMVM = 137,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenStackKVMVM = 138,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SPServerVM = 139,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SPAgent = 140,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AzureSPServerVM = 141,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AWSSPServerVM = 142,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThinServerSPServerVM = 143,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenStackSPServerVM = 144,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Standard = 145,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogicalGroup = 146,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerPool = 147,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualGroup = 148,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerFarm = 149,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VenusChassisGroup = 150,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CBChassisGroup = 151,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoLicense_Unlimited = 152,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoLicense_Limited = 153,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EvaluationVersion = 154,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KVMPublicGuestOS = 155,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RomeChassisGroup = 156,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SignatureSwitch = 157,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IntelligentEthernetSwitch = 158,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InfinibandSwitch = 159,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StorageControlEthernetSwitch = 160,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMware = 161,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVMM = 162,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VCenter = 163,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenStack = 164,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PoolManager = 165,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IaasGW = 166,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Azure = 167,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AWS = 168,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenStackServer = 169,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OracleVMM = 170,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Storage = 171,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BalancerKVMpManager = 172,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SPManager = 173,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SPTopologyServer = 174,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThinCLM = 175,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThinServer = 176,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoloGroup = 177,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OSSoftwareImage = 178,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Software_AddOnFLMSingle = 179,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Software_AddOnEventTriggerRelatedFamily = 180,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Software_AddOnClusterRelatedFamily = 181,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Software_AddOn = 182,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Software_LimitedShift = 183,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AgentSetSoftware = 184,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AgentScenario = 185,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMManagerScenario = 186,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThinServerProgram = 187,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Software = 188,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerStation = 189,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChatsBoard = 190,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FCCableBundle = 191,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LANCableBundle = 192,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WANCableBundle = 193,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SANCableBundle = 194,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerCableBundle = 195,
        // Another version's node (008 Node)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TenantManager = 611,
        // 053 RoleUtility: another version's tree root
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Root = 1203,
        // 053 server set: names of another version that the connector's operations read
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Machine = 1999,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Manager = 2000,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AppendDataScenario = 1884,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApplicationScenario = 1885,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BackupScenario = 1886,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CLUSTER_STORAGE_ARRAY = 1887,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CLUSTER_STORAGE_POOL = 1888,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CLUSTER_STORAGE_VOLUME = 1889,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClusterInstallScenario = 1890,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DetailBackupScenario = 1891,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExecuteGroup = 1892,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Group = 1893,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hypervisor = 1894,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImageInScenario = 1895,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LOCATION = 1896,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Network = 1898,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkDeviceGroupServerAppliance = 1899,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkDeviceGroupSigmaApplication = 1900,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkDeviceGroupSwitch = 1901,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NullableNode = 1902,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationScenario = 1903,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PublicPoolRoot = 1904,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Server = 1905,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareInstallScenario = 1906,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StorageInstallScenario = 1907,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualResource = 1908,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApplianceServer = 2396,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BladeSwitch = 2397,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConvergedSwitch = 2398,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CoreSwitch = 2399,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disk = 2400,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DistributedSwitch = 2401,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EdgeSwitch = 2402,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EthernetSwitch = 2403,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FabricSwitch = 2404,
        FcSwitch = FCSwitch,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Firewall = 2405,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hca = 2406,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IOWarpSwitch = 2407,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IscsiSwitch = 2408,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        L2Switch = 2409,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        L3Switch = 2410,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LanSwitch = 2411,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogicalPartitionHostingServer = 2412,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogicalPartitionServer = 2413,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagedSwitch = 2414,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagementServer = 2415,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Nic = 2416,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenFlowSwitch = 2417,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PassThroughModule = 2418,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PduDevice = 2419,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalServer = 2420,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerController = 2421,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerSource = 2422,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerUnit = 2423,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PsmGeneric = 2424,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PsmIA64 = 2425,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PsmXeon = 2426,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rack = 2427,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Router = 2428,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SanSwitch = 2429,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StackSwitch = 2430,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StorageArray = 2431,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpsDevice = 2432,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachineHostingServer = 2433,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachineServer = 2434,
    }

    /// <summary>
    /// ObjectDirectionの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ObjectDirection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ObjectDirection
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        non = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        forward = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        backward = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        both = 3,

        Source = forward,

        Destination = backward,

        Both = both,

        IN = forward,

        OUT = backward,

        IN_OUT = both,
    }

    /// <summary>
    /// OperatingSystemStatusの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "OperatingSystemStatus", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum OperatingSystemStatus
    {
        /// <summary>
        /// 不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,

        /// <summary>
        /// 未起動
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Off = 1,

        /// <summary>
        /// 起動中
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        On = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = On,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopped = Off,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopping = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotAvailable = 5,
        // 036 VM builders: None and Enable are other names of Unknown and On; a failed OS
        None = Unknown,
        Enable = On,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 151,
        // 028 KVM provider: Recognize is another name of On (NotReady, below, of Off)
        Recognize = On,
        // Other versions' names used by the ESMPRO provider (026).
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotApplicable = 436,
        // 030 placement: the OS of a machine being shut down, another spelling of Off
        NotReady = Off,
        Operating = On,
        // 022 power control units and parts: other spellings of On and Off
        ON = On,
        ACTIVE = On,
        Active = On,
        NotActive = Off,
        INACTIVE = Off,
        // 030 placement: another spelling of On (Active stands above)
        OperatingSystemActive = On,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        AVAILABLE = Running,
        Alive = Running,
        Available = Running,
        Disable = Off,
        Down = Stopped,
        Inactive = Stopped,
        NORMAL = Running,
        NOT_RESPONDING = NotAvailable,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoAgent = 681,
        NoSupport = NotApplicable,
        Normal = Running,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotRequired = 682,
        NotResponding = NotAvailable,
        NotRunning = Stopped,
        OPERATING = Operating,
        Offline = Stopped,
        Ok = Running,
        OsOn = On,
        PowerOn = On,
        Runnning = Running,
        Shutdown = Stopped,
        Started = Running,
        Stop = Stopped,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Transition = 683,
        Unavailable = Stopped,
        Up = Running,
        Yes = Running,
        running = Running,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        unconfigured = 684,
        unknown = Unknown,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RUNNING = Running,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNKNOWN = Unknown,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NOT_RUNNING = NotRunning,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Booting = 1284,
        Operational = On,
    }

    /// <summary>
    /// OperatingSystemTypeの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "OperatingSystemType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    public enum OperatingSystemType
    {
        /// <summary>
        /// None
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        /// <summary>
        /// Windows
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsServer = 1,

        /// <summary>
        /// Linux
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux = 2,

        /// <summary>
        /// HP-UX
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hpux = 4,

        /// <summary>
        /// Windows
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsClient = 8,

        /// <summary>
        /// WindowsIpf
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsIpf = 16,

        /// <summary>
        /// LinuxIpf
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LinuxIpf = 32,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ESXi = 64,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSpecified = 128,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 256,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMware = 512,
        // 028 KVM provider: WINDOWS and WINDOWS_GENEREIC respell WindowsServer and WindowsClient; Windows 2008 64-bit on a free bit
        WINDOWS = WindowsServer,
        WINDOWS_GENEREIC = WindowsClient,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WINDOWS2008_64 = 1024,
        // 053 UniversalConnectorServer: every OS type (the names of all OSes), a combination no member has
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = WindowsServer | Linux | Hpux | WindowsClient | WindowsIpf | LinuxIpf | ESXi | VMware | WINDOWS2008_64,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values (the Windows and Linux versions that the VMware customization tells apart take free bits)
        LinuxOrUnix = Linux,
        NotDefine = NotSpecified,
        Other = Unknown,
        Red = RedHatEL,
        RedHatEL = RHEL,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SUSE = 524288,
        Suse = SUSE,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        W2003 = 2048,
        W2008 = 16384,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Win7 = 262144,
        Windows = WINDOWS,
        WindowsNT = WindowsServer,
        // 053 server set: names of another version that the connector's operations read
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LINUX = Linux,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnKnown = Unknown,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Esx = ESXi,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RHEL = 4096, // free bit 12
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unix = 8192, // free bit 13
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsHyperV = 0x8000,  // free bit 15
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsParallels = 0x10000,  // free bit 16
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsXen = 0x20000,  // free bit 17
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vmware = VMware,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = NotDefine,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsServer2008 = W2008,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Windows32 = 0x800000, // free bit 23
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Windows64 = 0x1000000, // free bit 24
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Windows95 = 0x2000000, // free bit 25
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Windows98Me = 0x4000000, // free bit 26
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsNtAsWs = 0x100000, // free bit 20
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsServer2003x64 = 0x200000, // free bit 21
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux64 = 0x400000, // free bit 22
        // 022 parts: other versions' spellings of members above
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AIX = 0x08000000, // free bit 27
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FreeBSD = 0x10000000, // free bit 28
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperV2008 = 0x20000000, // free bit 29
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperV2008Base = 0x40000000, // free bit 30
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LinuxX64 = 0x60000000, // unused combination (bits 29 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OracleSolaris10 = 0x50000000, // unused combination (bits 28 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OracleSolaris11 = 0x48000000, // unused combination (bits 27 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OracleSolaris11_3 = 0x44000000, // unused combination (bits 26 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Others = 0x42000000, // unused combination (bits 25 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RedHatLinux = 0x41000000, // unused combination (bits 24 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RedHatLinux6Dot4 = 0x40800000, // unused combination (bits 23 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMwareESX = 0x40400000, // unused combination (bits 22 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmWareESXi4_0 = 0x40200000, // unused combination (bits 21 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmWareESXi5 = 0x40100000, // unused combination (bits 20 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Windows2008 = 0x40080000, // unused combination (bits 19 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsFamilies = 0x40040000, // unused combination (bits 18 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsHPC2008 = 0x40020000, // unused combination (bits 17 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsHpc = 0x40010000, // unused combination (bits 16 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsLtsc = 0x30000000, // unused combination (bits 28 and 29)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsServer2003 = 0x28000000, // unused combination (bits 27 and 29)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsServer2008Base = 0x24000000, // unused combination (bits 26 and 29)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsX64 = 0x22000000, // unused combination (bits 25 and 29)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsXP = 0x21000000, // unused combination (bits 24 and 29)
    }

    /// <summary>
    /// OptimizedPlacementFlagの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "OptimizedPlacementFlag", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    public enum OptimizedPlacementFlag
    {
        /// <summary>
        /// 空き領域あり
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        /// <summary>
        /// 空き領域なし
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved = 1,

        /// <summary>
        /// オープン
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Opened = 2,

        /// <summary>
        /// キープ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KeepReserved = 4,

        /// <summary>
        /// 自動起動
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AutoStartup = 65536,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Invalid = 131072,
        // 030 placement: other spellings of KeepReserved and Opened; continuous, spare and emergency
        // hosts on the free bits 3, 4 and 5
        ReserveKept = KeepReserved,
        Unsealed = Opened,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Continuous = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Spare = 16,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Emergency = 32,
        // 030 placement: a VM that starts with its host (another spelling of AutoStartup)
        OptimizedPlacementTarget = AutoStartup,
    }

    /// <summary>
    /// OptionLicensesの列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "OptionLicenses", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    public enum OptionLicenses
    {
        /// <summary>
        /// 情報取得できず
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        /// <summary>
        /// 不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,

        /// <summary>
        /// ベース
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Base = 1,

        /// <summary>
        /// Virtual Machine
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachine = 2,

        /// <summary>
        /// Itanium
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ipf = 4,

        /// <summary>
        /// Network
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Network = 8,

        /// <summary>
        /// Storage
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Storage = 16,

        /// <summary>
        /// Performance Monitor
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PerformanceMonitor = 32,

        /// <summary>
        /// Oracle Protect
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Oracle = 64,

        /// <summary>
        /// SBシリーズ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sbc = 128,

        /// <summary>
        /// UCS
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ucs = 256,

        /// <summary>
        /// Not Core
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotCore = 32768,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VM = VirtualMachine,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KvmProvider = 512,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cluster = 1024,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProVMA = 2048,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReceiveResourceEvent = 4096,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMScenarioProvisioning = 8192,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vmware = 16384,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StandaloneEsxProvider = 65536,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BlackOut1 = 131072,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IndicationLicense = 262144,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExtendedCaltetixProfessionalJobScenarioEditor = 524288,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JobManager = 1048576,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EventMonitoring = 2097152,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenManageChanel = 4194304,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AvailableOnlySC3 = 8388608,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Host = 16777216,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MainLicense = 33554432,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PIM = 67108864,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EnterpriseEdition = 134217728,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        // Placement event manager (030); no key grants it.
        VirtualQuota = 268435456,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Professional = 536870912,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Kaiten = 1073741824,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        // Resource event listener (042); no key grants it (the last free bit).
        BasicSystem = unchecked((int)0x80000000),
        // 050 storage providers: other names of Base and Storage; Clarix is new (below).
        BasicLicense = Base,
        StorageControlLicense = Storage,
        StorageAreaNetwork = Storage,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        // No single bit is left: Clarix is the pair of the two last bits, which no key grants.
        Clarix = Kaiten | BasicSystem,
        // 009/026/029/033/035 providers: new licences. Keys carry bits 0-15 only, so no key grants
        // any of these: each is the two last bits plus one more high bit, a combination no other member has.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Winlinux = unchecked((int)0xC0010000),
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LocalScript = unchecked((int)0xC0020000),
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SP_PFC = unchecked((int)0xC0040000),
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagerlessProvider = unchecked((int)0xC0080000),
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SwitchBLADE = unchecked((int)0xC0100000),
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LoadBalancer = unchecked((int)0xC0200000),
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerControlModule = unchecked((int)0xC0400000),
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SigmaSystemCenter = unchecked((int)0xC0800000),
        // 027 JobScheduler: a licence beyond the core edition; like the ones above, no key grants it.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotCoreEdition = unchecked((int)0xC8000000),
        // 057 VMware events: another name of VirtualMachine.
        VirtualMachineManagement = VirtualMachine,
        // 024 Hyper-V cluster provider: a new licence; like the ones above, no key grants it.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PerformanceManagement = unchecked((int)0xC2000000),
        // 061 web console: another name of Unknown.
        UnknownOption = Unknown,
    }

}

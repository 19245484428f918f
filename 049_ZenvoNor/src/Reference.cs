namespace ZenvoNor {
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;
    using System;

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="DomainType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum DomainType : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        WorkGroup = 1,
        
        [EnumMember()]
        Domain = 2,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [FlagsAttribute()]
    [DataContractAttribute(Name="EditionLicense", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EditionLicense : int {
        
        [EnumMember()]
        None = 0,
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        VpccStarter = 1,
        
        [EnumMember()]
        VpccStandard = 2,
        
        [EnumMember()]
        Basic = 4,
        
        [EnumMember()]
        Standard = 8,
        
        [EnumMember()]
        Enterprise = 16,
        
        [EnumMember()]
        Core = 32,
        
        [EnumMember()]
        Essential = 64,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ElementType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ElementType : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        AccessControl = 1,
        
        [EnumMember()]
        AccessLink = 2,
        
        [EnumMember()]
        Acl = 3,
        
        [EnumMember()]
        DevicePort = 4,
        
        [EnumMember()]
        DeviceRouting = 5,
        
        [EnumMember()]
        DeviceVlan = 6,
        
        [EnumMember()]
        DiskArray = 7,
        
        [EnumMember()]
        DiskController = 8,
        
        [EnumMember()]
        DiskPartition = 9,
        
        [EnumMember()]
        DiskVolume = 10,
        
        [EnumMember()]
        DomainDefinition = 11,
        
        [EnumMember()]
        Duplicate = 12,
        
        [EnumMember()]
        EventAction = 13,
        
        [EnumMember()]
        EventActionParameter = 14,
        
        [EnumMember()]
        EventHistory = 15,
        
        [EnumMember()]
        ExtendedParameter = 16,
        
        [EnumMember()]
        GeneralParameter = 17,
        
        [EnumMember()]
        InstalledSoftware = 18,
        
        [EnumMember()]
        IpAddressDefinition = 19,
        
        [EnumMember()]
        License = 20,
        
        [EnumMember()]
        LinkAggregation = 21,
        
        [EnumMember()]
        LoadBalancerGroup = 22,
        
        [EnumMember()]
        Machine = 23,
        
        [EnumMember()]
        MachineDetail = 24,
        
        [EnumMember()]
        ManagementLogHistory = 25,
        
        [EnumMember()]
        Manager = 26,
        
        [EnumMember()]
        NameServerDefinition = 27,
        
        [EnumMember()]
        NetworkDevice = 28,
        
        [EnumMember()]
        NicTeaming = 29,
        
        [EnumMember()]
        Parts = 30,
        
        [EnumMember()]
        PartsGroup = 31,
        
        [EnumMember()]
        PhysicalGroup = 32,
        
        [EnumMember()]
        Policy = 33,
        
        [EnumMember()]
        PolicyAction = 34,
        
        [EnumMember()]
        PolicyParameters = 35,
        
        [EnumMember()]
        PolicySetting = 36,
        
        [EnumMember()]
        Scenario = 37,
        
        [EnumMember()]
        ScenarioImage = 38,
        
        [EnumMember()]
        ServerDefinition = 39,
        
        [EnumMember()]
        ServerGroup = 40,
        
        [EnumMember()]
        Tag = 41,
        
        [EnumMember()]
        UserAccount = 42,
        
        [EnumMember()]
        VirtualNetworkDefinition = 43,
        
        [EnumMember()]
        VlanGroup = 44,
        
        [EnumMember()]
        VolumeGroup = 45,
        
        [EnumMember()]
        PlacementRestriction = 46,
        
        [EnumMember()]
        BatchCollector = 47,
        
        [EnumMember()]
        MachineAccount = 48,
        
        [EnumMember()]
        Protocol = 49,
        
        [EnumMember()]
        DeployHistory = 50,
        
        [EnumMember()]
        SmartGroupCondition = 51,
        
        [EnumMember()]
        TagCloud = 52,
        
        [EnumMember()]
        Sensor = 53,
        
        [EnumMember()]
        SensorGroup = 54,
        
        [EnumMember()]
        MachineSettings = 55,
        
        [EnumMember()]
        MachineProfile = 56,
        
        [EnumMember()]
        ComputerSystemProfile = 57,
        
        [EnumMember()]
        ResourceAllocationBase = 58,
        
        [EnumMember()]
        NetworkProfile = 59,
        
        [EnumMember()]
        StorageProfile = 60,
        
        [EnumMember()]
        HardwarePartsStatus = 61,
        
        [EnumMember()]
        HardwarePartsStatusHistory = 62,
        
        [EnumMember()]
        DatastoreSetting = 63,
        
        [EnumMember()]
        Network = 64,
        
        [EnumMember()]
        VlanDefinition = 65,
        
        [EnumMember()]
        PrivateVlan = 66,
        
        [EnumMember()]
        NetworkSetting = 67,
        
        [EnumMember()]
        ResourcePoolCompound = 68,
        
        [EnumMember()]
        ResourcePool = 69,
        
        [EnumMember()]
        ResourcePoolSetting = 70,
        
        [EnumMember()]
        OperationTarget = 71,
        
        [EnumMember()]
        CustomProfile = 72,
        
        [EnumMember()]
        OsCustomDefinition = 73,
        
        [EnumMember()]
        NetworkCustomDefinition = 74,
        
        [EnumMember()]
        FirstLogonCommand = 75,
        
        [EnumMember()]
        MonitoringProfile = 76,
        
        [EnumMember()]
        MonitoringSetting = 77,
        
        [EnumMember()]
        Role = 78,
        
        [EnumMember()]
        Privilege = 79,
        
        [EnumMember()]
        NotSupportedFeature = 80,
        
        [EnumMember()]
        AliveMonitoringDefinition = 81,
        
        [EnumMember()]
        MachineProfileSetting = 82,
        
        [EnumMember()]
        OsCustomSetting = 83,
        
        [EnumMember()]
        OrganizedDefinition = 84,
        
        [EnumMember()]
        IpAddressPool = 85,
        
        [EnumMember()]
        IpAddressRange = 86,
        
        [EnumMember()]
        ScenarioAccessHistory = 87,
        
        [EnumMember()]
        ServiceProfile = 88,
        
        [EnumMember()]
        MachineAccessHistory = 89,
        
        [EnumMember()]
        DiskPartitionDetail = 90,
        
        [EnumMember()]
        LunSetting = 91,
        
        [EnumMember()]
        TrafficShapingPolicy = 92,
        
        [EnumMember()]
        ScenarioAssignment = 93,
        
        [EnumMember()]
        MonitoringThreshold = 94,
        
        [EnumMember()]
        StoragePool = 95,
        
        [EnumMember()]
        DiskVolumeDetail = 96,
        
        [EnumMember()]
        DiskArrayDetail = 97,
        
        [EnumMember()]
        DatastoreFile = 98,
        
        [EnumMember()]
        RestrictionGroup = 99,
        
        [EnumMember()]
        MachineConfiguration = 100,
        
        [EnumMember()]
        FirewallSetting = 101,
        
        [EnumMember()]
        FirewallProfile = 102,
        
        [EnumMember()]
        PacketFilteringProfile = 103,
        
        [EnumMember()]
        PacketFilteringRule = 104,
        
        [EnumMember()]
        AddressTranslationRule = 105,
        
        [EnumMember()]
        StorageTopology = 106,
        
        [EnumMember()]
        UserPrivileges = 107,
        
        [EnumMember()]
        ServerDependency = 108,
        
        [EnumMember()]
        VirtualTenantNetworkSetting = 109,
        
        [EnumMember()]
        VirtualBridgeDefinition = 110,
        
        [EnumMember()]
        VirtualTenantNetwork = 111,
        
        [EnumMember()]
        CustomProperty = 112,
        
        [EnumMember()]
        DependencySetting = 113,
        
        [EnumMember()]
        CustomSettingProfile = 114,
        
        [EnumMember()]
        DiskArrayPath = 115,
        
        [EnumMember()]
        LogicalDeviceInfo = 116,
        
        [EnumMember()]
        StoragePoolTagSummary = 117,
        
        [EnumMember()]
        DeployFilePermission = 118,
        
        [EnumMember()]
        RouterDefinition = 119,
        
        [EnumMember()]
        RoutingDefinition = 120,
        
        [EnumMember()]
        VirtualNetworkScope = 121,
        
        [EnumMember()]
        OverlayVlanSetting = 122,
        
        [EnumMember()]
        OsServiceSetting = 123,
        
        [EnumMember()]
        OsServiceProfile = 124,
        
        [EnumMember()]
        AccountProfile = 125,
        
        [EnumMember()]
        CustomObject = 126,
        
        [EnumMember()]
        CustomObjectNode = 127,
        
        [EnumMember()]
        CustomObjectParam = 128,
        
        [EnumMember()]
        NetworkTopology = 129,
        
        [EnumMember()]
        ServerDependencyInfo = 130,
        
        [EnumMember()]
        BackupRestoreOptionDetail = 131,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="Encryption", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum Encryption : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        None = 1,
        
        [EnumMember()]
        AES = 2,
        
        [EnumMember()]
        CBC = 3,
        
        [EnumMember()]
        DES = 4,
        
        [EnumMember()]
        RC4 = 5,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="EndPointType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EndPointType : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        Windows = 1,
        
        [EnumMember()]
        Linux = 2,
        
        [EnumMember()]
        ESX = 3,
        
        [EnumMember()]
        HPUX = 4,
        
        [EnumMember()]
        Xen = 5,
        
        [EnumMember()]
        BMC = 6,
        
        [EnumMember()]
        AMT = 7,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="EthernetType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EthernetType : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        Auto = 1,
        
        [EnumMember()]
        Ethernet = 2,
        
        [EnumMember()]
        FastEthernet = 3,
        
        [EnumMember()]
        GigabitEthernet = 4,
        
        [EnumMember()]
        TenGigabitEthernet = 5,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="EventActionStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EventActionStatus : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        BeforeStart = 1,
        
        [EnumMember()]
        InProcess = 2,
        
        [EnumMember()]
        Success = 3,
        
        [EnumMember()]
        Failure = 4,
        
        [EnumMember()]
        Cancel = 5,
        
        [EnumMember()]
        AbnormalTermination = 6,
        
        [EnumMember()]
        Warning = 7,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="EventCategory", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EventCategory : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        DiskRecoveryFail = 1,
        
        [EnumMember()]
        DiskReplaceFail = 2,
        
        [EnumMember()]
        DiskFail = 3,
        
        [EnumMember()]
        CpuLoadFail = 4,
        
        [EnumMember()]
        MemoryDegenerationFail = 5,
        
        [EnumMember()]
        MemoryFail = 6,
        
        [EnumMember()]
        CpuDegeneracyFail = 7,
        
        [EnumMember()]
        CpuFail = 8,
        
        [EnumMember()]
        TargetDown = 9,
        
        [EnumMember()]
        ServiceFail = 10,
        
        [EnumMember()]
        TargetUp = 11,
        
        [EnumMember()]
        RecoveryFromDiskFail = 12,
        
        [EnumMember()]
        RecoveryFromCpuLoadFail = 13,
        
        [EnumMember()]
        RecoveryFromMemoryFail = 14,
        
        [EnumMember()]
        ClusterNodeDown = 15,
        
        [EnumMember()]
        ClusterLanFail = 16,
        
        [EnumMember()]
        CustomizedMachineNotification = 17,
        
        [EnumMember()]
        CustomizedGroupNotification = 18,
        
        [EnumMember()]
        VmServerNotification = 19,
        
        [EnumMember()]
        ShortageMemory = 20,
        
        [EnumMember()]
        RecoveryShortageMemory = 21,
        
        [EnumMember()]
        VmOptimizedPlacementNotification = 22,
        
        [EnumMember()]
        CpuTempFail = 23,
        
        [EnumMember()]
        RecoveryCpuTempFail = 24,
        
        [EnumMember()]
        PredictiveAlertChassisTempFail = 25,
        
        [EnumMember()]
        PredictiveAlertPowerUnitFail = 26,
        
        [EnumMember()]
        PredictiveAlertVoltageFail = 27,
        
        [EnumMember()]
        PredictiveAlertFanCoolingDeviceFail = 28,
        
        [EnumMember()]
        PredictiveAlertRecoveryChassisTempFail = 29,
        
        [EnumMember()]
        PredictiveAlertRecoveryPowerUnitFail = 30,
        
        [EnumMember()]
        PredictiveAlertRecoveryVoltageFail = 31,
        
        [EnumMember()]
        PredictiveAlertRecoveryFanCoolingDeviceFail = 32,
        
        [EnumMember()]
        ClusterNodeUp = 33,
        
        [EnumMember()]
        ClusterLanRecovery = 34,
        
        [EnumMember()]
        NonRecoverableFanCoolingDevice = 35,
        
        [EnumMember()]
        NonRecoverableChassisTemp = 36,
        
        [EnumMember()]
        NonRecoverableVoltage = 37,
        
        [EnumMember()]
        BmcTargetDown = 38,
        
        [EnumMember()]
        BmcTargetUp = 39,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="EventFilterType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EventFilterType : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        ProviderType = 603,
        
        [EnumMember()]
        JobStatus = 602,
        
        [EnumMember()]
        Confirmed = 604,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="EventHistoryLevel", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EventHistoryLevel : int {
        
        [EnumMember()]
        Fatal = -3,
        
        [EnumMember()]
        Error = -2,
        
        [EnumMember()]
        Warning = -1,
        
        [EnumMember()]
        Normal = 0,
        
        [EnumMember()]
        Detail = 1,
        
        [EnumMember()]
        Trace = 2,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="EventHistoryNumberType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EventHistoryNumberType : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        ResourceEvent = 1,
        
        [EnumMember()]
        UniversalConnectorEvent = 2,
        
        [EnumMember()]
        SystemServiceEvent = 3,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="EventHistoryProviderIdType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum EventHistoryProviderIdType : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        VMwareProvider = 1,
        
        [EnumMember()]
        StandaloneEsxProvider = 2,
        
        [EnumMember()]
        HyperVProvider = 4,
        
        [EnumMember()]
        OptimizedPlacement = 8,
        
        [EnumMember()]
        SystemMonitorEvent = 16,
        
        [EnumMember()]
        SystemMonitorPerf = 32,
        
        [EnumMember()]
        OobManagement = 64,
        
        [EnumMember()]
        VendorSpecificSNMPTrap = 128,
        
        [EnumMember()]
        AliveMonitor = 256,
        
        [EnumMember()]
        Indication = 512,
        
        [EnumMember()]
        BmcAliveMonitor = 1024,
        
        [EnumMember()]
        Others = 1073741824,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="EventHistorySituation", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum EventHistorySituation : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        Finished = 1,
        
        [EnumMember()]
        Started = 2,
        
        [EnumMember()]
        Completed = 4,
        
        [EnumMember()]
        Warning = 8,
        
        [EnumMember()]
        Failed = 16,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="EventPolicyStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EventPolicyStatus : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        Off = 1,
        
        [EnumMember()]
        Partial = 2,
        
        [EnumMember()]
        On = 3,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ExecuteStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ExecuteStatus : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        Wait = 1,
        
        [EnumMember()]
        InProcess = 2,
        
        [EnumMember()]
        Abort = 3,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="FileExtensionType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum FileExtensionType : int {
        
        [EnumMember()]
        Other = 0,
        
        [EnumMember()]
        Ovf = 1,
        
        [EnumMember()]
        Ova = 2,
        
        [EnumMember()]
        Vhd = 3,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="FileSystemType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum FileSystemType : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        Raw = 1,
        
        [EnumMember()]
        Ntfs = 2,
        
        [EnumMember()]
        Fat = 3,
        
        [EnumMember()]
        Ufs = 4,
        
        [EnumMember()]
        Ext2 = 5,
        
        [EnumMember()]
        Vxfs = 6,
        
        [EnumMember()]
        Cfs = 7,
        
        [EnumMember()]
        Vmdk = 8,
        
        [EnumMember()]
        Vhd = 9,
        
        [EnumMember()]
        Datastore = 10,
        
        [EnumMember()]
        Nfs = 11,
        
        [EnumMember()]
        Iso = 12,
        
        [EnumMember()]
        Cifs = 13,
        
        [EnumMember()]
        Vvol = 14,
        
        [EnumMember()]
        Vsan = 15,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="FormatType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum FormatType : int {
        
        [EnumMember()]
        None = 0,
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        Vhd = 1,
        
        [EnumMember()]
        Vmdk = 2,
        
        [EnumMember()]
        Lbr = 3,
        
        [EnumMember()]
        Raw = 4,
        
        [EnumMember()]
        Lvm = 5,
        
        [EnumMember()]
        Qcow = 6,
        
        [EnumMember()]
        Qcow2 = 7,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ForwardType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ForwardType : int {
        
        [EnumMember()]
        None = 0,
        
        [EnumMember()]
        Mat = 1,
        
        [EnumMember()]
        Nat = 2,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="FunctionType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum FunctionType : int {
        
        [EnumMember()]
        None = 0,
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        Vlan = 1,
        
        [EnumMember()]
        Acl = 2,
        
        [EnumMember()]
        LoadBalance = 4,
        
        [EnumMember()]
        LinuxVirtualServer = 8,
        
        [EnumMember()]
        InterSecVmlb = 16,
        
        [EnumMember()]
        Iptables = 32,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="HardwareLicense", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum HardwareLicense : int {
        
        [EnumMember()]
        None = 0,
        
        [EnumMember()]
        VmsSocket = 1,
        
        [EnumMember()]
        DiffClone = 2,
        
        [EnumMember()]
        SoftwareLoadBalancer = 4,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="HardwarePartsState", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum HardwarePartsState : int {
        
        [EnumMember()]
        Unknown = 0,
        
        [EnumMember()]
        Ready = 1,
        
        [EnumMember()]
        Degraded_Conditional = 2,
        
        [EnumMember()]
        Degraded = 3,
        
        [EnumMember()]
        Faulted = 4,
        
        [EnumMember()]
        Investigate = 5,
        
        [EnumMember()]
        Invalid = 6,
    }
}

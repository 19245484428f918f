namespace ZenvoNor {
    using System;
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DomainType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum DomainType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkGroup = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Domain = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EditionLicense", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.FlagsAttribute()]
    public enum EditionLicense : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VpccStarter = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VpccStandard = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Basic = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Standard = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enterprise = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Core = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Essential = 64,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ElementType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ElementType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccessControl = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccessLink = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Acl = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DevicePort = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceRouting = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceVlan = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskArray = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskController = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskPartition = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskVolume = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DomainDefinition = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Duplicate = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EventAction = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EventActionParameter = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EventHistory = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExtendedParameter = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GeneralParameter = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InstalledSoftware = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IpAddressDefinition = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        License = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LinkAggregation = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LoadBalancerGroup = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Machine = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineDetail = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagementLogHistory = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Manager = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NameServerDefinition = 27,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkDevice = 28,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NicTeaming = 29,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Parts = 30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PartsGroup = 31,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalGroup = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Policy = 33,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PolicyAction = 34,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PolicyParameters = 35,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PolicySetting = 36,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Scenario = 37,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScenarioImage = 38,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerDefinition = 39,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerGroup = 40,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tag = 41,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserAccount = 42,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualNetworkDefinition = 43,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VlanGroup = 44,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VolumeGroup = 45,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PlacementRestriction = 46,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BatchCollector = 47,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineAccount = 48,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Protocol = 49,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeployHistory = 50,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SmartGroupCondition = 51,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TagCloud = 52,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sensor = 53,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SensorGroup = 54,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineSettings = 55,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineProfile = 56,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ComputerSystemProfile = 57,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceAllocationBase = 58,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkProfile = 59,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StorageProfile = 60,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HardwarePartsStatus = 61,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HardwarePartsStatusHistory = 62,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DatastoreSetting = 63,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Network = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VlanDefinition = 65,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrivateVlan = 66,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkSetting = 67,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourcePoolCompound = 68,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourcePool = 69,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourcePoolSetting = 70,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationTarget = 71,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomProfile = 72,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OsCustomDefinition = 73,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkCustomDefinition = 74,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FirstLogonCommand = 75,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MonitoringProfile = 76,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MonitoringSetting = 77,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Role = 78,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Privilege = 79,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotSupportedFeature = 80,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AliveMonitoringDefinition = 81,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineProfileSetting = 82,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OsCustomSetting = 83,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OrganizedDefinition = 84,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IpAddressPool = 85,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IpAddressRange = 86,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScenarioAccessHistory = 87,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceProfile = 88,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineAccessHistory = 89,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskPartitionDetail = 90,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LunSetting = 91,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TrafficShapingPolicy = 92,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScenarioAssignment = 93,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MonitoringThreshold = 94,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StoragePool = 95,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskVolumeDetail = 96,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskArrayDetail = 97,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DatastoreFile = 98,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestrictionGroup = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineConfiguration = 100,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FirewallSetting = 101,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FirewallProfile = 102,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PacketFilteringProfile = 103,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PacketFilteringRule = 104,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AddressTranslationRule = 105,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StorageTopology = 106,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserPrivileges = 107,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerDependency = 108,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualTenantNetworkSetting = 109,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualBridgeDefinition = 110,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualTenantNetwork = 111,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomProperty = 112,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DependencySetting = 113,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomSettingProfile = 114,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskArrayPath = 115,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogicalDeviceInfo = 116,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StoragePoolTagSummary = 117,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeployFilePermission = 118,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RouterDefinition = 119,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RoutingDefinition = 120,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualNetworkScope = 121,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OverlayVlanSetting = 122,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OsServiceSetting = 123,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OsServiceProfile = 124,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccountProfile = 125,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomObject = 126,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomObjectNode = 127,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomObjectParam = 128,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkTopology = 129,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerDependencyInfo = 130,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BackupRestoreOptionDetail = 131,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Encryption", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum Encryption : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AES = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CBC = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DES = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RC4 = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EndPointType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EndPointType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Windows = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ESX = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPUX = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Xen = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BMC = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AMT = 7,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EthernetType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EthernetType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ethernet = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FastEthernet = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GigabitEthernet = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TenGigabitEthernet = 5,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EventActionStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EventActionStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BeforeStart = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InProcess = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failure = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cancel = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AbnormalTermination = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning = 7,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EventCategory", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EventCategory : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskRecoveryFail = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskReplaceFail = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskFail = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuLoadFail = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemoryDegenerationFail = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemoryFail = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuDegeneracyFail = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuFail = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TargetDown = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceFail = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TargetUp = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecoveryFromDiskFail = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecoveryFromCpuLoadFail = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecoveryFromMemoryFail = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClusterNodeDown = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClusterLanFail = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomizedMachineNotification = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomizedGroupNotification = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmServerNotification = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ShortageMemory = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecoveryShortageMemory = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmOptimizedPlacementNotification = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuTempFail = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RecoveryCpuTempFail = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PredictiveAlertChassisTempFail = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PredictiveAlertPowerUnitFail = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PredictiveAlertVoltageFail = 27,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PredictiveAlertFanCoolingDeviceFail = 28,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PredictiveAlertRecoveryChassisTempFail = 29,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PredictiveAlertRecoveryPowerUnitFail = 30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PredictiveAlertRecoveryVoltageFail = 31,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PredictiveAlertRecoveryFanCoolingDeviceFail = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClusterNodeUp = 33,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClusterLanRecovery = 34,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonRecoverableFanCoolingDevice = 35,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonRecoverableChassisTemp = 36,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonRecoverableVoltage = 37,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BmcTargetDown = 38,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BmcTargetUp = 39,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EventFilterType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EventFilterType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProviderType = 603,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JobStatus = 602,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Confirmed = 604,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EventHistoryLevel", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EventHistoryLevel : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fatal = -3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = -2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning = -1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Normal = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Detail = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Trace = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EventHistoryNumberType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EventHistoryNumberType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceEvent = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UniversalConnectorEvent = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemServiceEvent = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EventHistoryProviderIdType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.FlagsAttribute()]
    public enum EventHistoryProviderIdType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMwareProvider = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StandaloneEsxProvider = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVProvider = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OptimizedPlacement = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemMonitorEvent = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemMonitorPerf = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OobManagement = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VendorSpecificSNMPTrap = 128,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AliveMonitor = 256,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Indication = 512,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BmcAliveMonitor = 1024,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Others = 1073741824,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EventHistorySituation", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.FlagsAttribute()]
    public enum EventHistorySituation : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Finished = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Started = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 16,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EventPolicyStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum EventPolicyStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Off = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Partial = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        On = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExecuteStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ExecuteStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Wait = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InProcess = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Abort = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FileExtensionType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum FileExtensionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ovf = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ova = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vhd = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FileSystemType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum FileSystemType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Raw = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ntfs = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fat = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ufs = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ext2 = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vxfs = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cfs = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vmdk = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vhd = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Datastore = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Nfs = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Iso = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cifs = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vvol = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vsan = 15,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FormatType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum FormatType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vhd = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vmdk = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lbr = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Raw = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lvm = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Qcow = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Qcow2 = 7,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ForwardType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ForwardType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mat = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Nat = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FunctionType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.FlagsAttribute()]
    public enum FunctionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vlan = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Acl = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LoadBalance = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LinuxVirtualServer = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InterSecVmlb = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Iptables = 32,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HardwareLicense", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.FlagsAttribute()]
    public enum HardwareLicense : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmsSocket = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiffClone = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareLoadBalancer = 4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HardwarePartsState", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum HardwarePartsState : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ready = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Degraded_Conditional = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Degraded = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Faulted = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Investigate = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Invalid = 6,
    }
}

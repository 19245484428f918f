namespace ZenvoNor
{
    /// <summary>
    /// Hardware parts status type
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HardwarePartsStatusName", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum HardwarePartsStatusName : int
    {
        
        /// <summary>
        /// Other
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 0,
        
        /// <summary>
        /// Temperature
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Temperature = 1,
        
        /// <summary>
        /// Voltage
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Voltage = 2,
        
        /// <summary>
        /// Current
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Current = 3,
        
        /// <summary>
        /// FAN
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fan = 4,
        
        /// <summary>
        /// PhysicalSecurity
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalSecurity_ChassisIntrusion = 5,
        
        /// <summary>
        /// Platform Security Violation Attempt
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PlatformSecurityViolationAttempt = 6,
        
        /// <summary>
        /// Processor
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Processor = 7,
        
        /// <summary>
        /// PowerSupply
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerSupply = 8,
        
        /// <summary>
        /// Power Unit
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerUnit = 9,
        
        /// <summary>
        /// Cooling Device
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CoolingDevice = 10,
        
        /// <summary>
        /// Other Units-based Sensor
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OtherUnitsBasedSensor = 11,
        
        /// <summary>
        /// Memory
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Memory = 12,
        
        /// <summary>
        /// Drive Slot/Bay
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DriveSlot_Bay = 13,
        
        /// <summary>
        /// POST Memory Resize
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        POSTMemoryResize = 14,
        
        /// <summary>
        /// POST Error
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        POSTError = 15,
        
        /// <summary>
        /// Event Logging Disabled
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EventLogging = 16,
        
        /// <summary>
        /// Watchdog 1
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Watchdog1 = 17,
        
        /// <summary>
        /// System Event
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemEvent = 18,
        
        /// <summary>
        /// Critical Interrupt
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CriticalInterrupt = 19,
        
        /// <summary>
        /// Button/Switch
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ButtonSwitch = 20,
        
        /// <summary>
        /// Module/Board Missing
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModuleBoard_Missing = 21,
        
        /// <summary>
        /// Microcontroller/Co-processor
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Microcontroller_Coprocessor = 22,
        
        /// <summary>
        /// Add-in Card
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AddinCard = 23,
        
        /// <summary>
        /// Chassis
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Chassis = 24,
        
        /// <summary>
        /// Chip Set
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChipSet = 25,
        
        /// <summary>
        /// Other FRU
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OtherFRU = 26,
        
        /// <summary>
        /// Cable/Interconnect
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CableInterconnect = 27,
        
        /// <summary>
        /// Terminator
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Terminator = 28,
        
        /// <summary>
        /// System Boot Initiated
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemBootInitiated = 29,
        
        /// <summary>
        /// Boot Error
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BootError = 30,
        
        /// <summary>
        /// OS Boot
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OSBoot = 31,
        
        /// <summary>
        /// OS Critical Stop
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OSCriticalStop = 32,
        
        /// <summary>
        /// Slot/Connector
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SlotConnector = 33,
        
        /// <summary>
        /// System ACPI Power State
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemACPIPowerState = 34,
        
        /// <summary>
        /// Watchdog Timer
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WatchdogTimer = 35,
        
        /// <summary>
        /// Platform Alert
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PlatformAlert = 36,
        
        /// <summary>
        /// Entity Presence Information
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EntityPresenceInformation = 37,
        
        /// <summary>
        /// Monitor ASIC/IC
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monitor_ASIC_IC = 38,
        
        /// <summary>
        /// LAN
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LAN = 39,
        
        /// <summary>
        /// Management Subsystem Health
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagementSubsystemHealth = 40,
        
        /// <summary>
        /// Battery
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Battery = 41,
        
        /// <summary>
        /// Session
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Session = 42,
        
        /// <summary>
        /// Version Change
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VersionChange = 43,
        
        /// <summary>
        /// FRU State
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FRUState = 44,
        
        /// <summary>
        /// OEM Sensor
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OEMSensor = 45,
        
        /// <summary>
        /// ClusterLan
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClusterLan = 46,
        
        /// <summary>
        /// ClusterNode
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClusterNode = 47,
        
        /// <summary>
        /// ConnectionState
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConnectionState = 48,
        
        /// <summary>
        /// CPU
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cpu = 49,
        
        /// <summary>
        /// CpuUsage
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuUsage = 50,
        
        /// <summary>
        /// CpuDegeneracy
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuDegeneracy = 51,
        
        /// <summary>
        /// CpuLoad
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuLoad = 52,
        
        /// <summary>
        /// DeadOrAlive
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeadOrAlive = 53,
        
        /// <summary>
        /// Disk
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disk = 54,
        
        /// <summary>
        /// DiskRecovery
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskRecovery = 55,
        
        /// <summary>
        /// DiskReplace
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskReplace = 56,
        
        /// <summary>
        /// HeartbeatState
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HeartbeatState = 57,
        
        /// <summary>
        /// MemoryUsage
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemoryUsage = 58,
        
        /// <summary>
        /// MemoryDegeneration
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemoryDegeneration = 59,
        
        /// <summary>
        /// NetworkConnectivity
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkConnectivity = 60,
        
        /// <summary>
        /// NetworkInterface
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkInterface = 61,
        
        /// <summary>
        /// Node
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Node = 62,
        
        /// <summary>
        /// PowerState
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerState = 63,
        
        /// <summary>
        /// Resources-VM
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Resources_VM = 64,
        
        /// <summary>
        /// StorageConnectivity
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StoragePathConnectivity = 65,
        
        /// <summary>
        /// PingState
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PingState = 66,
        
        /// <summary>
        /// PortConnectivity
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PortConnectivity = 67,
        
        /// <summary>
        /// AliveMonitoringState
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AliveMonitoringState = 68,
        
        /// <summary>
        /// OSStatus
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OSStatus = 69,
        
        /// <summary>
        /// DiskAccess
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskAccess = 70,
        
        /// <summary>
        /// URU-PhysicalDevice
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        URU_PhysicalDevice = 71,
        
        /// <summary>
        /// URU-LogicalDrive
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        URU_LogicalDrive = 72,
        
        /// <summary>
        /// URU-RaidController
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        URU_RaidController = 73,
        
        /// <summary>
        /// URU-Battery
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        URU_Battery = 74,
        
        /// <summary>
        /// URU-Enclosure
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        URU_Enclosure = 75,

        /// <summary>
        /// VMServer
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMServer = 76,

        /// <summary>
        /// RmcpPingState
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RmcpPingState = 77,

        /// <summary>
        /// IpmiState
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IpmiState,

        /// <summary>
        /// BmcAliveMonitoringState
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BmcAliveMonitoringState = 79,
    }

    /// <summary>
    /// Hardware Status.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "HardwareStatus", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum HardwareStatus : int
    {

        /// <summary>
        /// Unknown
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,

        /// <summary>
        /// Ready
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ready = 1,

        /// <summary>
        /// Faulted
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Faulted = 2,

        /// <summary>
        /// Degraded
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Degraded = 3,
    }
    
    /// <summary>
    /// ホスト種別を表す列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HostnameType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum HostnameType
    {
        
        /// <summary>
        /// 不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown,
        
        /// <summary>
        /// IPv4アドレス
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IPv4,
        
        /// <summary>
        /// IPv6アドレス
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IPv6,
        
        /// <summary>
        /// 完全修飾ドメイン名
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FQDN,
        
        /// <summary>
        /// ホスト名
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HostName,
    }
    
    /// <summary>
    /// IntegratedTopologyPath 要素に格納される文字列の種類のタイプを表す列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="IntegratedTopologyLinkType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum IntegratedTopologyLinkType
    {
        
        /// <summary>
        /// None． IntegratedTopologyPath 要素に文字列は格納されていないことを示す
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// IntegratedTopologyNode のタグの Name。OperationTop にはルートノードの Name の値が格納されるため、OperationTop も含む。
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Node = 1,
        
        /// <summary>
        /// IntegratedTopologyNode のタグの Order の値
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Order = 2,
    }
    
    /// <summary>
    /// IntegratedTopology ノードの種別を表す列挙型。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="IntegratedTopologyNodeType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum IntegratedTopologyNodeType
    {
        
        /// <summary>
        /// No association.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// Operation top.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationTop = 1,
        
        /// <summary>
        /// Tenant.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tenant = 2,
        
        /// <summary>
        /// Category.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Category = 3,
        
        /// <summary>
        /// Operation group.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationGroup = 4,
        
        /// <summary>
        /// Model.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Model = 5,
        
        /// <summary>
        /// Physical machine.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalMachine = 6,
        
        /// <summary>
        /// Virtual machine.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachine = 7,
        
        /// <summary>
        /// Virtual machine server.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachineServer = 8,
        
        /// <summary>
        /// Logical machine.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogicalMachine = 9,
        
        /// <summary>
        /// Disk array.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskArray = 10,
        
        /// <summary>
        /// Storage pool.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StoragePool = 11,
        
        /// <summary>
        /// Disk volume.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskVolume = 12,
        
        /// <summary>
        /// Device port.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DevicePort = 13,
        
        /// <summary>
        /// Physical switch.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalSwitch = 14,
        
        /// <summary>
        /// Physical load balancer.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalLoadBalancer = 15,
        
        /// <summary>
        /// Software load balancer.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareLoadBalancer = 16,
        
        /// <summary>
        /// Router.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Router = 17,
        
        /// <summary>
        /// Virtual switch.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualSwitch = 18,
        
        /// <summary>
        /// Logical network.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogicalNetwork = 19,
        
        /// <summary>
        /// Custom object.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomObject = 20,
        
        /// <summary>
        /// Custom Switch.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomSwitch = 21,
        
        /// <summary>
        /// Custom DiskArray.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomDiskArray = 22,
        
        /// <summary>
        /// Custom Other.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CustomOther = 23,

        /// <summary>
        /// Fibre channel's switch.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FCSwitch = 24,

        /// <summary>
        /// UPS.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UPS = 25,

        /// <summary>
        /// EMCard.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EMCard = 26,

        /// <summary>
        /// Rack.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rack = 27,

        /// <summary>
        /// NIC.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NIC = 28,

        /// <summary>
        /// HBA.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HBA = 29,
        
        /// <summary>
        /// Firewall.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Firewall = 30,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved5 = 31,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved6 = 32,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved7 = 33,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved8 = 34,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved9 = 35,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved10 = 36,
    }
    
    /// <summary>
    /// IP アドレスの範囲のフラグ値を表す列挙型。
    /// </summary>
    [System.FlagsAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="IpAddressRangeType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum IpAddressRangeType
    {
        
        /// <summary>
        /// なし。
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// 有効化。
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enable = 1,
        
        /// <summary>
        /// 監視中。
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monitoring = 4,
    }
    
    /// <summary>
    /// IPバージョンを規定
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="IpVersionType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum IpVersionType
    {
        
        /// <summary>
        /// IP-v4
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IPv4 = 0,
        
        /// <summary>
        /// IP-v6
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IPv6 = 1,
    }
    
    /// <summary>
    /// ライセンスモードを表す列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="LicenseMode", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum LicenseMode : int
    {
        
        /// <summary>
        /// サーバ別を表す
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PerServer,
        
        /// <summary>
        /// ライセンス数を表す
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PerSeat,
    }
    
    /// <summary>
    /// ロードバランス設定。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="LoadBalanceType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum LoadBalanceType : int
    {
        
        /// <summary>
        /// 不明。
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// ラウンドロビン
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RoundRobin,
        
        /// <summary>
        /// 最小接続数
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LeastConnection,
        
        /// <summary>
        /// 重み付け
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weight,

        /// <summary>
        /// リソースポンスタイム
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResponseTime,
    }
    
    /// <summary>
    /// Lun Status.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "LunStatus", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum LunStatus : int
    {

        /// <summary>
        /// Unknown
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        /// <summary>
        /// Clean
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Clean,

        /// <summary>
        /// InUse
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InUse,

        /// <summary>
        /// Dirty
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dirty,
    }
    
    /// <summary>
    /// 履歴の取得の種類を表す列挙型
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineHistorySummaryType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum MachineHistorySummaryType
    {
        
        /// <summary>
        /// エラーの時のみ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// マシンの履歴のみ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Machine = 1,
        
        /// <summary>
        /// 全ての履歴
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllHistory = 2,
        
        /// <summary>
        /// マシンのプロフィールと、それに付随する履歴のみ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineProfile = 3,
    }
    
    /// <summary>
    /// マシンの状態の変更方法を定義する
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineStatusMode", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum MachineStatusMode
    {
        
        /// <summary>
        /// 現在の値を新しい値で修正する
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Modify,
        
        /// <summary>
        /// 新しい値で置き換える
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Replace,
    }

    /// <summary>
    /// Machine sub type.
    /// </summary>
    [System.FlagsAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineSubType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum MachineSubType : int
    {
        
        /// <summary>
        /// None.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// Unknown.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// ESM.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ESM = 1,
        
        /// <summary>
        /// Logical machine.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogicalMachine = 2,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved2 = 4,
        
        /// <summary>
        /// Fault tolerant machine.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FaultTolerantMachine = 4,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved3 = 8,
        
        /// <summary>
        /// TALTANOR Application.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TaltanorApp = 8,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved4 = 16,
        
        /// <summary>
        /// VCenter Application.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VCenterApp = 16,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved5 = 32,
        
        /// <summary>
        /// Rescue Application.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RescueApp = 32,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved6 = 64,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved7 = 128,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved8 = 256,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved9 = 512,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved10 = 1024,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved11 = 2048,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved12 = 4096,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved13 = 8192,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved14 = 16384,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved15 = 32768,
        
        /// <summary>
        /// Master server.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Master = 65536,

        /// <summary>
        /// Mster replica server.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MasterReplica = 131072,

        /// <summary>
        /// Edge cache replica server.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EdgeCacheReplica = 262144,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved19 = 524288,

        /// <summary>
        /// Full clone machine.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FullClone = 1048576,

        /// <summary>
        /// Hardware profile clone machine.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HWProfileClone = 2097152,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiffClone = 4194304,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskClone = 8388608,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved24 = 16777216,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved25 = 33554432,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved26 = 67108864,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved27 = 134217728,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved28 = 268435456,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved29 = 536870912,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved30 = 1073741824,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved31 = -2147483648,
    }
    
    /// <summary>
    /// 取得するマシン情報範囲を表す列挙型
    /// </summary>
    [System.FlagsAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineSummaryScope", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum MachineSummaryScope
    {
        
        /// <summary>
        /// 指定なし (Unknown)
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// 基本情報
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineBasic = 1,
        
        /// <summary>
        /// 内蔵リソース情報
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineResource = 2,
        
        /// <summary>
        /// ストレージ情報
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Storage = 4,
        
        /// <summary>
        /// IPアドレス情報
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IPAddress = 8,
        
        /// <summary>
        /// QuickStats 項目含む
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        QuickStatsStandard = 16,
        
        /// <summary>
        /// Advanced QuickStats項目を含む
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        QuickStatsAdvanced = 32,
        
        /// <summary>
        /// Standard (MachineBasic | MachineResource | QuickStatsStandard)
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Standard = 19,

        /// <summary>
        /// All (MachineBasic | MachineResource | Storage | IPAddress | QuickStatsStandard | QuickStatsAdvanced)
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 63,
    }

    /// <summary>
    /// Machine type.
    /// </summary>
    [System.FlagsAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum MachineType : int
    {
        
        /// <summary>
        /// None.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// Unknown.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// Unitary server.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unitary = 1,
        
        /// <summary>
        /// Blade server.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Blade = 2,
        
        /// <summary>
        /// Partition.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Partition = 4,
        
        /// <summary>
        /// RackMount server.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RackMount = 8,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved4 = 16,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved5 = 32,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved6 = 64,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved7 = 128,

        /// <summary>
        /// SigmaBlade.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SigmaBlade = 256,

        /// <summary>
        /// UCS.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UCS = 512,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved10 = 1024,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved11 = 2048,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved12 = 4096,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved13 = 8192,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved14 = 16384,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved15 = 32768,
        
        /// <summary>
        /// Virtual machine.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachine = 65536,
        
        /// <summary>
        /// Lost Virtual machine.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LostVirtualMachine = 131072,

        /// <summary>
        /// VM Server.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMServer = 262144,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved19 = 524288,

        /// <summary>
        /// VMware.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMware = 1048576,
        
        /// <summary>
        /// Xen.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Xen = 2097152,
        
        /// <summary>
        /// HyperV.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperV = 4194304,
        
        /// <summary>
        /// Kvm.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Kvm = 8388608,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved24 = 16777216,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved25 = 33554432,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved26 = 67108864,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved27 = 134217728,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved28 = 268435456,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved29 = 536870912,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved30 = 1073741824,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved31 = -2147483648,
    }
    
    /// <summary>
    /// メンテナンスモードの変更を指示をした人を表す列挙型
    /// </summary>
    [System.FlagsAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MaintenanceOwner", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum MaintenanceOwner
    {
        
        /// <summary>
        /// なし。
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// 自分。
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Self = 1,
        
        /// <summary>
        /// VM.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VM = 2,
    }
    
    /// <summary>
    /// メンテナンスモードのステータスを規定
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="MaintenanceStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum MaintenanceStatus
    {
        
        /// <summary>
        /// 不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// OFF
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Off,
        
        /// <summary>
        /// ON
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        On,
    }
    
    /// <summary>
    /// 管理状態を規定
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ManagedStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ManagedStatus : int
    {
        
        /// <summary>
        /// 不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// 管理下に置かれていない
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Discovered = 1,
        
        /// <summary>
        /// 管理下にある
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Managed = 2,
    }

    /// <summary>
    /// Managed sub status.
    /// </summary>
    [System.FlagsAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ManagedSubStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ManagedSubStatus : int
    {
        
        /// <summary>
        /// None.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// Unknown.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// Discovered.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Discovered = 1,
        
        /// <summary>
        /// Managed.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Managed = 2,
        
        /// <summary>
        /// Lost.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lost = 4,
        
        /// <summary>
        /// Delete pending.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeletePending = 8,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved4 = 16,
        
        /// <summary>
        /// Partz status notified.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PartsStatusNotified = 16,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved5 = 32,
        
        /// <summary>
        /// Parts status abnormal.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PartsStatusAbnormal = 32,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved6 = 64,
        
        /// <summary>
        /// Restrained vm power on.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestrainedVmPowerOn = 64,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved7 = 128,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved8 = 256,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved9 = 512,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved10 = 1024,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved11 = 2048,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved12 = 4096,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved13 = 8192,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved14 = 16384,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved15 = 32768,

        /// <summary>
        /// User.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        User = 65536,

        /// <summary>
        /// ESM.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Esm = 131072,

        /// <summary>
        /// Performance Monitoring.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pim = 262144,

        /// <summary>
        /// Device Power Manager.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dpm = 524288,

        /// <summary>
        /// Storage Manager.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Storage = 1048576,

        /// <summary>
        /// Network Manager.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Network = 2097152,

        /// <summary>
        /// VM Manager.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VM = 4194304,

        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved23 = 8388608,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved24 = 16777216,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved25 = 33554432,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved26 = 67108864,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved27 = 134217728,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved28 = 268435456,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved29 = 536870912,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved30 = 1073741824,
        
        /// <summary>
        /// Reserved.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved31 = -2147483648,
    }
    
    /// <summary>
    /// ManagerType を表す列挙型。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ManagerType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ManagerType : int
    {
        
        /// <summary>
        /// Unknown.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// DPM for Windows and Linux.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DpmWinLinux = 1,
        
        /// <summary>
        /// DPM for HP-UX.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DpmHpux = 2,
        
        /// <summary>
        /// Virtual center.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualCenter = 3,
        
        /// <summary>
        /// ESX server.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Esx = 4,
        
        /// <summary>
        /// GSX server.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Gsx = 5,
        
        /// <summary>
        /// Global master.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GlobalMaster = 6,
        
        /// <summary>
        /// SigmaBlade controller.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SigmaBladeController = 7,
        
        /// <summary>
        /// DPM (Web server).
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DpmWebServer = 8,
        
        /// <summary>
        /// Netvisor Pro.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetvisorPro = 9,
        
        /// <summary>
        /// Xen manager.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XenManager = 10,
        
        /// <summary>
        /// Xen host.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XenHost = 11,
        
        /// <summary>
        /// Switch Blade.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SwitchBlade = 12,
        
        /// <summary>
        /// CALTETIX storage.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SeldaTor = 13,
        
        /// <summary>
        /// Symmetrix.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Symmetrix = 14,
        
        /// <summary>
        /// Clarix.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Clarix = 15,
        
        /// <summary>
        /// Standalone Esx manager.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StandaloneEsxManager = 16,
        
        /// <summary>
        /// Hyper-V manager.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVManager = 17,
        
        /// <summary>
        /// Hyper-V host.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVHost = 18,
        
        /// <summary>
        /// Performance and Inventory Manager.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pim = 19,
        
        /// <summary>
        /// Hyper-V cluster.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HyperVCluster = 20,
        
        /// <summary>
        /// Power control.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerControl = 21,
        
        /// <summary>
        /// Kvm manager.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KvmManager = 22,
        
        /// <summary>
        /// Kvm host.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KvmHost = 23,
        
        /// <summary>
        /// Software Load Balancer.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareLoadBalancer = 24,
        
        /// <summary>
        /// NetApp Storage.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetAppStorage = 25,
        
        /// <summary>
        /// Smis Service.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SmisService = 26,

        /// <summary>
        /// Firewall Manager.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FirewallManager = 27,
        
        /// <summary>
        /// ProgrammableFlowController.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProgrammableFlowController = 28,
        
        /// <summary>
        /// VCloudNetworkAndSecurity.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VCloudNetworkAndSecurity = 29,
    }
}

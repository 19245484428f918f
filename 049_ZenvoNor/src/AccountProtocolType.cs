namespace ZenvoNor
{
    using System;
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// アカウントのプロトコル 種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="AccountProtocolType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum AccountProtocolType : int {
        
        /// <summary>
        /// アカウントのプロトコル 種別：不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// アカウントのプロトコル 種別：IPMI
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IPMI = 1,
        
        /// <summary>
        /// アカウントのプロトコル 種別：WSMAN
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WSMan = 2,
        
        /// <summary>
        /// アカウントのプロトコル 種別：HTTP
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HTTP = 3,
        
        /// <summary>
        /// アカウントのプロトコル 種別：HTTPS
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HTTPS = 4,
        
        /// <summary>
        /// アカウントのプロトコル 種別：SSH
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSH = 5,
        
        /// <summary>
        /// アカウントのプロトコル 種別：telnet
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        telnet = 6,
        
        /// <summary>
        /// アカウントのプロトコル 種別：SLP
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SLP = 7,
        
        /// <summary>
        /// アカウントのプロトコル 種別：SNMP
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SNMP = 8,
        
        /// <summary>
        /// アカウントのプロトコル 種別：FTP
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FTP = 9,
        
        /// <summary>
        /// アカウントのプロトコル 種別：SFTP
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SFTP = 10,
        
        /// <summary>
        /// アカウントのプロトコル 種別：TFTP
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TFTP = 11,
        
        /// <summary>
        /// アカウントのプロトコル 種別：SNMPTrap
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SNMPTrap = 12,
        
        /// <summary>
        /// アカウントのプロトコル 種別：ESMORG
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ESMORG = 13,
        
        /// <summary>
        /// アカウントのプロトコル 種別：DPMORG
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DPMORG = 14,
        
        /// <summary>
        /// アカウントのプロトコル 種別：VOEP
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VOEP = 15,
        
        /// <summary>
        /// アカウントのプロトコル 種別：OsAuth
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OsAuth = 16,
    }
    
    /// <summary>
    /// アカウントの権限 種別を表します。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccountRoleType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.Flags()]
    public enum AccountRoleType : int {
        
        /// <summary>
        /// アカウントの権限 種別：運用 および 運転操作
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Operator = 0,
        
        /// <summary>
        /// アカウントの権限 種別：管理
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Administrator = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Controller = 1024,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        WSMan = 2048,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SysmonPerf = 4096,
    }
    
    /// <summary>
    /// 死活監視の対象種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="AliveMonitoringTargetType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Flags()]
    public enum AliveMonitoringTargetType : int {
        
        /// <summary>
        /// 死活監視の対象種別：なし
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// 死活監視の対象種別：不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// 死活監視の対象種別：ICMPを用いた死活監視
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ping = 1,
        
        /// <summary>
        /// 死活監視の対象種別：指定したTCPポートの通信確認による死活監視
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PortConnect = 2,
        
        /// <summary>
        /// 死活監視の対象種別：OS起動監視
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OSState = 4,
    }
    
    /// <summary>
    /// 認証方式 種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="AuthType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum AuthType : int {
        
        /// <summary>
        /// 認証方式 種別：不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// 認証方式 種別：None 認証
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 1,
        
        /// <summary>
        /// 認証方式 種別：Basic 認証
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Basic = 2,
        
        /// <summary>
        /// 認証方式 種別：Digest 認証
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Digest = 3,
        
        /// <summary>
        /// 認証方式 種別：Negotiate 認証
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Negotiate = 4,
        
        /// <summary>
        /// 認証方式 種別：Kerberos 認証
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Kerberos = 5,
        
        /// <summary>
        /// 認証方式 種別：Certificate クライアント認証
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Certificate = 6,
        
        /// <summary>
        /// 認証方式 種別：RAKP認証 /SHA1
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RAKPHMAKSHA1 = 7,
        
        /// <summary>
        /// 認証方式 種別：RAKP認証 /NONE
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RAKPNONE = 8,
        
        /// <summary>
        /// 認証方式 種別：RAKP認証 /MD5
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RAKPHMACMD5 = 9,
        
        /// <summary>
        /// 認証方式 種別：ClientCert
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClientCert = 10,
    }
    
    /// <summary>
    /// バックアップイメージの種別を表します。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BackupImageType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.Flags()]
    public enum BackupImageType : int {
        
        /// <summary>
        /// イメージの種別: 未知
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// Disk コピー、OSインストール実績
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskCopyOSInstall = 1,
        
        /// <summary>
        /// イメージの種別：リストア用バックアップイメージ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Restore = 2,
    }
    
    /// <summary>
    /// システムHWの帯域制御 種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="BandControlType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum BandControlType : int {
        
        /// <summary>
        /// 帯域幅設定：未設定
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// 帯域幅設定：計測のみ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disable = 1,
        
        /// <summary>
        /// 帯域幅設定：計測と制御
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enable = 2,
    }
    
    /// <summary>
    /// バインドステータスの種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="BindStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum BindStatus : int {
        
        /// <summary>
        /// バインドステータスの種別のバインド状態：バインド解除
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnBinding = 0,
        
        /// <summary>
        /// バインドステータスの種別のバインド状態：不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// バインドステータスの種別のバインド状態：バインド済
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Binding = 1,
        
        /// <summary>
        /// バインドステータスの種別のバインド状態：バインド中
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BindingProcess = 2,
        
        /// <summary>
        /// バインドステータスの種別のバインド状態：バインド解除中
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CancelingProcess = 3,
        
        /// <summary>
        /// バインドステータスの種別のバインド状態：エラー
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 4,
    }
    
    /// <summary>
    /// ログイン認証 種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="CertificationType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum CertificationType : int {
        
        /// <summary>
        /// ログイン認証 種別：ローカルアカウント認証
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LocalUser = 0,
        
        /// <summary>
        /// ログイン認証 種別：System連携認証
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemLDAP = 1,
        
        /// <summary>
        /// ログイン認証 種別：ユーザ連携認証
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserLDAP = 2,
    }
    
    /// <summary>
    /// メッセージの種別を表します。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClientContentType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ClientContentType : int {
        
        /// <summary>
        /// メッセージの種別：なし
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// メッセージの種別：PC
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PC = 1,
        
        /// <summary>
        /// メッセージの種別：i-mode
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IMode = 2,
    }
    
    /// <summary>
    /// 収集優先度種別を示す
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="CollectPriority", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum CollectPriority : int {
        
        /// <summary>
        /// 収集優先度種別-標準
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Default = 0,
        
        /// <summary>
        /// 収集優先度種別-高
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        High = 1,
        
        /// <summary>
        /// 収集優先度種別-中
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Middle = 2,
        
        /// <summary>
        /// 収集優先度種別-低
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Low = 3,
    }
    
    /// <summary>
    /// SDKの情報収集の対象を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="CollectTargetMap", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Flags()]
    public enum CollectTargetMap : int {
        
        /// <summary>
        /// なし
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// 静的基本情報収集
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineStaticBasic = 1,
        
        /// <summary>
        /// 動的基本情報収集
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineDynamicBasic = 2,
        
        /// <summary>
        /// SDR情報収集
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sdr = 4,
        
        /// <summary>
        /// 消費電流情報収集
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CurrentSensor = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Software = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Storage = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Network = 64,
        
        /// <summary>
        /// 基本情報収集
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineBasicSets = 99,
        
        /// <summary>
        /// 全情報収集
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineAllSets = 127,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllSets = 127,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 65536
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ConditionFormulaType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ConditionFormulaType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BeginWith = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EndsWith = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Equal = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEqual = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotMatch = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Match = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LessEqual = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GreaterEqual = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Any = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotAny = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Empty = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEmpty = 12,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ConditionJoinType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ConditionJoinType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        And = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Or = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConditionTargetType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ConditionTargetType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineName = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModelName = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineTag = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Location = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AssetNo = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Department = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Administrator = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineType = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineDescription = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineUuid = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuName = 101,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuClock = 103,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MemorySize = 104,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuThread = 105,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuSocket = 106,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerStatus = 201,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunningStatus = 202,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperatingSystemStatus = 203,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HardwareStatus = 204,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExecuteStatus = 205,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PolicyStatus = 206,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MaintenanceStatus = 207,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SensorCurrentStatus = 208,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OobAddress = 301,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OobUser = 302,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IpmiStatus = 303,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkName = 304,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vendor = 305,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VendorId = 306,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        DataCenterName = 402,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmCreatingMethod = 420,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmDiskUsage = 421,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmDiskType = 422,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmDataStoreUsed = 423,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmSystemDiskUsed = 424,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmExtendedDiskUsed = 425,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmDifferencingDiskUsed = 426,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HostName = 501,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HostTag = 502,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OsName = 503,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DefinedIpAddress = 506,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RelatedOperationGroupName = 510,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroupPoolSetting = 511,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EventType = 601,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JobStatus = 602,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProviderType = 603,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Confirmed = 604,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AcceptDate = 605,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JobNumber = 606,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalGroupId = 701,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalGroupType = 702,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerGroupId = 703,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ParentPhysicalGroupId = 801,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ParentServerGroupId = 802,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ParentManagerIdGetVmsId = 803,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ParentDataCenterIdGetVmsId = 804,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FixedParentPhysicalGroupId = 805,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FixedParentServerGroupId = 806,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DaysToServiceStart = 901,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DaysFromServiceEnd = 902,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceStartDate = 903,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceEndDate = 904,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DemandUser = 905,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DaysToServiceStart_NotRunning = 906,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DaysToServiceEnd_Running = 907,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DaysToServiceEnd = 908,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagedStatus = 10001,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagerType = 10002,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DataCenterId = 10004,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineId = 10006,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagerId = 10007,
    }
    
    /// <summary>
    /// IPアドレスの種別を表します。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConnectType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ConnectType : int {
        
        /// <summary>
        /// アドレスタイプ：IBManager
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IB = 0,
        
        /// <summary>
        /// アドレスタイプ：OOB
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OOB = 1,
        
        /// <summary>
        /// アドレスタイプ：CMO
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CMO = 2,
        
        /// <summary>
        /// アドレスタイプ：その他
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Others = 3,
        
        /// <summary>
        /// アドレスタイプ：PIMIB
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PIMIB = 4,
        
        /// <summary>
        /// アドレスタイプ：SYSMONIB
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SYSMONIB = 5,

        /// <summary>
        /// アドレスタイプ：InBand
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InBand = 6,

        /// <summary>
        /// アドレスタイプ：OutOfBand
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OutOfBand = 7,
    }
    
    /// <summary>
    /// コネクションステータスを表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ConnectionStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ConnectionStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Connected = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disconnected = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotResponding = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        MaintenanceMode = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotAuthenticate = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Invalid = 6,
    }
    
    /// <summary>
    /// コントローラの種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ControllerType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ControllerType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pci = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ide = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Scsi = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sata = 4,
    }
    
    /// <summary>
    /// Cpu使用率の測定対象を表します。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CpuUsageTarget", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum CpuUsageTarget : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Total = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Core = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Thread = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GuestDemand = 4,
    }
    
    /// <summary>
    /// カスタムプロパティ種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomPropertyType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Flags()]
    public enum CustomPropertyType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CommandVariable = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Virtualization = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved3 = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved4 = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved5 = 16,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved6 = 32,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved7 = 64,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved8 = 128,
    }

    /// <summary>
    /// Datastoreファイル種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DatastoreFileType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum DatastoreFileType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Folder = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        File = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualDisk = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FloppyImage = 9,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsoImage = 10,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmConfig = 11,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmDisk = 12,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmLog = 13,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmNvram = 14, 
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmSnapshot = 15,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TemplateConfig = 16
    }
    
    /// <summary>
    /// 専用HW種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DedicatedStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum DedicatedStatus : int {
        
        /// <summary>
        /// 専用HW種別：不明
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// 専用HW種別：無
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Off = 1,
        
        /// <summary>
        /// 専用HW種別：有
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        On = 2,
    }
    
    /// <summary>
    /// 依存性操作種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DependencyOperationType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Flags()]
    public enum DependencyOperationType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Startup = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Shutdown = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reboot = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Evacuate = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 15,
    }
    
    /// <summary>
    /// 配置モデルの処理時に配信するファイル種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DeployFileType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum DeployFileType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// 配置ファイル種別：Transferファイル
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransferToTarget = 1,
        
        /// <summary>
        /// Fetchファイル
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransferFromTarget = 2,
        
        /// <summary>
        /// .Execファイル
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExecuteProcess = 3,
    }
    
    /// <summary>
    /// デバイスマッピング種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceMappingType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum DeviceMappingType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClientDevice = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HostDevice = 3,  // ホスト デバイス
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClientFileMapping = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HostFileMapping = 5, // Datastore file
    }
    
    /// <summary>
    /// 監視ルールの監視/タスク連携 を 無効にする条件種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DisableEventType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum DisableEventType : int {
        
        /// <summary>
        /// 条件：有効
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enable = 0,
        
        /// <summary>
        /// 条件：履歴ログ記録のみ
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnlyRecordingLog = 1,
        
        /// <summary>
        /// 条件：無効
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disable = 2,
    }
    
    /// <summary>
    /// Diskの移動オプションの種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DiskMoveOption", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum DiskMoveOption : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoAction = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EvacuateAllData = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EnsureAccessibility = 3,
    }
    
    /// <summary>
    /// 運用・Disk種別を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DiskType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Flags()]
    public enum DiskType : int {
        
        /// <summary>
        /// 運用・Disk種別：無し
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        /// <summary>
        /// 運用・Disk種別：未知
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        /// <summary>
        /// 運用・Disk種別：VMDK
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vmdk = 1,
        
        /// <summary>
        /// 運用・Disk種別：VHD
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vhd = 2,
        
        /// <summary>
        /// 運用・Disk種別：Raw
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Raw = 4,
        
        /// <summary>
        /// 運用・Disk種別：Lvm
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lvm = 8,

        /// <summary>
        /// 運用・Disk種別：Qcow
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Qcow = 16,

        /// <summary>
        /// 運用・Disk種別：Qcow2
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Qcow2 = 32,

        /// <summary>
        /// 運用・Disk種別：RawFile
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RawFile = 64,

        /// <summary>
        /// 運用・Disk種別：DataStore
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DataStore = 256,

        /// <summary>
        /// 運用・Disk種別：Rdm
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rdm = 512,

        /// <summary>
        /// 運用・Disk種別：Thin
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Thin = 4096,

        /// <summary>
        /// 運用・Disk種別：Thick
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Thick = 8192,

        /// <summary>
        /// 運用・Disk種別：Differencing
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Differencing = 16384,

        /// <summary>
        /// 運用・Disk種別：Independent_RW
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Independent_RW = 32768,

        /// <summary>
        /// 運用・Disk種別：Independent_RO
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Independent_RO = 65536,

        /// <summary>
        /// 運用・Disk種別：Raw_Virtual
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Raw_Virtual = 131072,

        /// <summary>
        /// 運用・Disk種別：Raw_Physical
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Raw_Physical = 262144,

        /// <summary>
        /// 運用・Disk種別：SystemDisk
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemDisk = 1048576,

        /// <summary>
        /// 運用・Disk種別：ExtendedDisk
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExtendedDisk = 2097152,

        /// <summary>
        /// 運用・Disk種別：Vvol
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vvol = 4194304,

        /// <summary>
        /// 運用・Disk種別：Vsan
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vsan = 8388608,

        /// <summary>
        /// 運用・Disk種別：LX
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LX = 16777216,

        /// <summary>
        /// 運用・Disk種別：WN
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WN = 33554432,

        /// <summary>
        /// 運用・Disk種別：WG
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WG = 67108864,

        /// <summary>
        /// 運用・Disk種別：NX
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NX = 134217728,

        /// <summary>
        /// 運用・Disk種別：META
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        META = 268435456,
    }
    
    /// <summary>
    /// ディスクボリュームタイプ を表します。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DiskVolumeType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum DiskVolumeType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Volume = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ld = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalDisk = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualDisk = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpticalDrive = 5,
    }
}

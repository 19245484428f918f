using System;
using System.Linq;
using ZenvoNor;
using System.Diagnostics.CodeAnalysis;


namespace ZenvoNor
{
    /// <summary>
    ///  Authentication Protocol Type
    /// </summary>

    public enum AccountProtocolType : int
    {
        /// <summary>
        ///  Unknown
        /// </summary>

        Unknown = 0,

        /// <summary>
        ///  Ipmi
        /// </summary>

        IPMI = 1,

        /// <summary>
        ///  WSMan
        /// </summary>

        WSMan = 2,

        /// <summary>
        ///  Http
        /// </summary>

        HTTP = 3,

        /// <summary>
        ///  Https
        /// </summary>

        HTTPS = 4,

        /// <summary>
        ///  Ssh
        /// </summary>

        SSH = 5,

        /// <summary>
        ///  Telnet
        /// </summary>

        telnet = 6,

        /// <summary>
        ///  Slp
        /// </summary>

        SLP = 7,

        /// <summary>
        ///  Snmp
        /// </summary>

        SNMP = 8,

        /// <summary>
        ///  Ftp
        /// </summary>

        FTP = 9,

        /// <summary>
        ///  Secure Ftp
        /// </summary>

        SFTP = 10,

        /// <summary>
        ///  Trivial Ftp
        /// </summary>

        TFTP = 11,

        /// <summary>
        ///  Snmp Trap
        /// </summary>

        SNMPTrap = 12,

        /// <summary>
        ///  WebAPI
        /// </summary>

        ESMORG = 13,

        /// <summary>
        ///  DPMORG
        /// </summary>

        DPMORG = 14,

        /// <summary>
        ///  VO-Trap
        /// </summary>

        VOEP = 15,

        /// <summary>
        ///  OsAuth
        /// </summary>

        OsAuth = 16,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        Api = 159,
        GuestOperation = 160,
        VMWare = 161,
        WMI = 162,
        Windows = 163,

        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        Wmi = 773,
        // 035 PIM: other versions' names of the IPMI (over LAN, RMCP) account that PimProvider reads
        RMCP = IPMI,
        IpmiOverLan = IPMI,
        // 022 parts: members of another version
        ESMPRO = 1330,
        ServiceProcessor = 1331,
    }
}
namespace ZenvoNor
{
    /// <summary>
    ///  Account Role Type
    /// </summary>
    [Flags]
    public enum AccountRoleType : int
    {
        /// <summary>
        /// Zero in a [Flags] enum means no bits are set. HasFlag(Operator) is therefore true for
        /// every value, and Operator cannot be tested as a bit.
        /// </summary>
        Operator = 0,

        /// <summary>
        /// Administrator is bit 0. The roles below use separate high bits, so roles can be
        /// combined, for example Administrator | WSMan = 2049.
        /// </summary>
        Administrator = 1,

        /// <summary>
        /// Bits 1 to 9 are unused here. A new role needs its own power of two so it does not
        /// overlap an existing one.
        /// </summary>
        Controller = 1024,

        WSMan = 2048,

        SysmonPerf = 4096,

        // 022 parts: members of another version
        WSMANOperationSystemAdministrator = WSMan,
    }
}
namespace ZenvoNor
{
    /// <summary>
    ///  ACL Type
    /// </summary>

    public enum AclType : int
    {
        /// <summary>
        ///  Unknown
        /// </summary>

        Unknown = 0,

        /// <summary>
        ///  Ip Address
        /// </summary>

        IpAddress = 1,

        /// <summary>
        ///  Mac Address
        /// </summary>

        MacAddress = 2,

    }
}
namespace ZenvoNor
{
    /// <summary>
    ///  直前の更新を要因となった事象
    /// </summary>
    public enum AliveMonitoringCause : int
    {

        /// <summary>
        ///  Unknown
        /// </summary>

        Unknown = 0,

        /// <summary>
        ///  Ping[PingState]
        /// </summary>

        PingState = 1,

        /// <summary>
        ///  Port[PortConnectivity]
        /// </summary>

        PortConnectivity = 2,

        /// <summary>
        ///  Power[PowerState]
        /// </summary>

        PowerState = 3,

        /// <summary>
        ///  OS[OperationgSystemState]
        /// </summary>

        OperatingSystemState = 4,

        /// <summary>
        ///  service[ServiceState]
        /// </summary>

        ServiceState = 5,

        // 028 KVM provider: another name of OperatingSystemState
        OsStop = OperatingSystemState,
        // 035 alive monitoring: other names of the causes
        PingFailed = PingState,
        PingMonitorDead = PingState,
        PortConnectFailed = PortConnectivity,
        PortMonitorDead = PortConnectivity,
        PowerOff = PowerState,
        OperatingSystemOff = OperatingSystemState,
        ServiceNonResponce = ServiceState,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        NoResponse = 708,
        PowerDead = 709,
        ResourceShortage = 710,
        TimeOut = 711,
        // 035 BMC alive monitoring: no answer to the RMCP ping, no IPMI session
        Unavailable = 1293,
        UsabilityProblem = 1294,
    }
}
namespace ZenvoNor
{
    /// <summary>
    ///  最後の監視結果
    /// </summary>
    public enum AliveMonitoringStatus : int
    {

        /// <summary>
        ///  Unknown
        /// </summary>

        Unknown = 0,

        /// <summary>
        ///  Dead
        /// </summary>

        Dead = 1,

        /// <summary>
        ///  Alive
        /// </summary>

        Alive = 2,
        // 035 alive monitoring: other names of the statuses
        FinishedDead = Dead,
        FinishedAlive = Alive,
        Undefined = Unknown,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        Complete = 721,
        InComplete = 722,
        UnKnown = Unknown,
    }
}
namespace ZenvoNor
{
    /// <summary>
    ///  Alive監視対象の種別を表します。
    /// </summary>
    [Flags]
    public enum AliveMonitoringTargetType : int
    {

        /// <summary>
        ///  リソースが存在しない場合や、認識できない場合の戻り値です。
        /// </summary>

        None = 0,

        /// <summary>
        ///  不明
        /// </summary>

        Unknown = 0,

        /// <summary>
        ///  Ping監視
        /// </summary>

        Ping = 0x0001,

        /// <summary>
        ///  Port死活監視
        /// </summary>

        PortConnect = 0x0002,

        /// <summary>
        ///  OS死活監視
        /// </summary>

        OSState = 0x0004,

        VirtualMachine = 8,
        // 028 KVM provider: a VM server, on a free bit
        VMServer = 16,
        // 035 alive monitoring: another name of PortConnect and of VMServer; Node, the machines of the network check, on a free bit
        Port = PortConnect,
        HyperVisor = VMServer,
        Node = 32,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values on free bits
        VMServerAgent = 64,
        // 035 BMC alive monitoring: the BMC of a machine, on a free bit
        BMC = 4096,
        // 035 PIM: the network check of a machine is Node; its OS underneath, on a free bit
        Administration = Node,
        UnderlyingOperatingSystem = 8192,
    }
}
namespace ZenvoNor
{
    /// <summary>
    ///  Assert State Type
    /// </summary>

    public enum AssertStateType : int
    {

        /// <summary>
        ///  Assert
        /// </summary>

        Assert = 0,

        /// <summary>
        ///  Deassert
        /// </summary>

        Deassert = 0x80,

        /// <summary>
        ///  Unknown
        /// </summary>

        Unknown = 0x81,

    }
}
namespace ZenvoNor
{
    /// <summary>
    ///  Authentication Type
    /// </summary>

    public enum AuthType : int
    {
        /// <summary>
        ///  Unknown
        /// </summary>

        Unknown = 0,

        /// <summary>
        ///  None
        /// </summary>

        None = 1,

        /// <summary>
        ///  Basic auth.
        /// </summary>

        Basic = 2,

        /// <summary>
        ///  Digest auth.
        /// </summary>

        Digest = 3,

        /// <summary>
        ///  Negotiate auth.
        /// </summary>

        Negotiate = 4,

        /// <summary>
        ///  Kerberos auth.
        /// </summary>

        Kerberos = 5,

        /// <summary>
        ///  WsmanCertificate
        /// </summary>

        Certificate = 6,

        /// <summary>
        ///  RAKP-HMAC-SHA1
        /// </summary>

        RAKPHMAKSHA1 = 7,

        /// <summary>
        ///  RAKP-NONE
        /// </summary>

        RAKPNONE = 8,

        /// <summary>
        ///  RAKP-HMAC-MD5
        /// </summary>

        RAKPHMACMD5 = 9,

        /// <summary>
        ///  Client-Cert
        /// </summary>

        ClientCert = 10,

    }
}
namespace ZenvoNor
{
    /// <summary>
    ///  バックアップ・イメージの種別
    /// </summary>

    [Flags]
    public enum BackupImageType : int
    {
        /// <summary>
        ///  不明
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// 他インスタンス用リソース
        /// </summary>

        DiskCopyOSInstall = 1,

        /// <summary>
        /// 同一インスタンス用リソース
        /// </summary>

        Restore = 2,
        None = -1,

    }
}
namespace ZenvoNor
{
    /// <summary>
    ///  帯域制御方法
    /// </summary>

    public enum BandControlType : int
    {

        /// <summary>
        /// 帯域制御を行わない
        /// </summary>

        None = 0,

        /// <summary>
        /// 帯域制御を強制的に無効化する
        /// </summary>

        Disable = 1,

        /// <summary>
        /// 帯域制御を強制的に有効化する
        /// </summary>

        Enable = 2,

        User = 3,
        // 028 KVM provider: the bandwidth, burst and QoS controls of a NIC
        Bandwidth = 403,
        Burst = 404,
        Qos = 405,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        Check = 524,
        Disabled = 525,
        Invalid = 526,
        NotCheck = 527,
        ParentSetting = 528,
        // 022 parts: members of another version
        OFF = 816,
        TRAFFIC_SHAPING_ONLY = 817,
        TRAFFIC_SHPING_AND_CAP = 818,
    }
}
namespace ZenvoNor
{
    /// <summary>
    ///  Bind Status
    /// </summary>

    public enum BindStatus : int
    {

        /// <summary>
        ///  未バインド
        /// </summary>

        UnBinding = 0,

        /// <summary>
        ///  Unknown
        /// </summary>

        Unknown = 0,

        /// <summary>
        ///  バインド中
        /// </summary>

        Binding = 1,

        /// <summary>
        ///  未バインド処理中
        /// </summary>

        BindingProcess = 2,

        /// <summary>
        ///  バインドキャンセル中
        /// </summary>

        CancelingProcess = 3,

        /// <summary>
        ///  バインドに失敗した
        /// </summary>

        Error = 4,

        BindTagVlan = 5,
        // Other versions' names used by the network providers (029). An established binding.
        Alive = Binding,
        Usual = Binding,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        NotConnected = 655,
        // Other versions' names used by the NetvisorPro provider (029). Respellings are aliases; the others, other states, take numbers of their own.
        UnBind = UnBinding,
        NONE = UnBinding,
        NoInfo = Unknown,
        Bind = Binding,
        BIND = Binding,
        Binded = Binding,
        Up = Binding,
        Create = Binding,
        CreatePending = BindingProcess,
        DeletePending = CancelingProcess,
        CANCEL = CancelingProcess,
        FAILEDBIND = Error,
        PartBind = 2910,
        Uplink = 2911,
        LessStrict = 2912,
        WithColon = 2913,
        Reserved = 2914,
        FAILEDCANCEL = 2915,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// 認証方法
    /// </summary>

    public enum CertificationType : int
    {

        /// <summary>
        /// ローカルユーザで認証
        /// </summary>

        LocalUser = 0,

        /// <summary>
        /// システムＬＤＡＰで認証
        /// </summary>

        SystemLDAP = 1,

        /// <summary>
        ///LDAPディレクトリで認証
        /// </summary>

        UserLDAP = 2,
        // 053 server set: names of another version that the connector's operations read
        Local = LocalUser,
        Database = LocalUser,
        Ldap = 819,

        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        ActiveDirectory = 356,
        LDAP = 357,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Specifies client contents type.
    /// </summary>

    public enum ClientContentType : int
    {

        /// <summary>
        /// None.
        /// </summary>

        None = 0,

        /// <summary>
        /// VPCC Client
        /// </summary>

        PC = 1,

        /// <summary>
        /// VPCC Mobile Client
        /// </summary>

        IMode = 2,
        // Other versions' names of the members above.
        Pc = PC,
        IModel = IMode,
        // Other versions' names used by the providers (021/033/045/054).
        Text = 611,
        // Another version's name of None (the shell's lb group create).
        Unknown = None,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// 資源情報取得の優先度
    /// </summary>

    public enum CollectPriority : int
    {
        /// <summary>
        /// 通常
        /// </summary>

        Default,

        /// <summary>
        /// 高い
        /// </summary>

        High,

        /// <summary>
        /// 中程度
        /// </summary>

        Middle,

        /// <summary>
        /// 低い
        /// </summary>

        Low,
        // 022 MachineAccountControlBase: another version's priority
        FastFirst = 457,
        // 053 server set: names of another version that the connector's operations read
        Normal = 481,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// 取得対象
    /// </summary>

    [Flags]
    public enum CollectTargetMap : int
    {
        /// <summary>
        /// 資源情報取得しない
        /// </summary>

        None = 0x00,

        /// <summary>
        /// Baseboard及びSystem情報(Primary Bit)
        /// </summary>

        MachineStaticBasic = 0x01,

        /// <summary>
        /// リソース情報(Secondary Bit)
        /// </summary>

        MachineDynamicBasic = 0x02,

        /// <summary>
        /// SDR(Secondary Bit)
        /// </summary>

        Sdr = 0x04,

        /// <summary>
        /// Current値(Secondary Bit)
        /// </summary>

        CurrentSensor = 0x08,

        /// <summary>
        /// インストール・ソフトウェア
        /// </summary>

        Software = 0x10,

        /// <summary>
        /// ストレージ
        /// </summary>

        Storage = 0x20,

        /// <summary>
        /// ネットワーク
        /// </summary>

        Network = 0x40,

        /// <summary>
        /// 基本情報、ストレージ及びネットワークを取得
        /// </summary>

        MachineBasicSets = MachineStaticBasic | MachineDynamicBasic | Storage | Network,

        /// <summary>
        /// すべて取得
        /// </summary>

        MachineAllSets = MachineBasicSets | Sdr | CurrentSensor | Software,

        /// <summary>
        /// 挿抜情報を含むすべての情報を取得
        /// </summary>

        AllSets = MachineAllSets,


        /// <summary>
        /// All is a single separate bit (0x10000), not the union of the bits above. AllSets and
        /// MachineAllSets both equal 0x7F. Testing for All does not imply any other collection bit.
        /// </summary>
        All = 0x10000,
        // 028 KVM provider: status and system are other names of the dynamic and static basics; a machine's VMs on a free bit
        Status = MachineDynamicBasic,
        System = MachineStaticBasic,
        MachineVms = 0x80,
        // Other versions' names used by the ESMPRO provider (026).
        AllTargets = AllSets,
        Basic = MachineBasicSets,
        Server = MachineStaticBasic,
        Operation = MachineDynamicBasic,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values on free bits
        Datastore = 4194304,
        MachineAffinity = 512,
        MachineDatastoreInformation = 1024,
        MachineGroupInformation = 2048,
        MachineHardwareInformation = 4096,
        MachineIdentifier = 8192,
        MachineOsInformation = 16384,
        MachinePower = 32768,
        MachineReference = 131072,
        VLANNetwork = 262144,
        VM = 524288,
        VMConfiguration = 1048576,
        VMServer = 2097152,
        // 053 server set: names of another version that the connector's operations read
        Default = 256, // free bit 8
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        HardwareInformation = MachineHardwareInformation,
        PowerStatus = MachinePower,
        BmcInformation = 0x10000000, // free bit 28
        InstalledSoftware = 0x800000, // free bit 23
        OperatingSystemStatus = 0x1000000, // free bit 24
        RefreshNicParts = 0x2000000, // free bit 25
        ScenarioInformation = 0x4000000, // free bit 26
        SoftwareInformation = 0x8000000, // free bit 27
        // 035 PIM: another version's names: the steps of the out-of-band refresh (sensor data records, the machine's static data, its power state, the sensors' readings) and the sets its provider offers
        NONE = None,
        RawSensor = Sdr,
        MachineData = MachineStaticBasic,
        StateOnly = PowerStatus,
        RawSensorValue = CurrentSensor,
        Spec = MachineStaticBasic,
        Hardware = Sdr | CurrentSensor,
        // 022 parts: members of another version
        BiosCmosInfo = 0x20000000, // free bit 29
        IloBmcInfo = 0x40000000, // free bit 30
        Inventory = 0x60000000, // unused combination (bits 29 and 30)
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Conditional Expression Type
    /// </summary>

    public enum ConditionFormulaType : int
    {

        /// <summary>
        /// Specifies no setting.
        /// </summary>

        None = 0,

        /// <summary>
        /// Item value(start with) criteria.    [StartsWith]
        /// </summary>

        BeginWith = 1,

        /// <summary>
        /// Item value(end with) criteria.      [EndsWith]
        /// </summary>

        EndsWith = 2,

        /// <summary>
        /// Item value(equals) criteria.        [Equals]
        /// </summary>

        Equal = 3,

        /// <summary>
        /// Item value(non equals) criteria.    [Not_equals]
        /// </summary>

        NotEqual = 4,

        /// <summary>
        /// Item value(non matched with regular expression pattern) criteria.    [Not_like]
        /// </summary>

        NotMatch = 5,

        /// <summary>
        /// Item value(matched with regular expression pattern) criteria.        [Like]
        /// </summary>

        Match = 6,

	    /// <summary>
        /// Item value(Below or Equal) criteria.                                 [less_than_or_equal]
        /// </summary>

        LessEqual = 7,

        /// <summary>
        /// Item value(Above or Equal) criteria.                                 [Greater_than_or_equal]
        /// </summary>

        GreaterEqual = 8,

        /// <summary>
        /// Item value(Any) criteria.                                            [Any]
        /// </summary>

        Any = 9,

        /// <summary>
        /// Item value(Not Any) criteria.                                        [Not_any]
        /// </summary>

        NotAny = 10,

        /// <summary>
        /// Item value(empty) criteria.
        /// </summary>

        Empty = 11,

        /// <summary>
        /// Item value(not empty) criteria.
        /// </summary>

        NotEmpty = 12,

        // 007 condition engine (other versions' names). Each naming family spells the twelve
        // comparisons above once (its format tables key on all twelve), so these are aliases.
        // WhereTargetData names
        PARTIAL_MATCH_S = BeginWith,
        PARTIAL_UNMATCH_S = EndsWith,
        PERFECT_MATCH = Equal,
        PERFECT_UN_MATCH = NotEqual,
        PARTIAL_UNMATCH = NotMatch,
        PARTIAL_MATCH = Match,
        NOT_MORE_THAN = LessEqual,
        NOT_LESS_THAN = GreaterEqual,
        MATCH_OVER_VALUE = Any,
        MATCH_UNDER_VALUE = NotAny,
        IS_NULL = Empty,
        IS_NOT_NULL = NotEmpty,
        // HavingTargetData names (a negated formula's positive form: NBIT->BIT, NLIKE->NEQUAL,
        // NBLANK->BLANK, VALID->NVALID)
        EQUAL = BeginWith,
        LIKE = EndsWith,
        BIT = Equal,
        NBIT = NotEqual,
        NLIKE = NotMatch,
        NEQUAL = Match,
        LE = LessEqual,
        GE = GreaterEqual,
        BLANK = Any,
        NBLANK = NotAny,
        VALID = Empty,
        NVALID = NotEmpty,
        // condition classes' names
        Eq = Equal,
        EqualTo = Equal,
        Between = Equal,
        Unequal = NotEqual,
        NotBetween = NotEqual,
        Like = Match,
        Nlike = NotMatch,
        NotContain = NotMatch,
        LessThanEqual = LessEqual,
        LessThanOrEqual = LessEqual,
        Lunder = LessEqual,
        GreaterThanEqual = GreaterEqual,
        Fover = GreaterEqual,
        BelongIsNot = NotAny,
        Isnull = Empty,
        Isnotnull = NotEmpty,
        IsNot = NotEmpty,
        // strict comparisons
        GreaterThan = 13,
        LessThan = 14,
        // 053 smart group commands (another version's names)
        BeginsWith = BeginWith,
        ExactMatch = Equal,
        OperatorEquals = Equal,
        Greater = GreaterThan,
        Nested_Belongs = NotEmpty,
        Nested_NotBelongs = Empty,
        // an enum target given several values, joined by And / Or (ImportSmartGroup)
        NestedAnd = 15,
        NestedOr = 16,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Conditional Term Join Type
    /// </summary>

    public enum ConditionJoinType : int
    {

        /// <summary>
        /// Specifies no setting.                               [-----]
        /// </summary>

        None = 0,

        /// <summary>
        /// Except Condition Term that execute conjunction.     [And]
        /// </summary>

        And = 1,

        /// <summary>
        /// Except Condition Term that execute Disjunction.     [Or]
        /// </summary>

        Or = 2,

        // 007 condition engine (other versions' names)
        AND = And,
        OR = Or,
        OrCondition = Or,
        NotSet = None,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Conditional Target Type
    /// </summary>

    public enum ConditionTargetType : int
    {

        /// <summary>
        /// Specifies no setting.
        /// </summary>

        None = 0,

        /// <summary>
        /// Machine Name
        /// </summary>

        MachineName = 1,

        /// <summary>
        /// Model Number
        /// </summary>

        ModelName = 2,

        /// <summary>
        /// Machine Tag
        /// </summary>

        MachineTag = 3,

        /// <summary>
        /// Location
        /// </summary>

        Location = 4,

        /// <summary>
        /// Asset No
        /// </summary>

        AssetNo = 5,

        /// <summary>
        /// Department
        /// </summary>

        Department = 6,

        /// <summary>
        /// Administrator
        /// </summary>

        Administrator = 7,

        /// <summary>
        ///  物理サーバの種別を返却します。
        ///         物理サーバとしての情報が登録されていない場合は
        ///         <see cref="ZenvoNor.MachineType"/>.<see cref="MachineType.Virtual"/>が設定されます。
        /// </summary>

        MachineType = 8,

        /// <summary>
        ///  物理サーバの機器報と詳細説明．
        /// </summary>

        MachineDescription = 11,

        /// <summary>
        /// Codes are grouped by hundreds: machine 1–12, CPU and memory 101–106, status 201–208, OOB
        /// 301–306, logical server 402–426, OS 501–511, event 601–606, groups 701–806, service
        /// period 901–908 and manager items 10001 and up. A new code should go in its group's range
        /// and reuse no existing number.
        /// </summary>
        MachineUuid = 12,

        /// <summary>
        /// CPU名
        /// </summary>

        CpuName = 101,

        /// <summary>
        /// CPUクロック[MHz]
        /// </summary>

        CpuClock = 103,

        /// <summary>
        /// メモリー容量[GB]
        /// </summary>

        MemorySize = 104,

        /// <summary>
        /// Part of the CPU group, next to CpuName and CpuClock.
        /// </summary>
        CpuThread = 105,

        /// <summary>
        /// Part of the CPU group, next to CpuThread.
        /// </summary>
        CpuSocket = 106,

        /// <summary>
        /// 電源状態
        /// </summary>

        PowerStatus = 201,

        /// <summary>
        /// 稼働状態
        /// </summary>

        RunningStatus = 202,

        /// <summary>
        /// OS状態
        /// </summary>

        OperatingSystemStatus = 203,

        /// <summary>
        /// 機器状態
        /// </summary>

        HardwareStatus = 204,

        /// <summary>
        /// 実行状態
        /// </summary>

        ExecuteStatus = 205,

        /// <summary>
        /// ポリシー状態
        /// </summary>

        PolicyStatus = 206,

        /// <summary>
        /// 障害／保守
        /// </summary>

        MaintenanceStatus = 207,

        /// <summary>
        /// 温度センサー状態
        /// </summary>

        SensorCurrentStatus = 208,

        /// <summary>
        /// インタフェースアドレス
        /// </summary>

        OobAddress = 301,

        /// <summary>
        /// Part of the 300-series OOB group, next to OobAddress.
        /// </summary>
        OobUser = 302,

        /// <summary>
        /// IPMI OS Monitor
        /// </summary>

        IpmiStatus = 303,

        /// <summary>
        /// The 300 series continues up to 306. Any new OOB code should start at 307.
        /// </summary>
        NetworkName = 304,

        /// <summary>
        /// Part of the 300-series OOB group.
        /// </summary>
        Vendor = 305,

        /// <summary>
        /// Last code currently used in the 300-series OOB group.
        /// </summary>
        VendorId = 306,


        //==========================================

        /// <summary>
        /// 論理サーバ：データセンター名称
        /// </summary>

        DataCenterName = 402,

        /// <summary>
        /// 論理サーバ：データストアの空き容量状態
        /// </summary>

        VmDataStoreUsed = 423,

        /// <summary>
        /// 論理サーバ：システムディスクの空き容量状態
        /// </summary>

        VmSystemDiskUsed = 424,

        /// <summary>
        /// 論理サーバ：エクステンドディスクの空き容量状態
        /// </summary>

        VmExtendedDiskUsed = 425,

        /// <summary>
        /// 論理サーバ：ディスクの空き容量状態
        /// </summary>

        VmDifferencingDiskUsed = 426,

        /// <summary>
        /// 物理サーバ：ディスク作成方式
        /// </summary>

        VmCreatingMethod = 420,

        /// <summary>
        /// 物理サーバ：ディスク容量
        /// </summary>

        VmDiskUsage = 421,

        /// <summary>
        /// 物理サーバ：ディスク種別
        /// </summary>

        VmDiskType = 422,


        //==========================================

        /// <summary>
        ///  OS:ホスト名
        /// </summary>

        HostName = 501,

        /// <summary>
        /// OS:ホスト名タグ
        /// </summary>

        HostTag = 502,

        /// <summary>
        ///  OS:OS名
        /// </summary>

        OsName = 503,

        /// <summary>
        ///  OS:定義IPアドレス
        /// </summary>

        DefinedIpAddress = 506,

        /// <summary>
        ///  OS:サインオン業務名
        /// </summary>

        RelatedOperationGroupName = 510,

        /// <summary>
        /// OS:アドレスプール設定
        /// </summary>

        GroupPoolSetting = 511,


        //==========================================

        /// <summary>
        /// イベント情報：伝達方式
        /// </summary>

        ProviderType = 603,

        /// <summary>
        /// イベント情報：ステータス
        /// </summary>

        JobStatus = 602,

        /// <summary>
        /// イベント情報：イベント種別
        /// </summary>

        EventType = 601,

        /// <summary>
        /// イベント情報：確認状態
        /// </summary>

        Confirmed = 604,

        /// <summary>
        /// イベント情報：受信時刻
        /// </summary>

        AcceptDate = 605,

        /// <summary>
        /// イベント情報：イベント番号
        /// </summary>

        JobNumber = 606,


        //==========================================

        PhysicalGroupId = 701,

        /// <summary>
        /// The 700 series holds group identifiers and types of the item itself.
        /// </summary>
        PhysicalGroupType = 702,

        /// <summary>
        /// Part of the 700-series group identifiers.
        /// </summary>
        ServerGroupId = 703,

        /// <summary>
        /// The 800 series refers to parent groups, unlike the 700 series, which refers to the
        /// item's own group.
        /// </summary>
        ParentPhysicalGroupId = 801,
        /// <summary>
        /// Server-group counterpart of ParentPhysicalGroupId.
        /// </summary>
        ParentServerGroupId = 802,

        /// <summary>
        /// Part of the 800-series parent codes.
        /// </summary>
        ParentManagerIdGetVmsId = 803,
        /// <summary>
        /// Part of the 800-series parent codes.
        /// </summary>
        ParentDataCenterIdGetVmsId = 804,
        /// <summary>
        /// Part of the 800-series parent codes.
        /// </summary>
        FixedParentPhysicalGroupId = 805,
        /// <summary>
        /// Part of the 800-series parent codes.
        /// </summary>
        FixedParentServerGroupId = 806,

        /// <summary>
        /// The 900 series holds service-period conditions, both day counts and dates.
        /// </summary>
        DaysToServiceStart = 901,
        /// <summary>
        /// Part of the 900-series service-period conditions.
        /// </summary>
        DaysFromServiceEnd = 902,

        /// <summary>
        /// Part of the 900-series service-period conditions.
        /// </summary>
        ServiceStartDate = 903,
        /// <summary>
        /// Part of the 900-series service-period conditions.
        /// </summary>
        ServiceEndDate = 904,

        /// <summary>
        /// Part of the 900-series service-period conditions.
        /// </summary>
        DemandUser = 905,

        /// <summary>
        /// Part of the 900-series service-period conditions.
        /// </summary>
        DaysToServiceStart_NotRunning = 906,
        /// <summary>
        /// Part of the 900-series service-period conditions.
        /// </summary>
        DaysToServiceEnd_Running = 907,
        /// <summary>
        /// Part of the 900-series service-period conditions.
        /// </summary>
        DaysToServiceEnd = 908,


        //==========================================
        ManagedStatus = 10001,
        /// <summary>
        /// Codes from 10001 up form their own block. 10003 and 10005 are unused.
        /// </summary>
        ManagerType = 10002,
        /// <summary>
        /// Part of the 10000 block.
        /// </summary>
        DataCenterId = 10004,
        /// <summary>
        /// Part of the 10000 block.
        /// </summary>
        MachineId = 10006,
        /// <summary>
        /// Part of the 10000 block.
        /// </summary>
        ManagerId = 10007,
        //==========================================

        // 007 condition classes (another version's names for the targets above, as their
        // class names show)
        Machine_Name = MachineName,
        Machine_ModelName = ModelName,
        Isolated_MachineTag_L1 = MachineTag,
        Machine_Location = Location,
        Machine_MachineType_L1 = MachineType,
        Machine_Description = MachineDescription,
        PartsList = CpuName,
        PartsList11 = CpuClock,
        Parts_MemorySize = MemorySize,
        PartsGroupCpuThread = CpuThread,
        PartsGroupCpuSocket = CpuSocket,
        MachinePowerStatus = PowerStatus,
        MachineRunningStatus = RunningStatus,
        MachineOperatingSystemStatus = OperatingSystemStatus,
        HardwareStatus_L1 = HardwareStatus,
        EventPolicyStatus = PolicyStatus,
        Machine_Maintenance_L1 = MaintenanceStatus,
        SensorStatus = SensorCurrentStatus,
        MachineAccountOobAddress = OobAddress,
        MachineAccountOobUser = OobUser,
        MachineProtocol_IpmiConnectionStatus = IpmiStatus,
        MachineSettingsNetworkName = NetworkName,
        PhysicalGroupName = DataCenterName,
        ServerDefinition_Name = HostName,
        InstalledSoftwareOsName = OsName,
        IpAddressDefinition = DefinedIpAddress,
        IsolatedRelatedOperationGroupName = RelatedOperationGroupName,
        GroupPoolId = GroupPoolSetting,
        EventHistory_JobStatus_L1 = JobStatus,
        EventHistoryProviderType = ProviderType,
        EventHis_Confirmed = Confirmed,
        EventHistory_JobNumber_L1 = JobNumber,
        PhysicalGroupIdParentGroupIdElement = ParentPhysicalGroupId,
        ServerGroupParentGroupIdElement = ParentServerGroupId,
        ManagerParentManagerId = ParentManagerIdGetVmsId,
        HostIdParentDataCenterId = ParentDataCenterIdGetVmsId,
        ServiceStartDateTime = ServiceStartDate,
        ServiceEndDateTime = ServiceEndDate,
        Machine_ManagedStatus_L1 = ManagedStatus,
        Manager_Type = ManagerType,
        Machine_MachineId = MachineId,
        ManagerRel_ManagerId = ManagerId,
        // 007 targets with no member above
        InSmartGroup = 10008,
        InSmartGroupRec = 10009,
        InSGroup = 10010,
        InSGroupRec = 10011,
        InManagerRec = 10012,
        InDataCenterRec = 10013,
        Node = 10014,
        ConnectedNode = 10015,
        // 053 smart group commands (another version's names for the targets above)
        TargetTool_ResourceManagement_Server_Name__PhysicalServerGroupIds = ParentPhysicalGroupId,
        TargetTool_SystemConfiguration_Server_Name__ServerGroupId = ParentServerGroupId,
        TargetTool_VirtualMachine_Information_ParentVirtualMachine__VirtualServerId = ParentManagerIdGetVmsId,
        TargetTool_VirtualMachine_Information_Datacenter____Virtualization__DataCenter_Id = ParentDataCenterIdGetVmsId,
        StatusFlag = ManagedStatus,
        MachineLoadConditionLogicalGroupId = PhysicalGroupId,
        // 053 targets with no member above
        FullPhysicalGroupType = 10016,
        EventHistoryEventHistoryLevel = 10017,
        EventHistoryEventDate = 10018,
        EventHistoryMachineIdentifier = 10019,
        CheckedDate = 10020,
        SensorCheckedDate = 10021,
        SensorUpdatedDate = 10022,
        SensorLatestDate = 10023,
        VirtualBios = 10024,
        // kind bits of a condition class (searched as a range; string or date value)
        Range = 0x100000,
        String = 0x200000,
        DateTime = 0x400000,

    }
}
namespace ZenvoNor
{
    /// <summary>
    ///  Connect Type
    /// </summary>

    public enum ConnectType : int
    {
        /// <summary>
        /// In-Band connect
        /// </summary>

        IB = 0,

        /// <summary>
        /// Out-Of-Band connect
        /// </summary>

        OOB = 1,

        /// <summary>
        /// Values are sequential. InBand and OutOfBand are separate numbers from IB and OOB, so the
        /// two spellings never compare equal.
        /// </summary>
        CMO = 2,

        Others = 3,

        PIMIB = 4,

        SYSMONIB = 5,

        InBand = 6,

        OutOfBand = 7,

        // another version's name of the out-of-band (BMC) account that the shell and the console create as OOB (035 PIM, 007 MachineAccount, 053 default protocols)
        BMC = OOB,
        Host = 9,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        Agent = 635,
        Gui = 636,
        HyperV_SSNChange = 637,
        Management = 638,
        Manual = 639,
        SelfEntered = 640,
        // 053 server set: names of another version that the connector's operations read
        Wpm = 295,
        // 035 PIM: other versions' spellings; the operations look up OutBandConnector (Type OutOfBand) under OutBand and PIM
        OutBand = OutOfBand,
        PIM = OutOfBand,
        Oob = OOB,
        // 022 parts: members of another version
        Admin = 1458,
        EsmProOrWindows = 1459,
        IpmiOrSsh = 1460,
        Managed = 1461,
        PowerControl = 1462,
        WscriptAccess = 1463,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Specifies connection status.
    /// </summary>

    public enum ConnectionStatus : int
    {

        /// <summary>
        /// Connection is in unknown state.
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// There is no problem. Can be connected.
        /// </summary>

        Connected = 1,

        /// <summary>
        /// Shutting down is completed. Can be connected by AMT.
        /// </summary>

        Disconnected = 2,

        /// <summary>
        /// Powered on. OS is running. ESM is running.
        /// </summary>

        NotResponding = 3,

        /// <summary>
        /// Failed to get or update condition.
        /// </summary>

        MaintenanceMode = 4,

        /// <summary>
        /// Failed to logon, because of invalid user id or password.
        /// </summary>

        NotAuthenticate = 5,

        /// <summary>
        /// Highest value. New states should come after 6 so existing numbers keep their meaning.
        /// </summary>
        Invalid = 6,
        Normal = Connected,
        Abnormal = 7,
        Error = 8,
        NotManaged = 9,
        Manageable = 10,
        MANAGED = 11,
        PROVIDE_LICENSE_NG = 12,
        Register = 13,
        Discovered = 14,
        Ready = Connected,
        Connecting = 15,
        Disconnect = Disconnected,
        Disconnecting = 16,
        None = Unknown,
        // 028 KVM provider: another name of Disconnected
        NotConnected = Disconnected,
        // Another version's states (008 Node)
        CampusManager = 217,
        CanNotSpecified = 218,
        // Other versions' names used by the providers (021/033/045/054).
        Success = Connected,
        Enabled = Connected,
        Disabled = Disconnected,
        ClamorInvalid = 433,
        // 053 MachineUtility: another version's manager states
        Connectable = 651,
        PartsError = 652,
        // Other versions' names used by the network providers (029).
        CONNECTED = Connected,
        FAIL = Error,
        // 050 NetApp provider: another spelling of Unknown
        UNKNOWN = Unknown,
        // 050 Symmetrix provider: the state after a SYMCLI call (OK and COMPLETE: answered; FAILED and COMMUNICATION_ERROR: failed)
        OK = Connected,
        COMPLETE = Connected,
        FAILED = Error,
        COMMUNICATION_ERROR = Error,
        // 050 SeldaTor provider: Ok, CONNECT answered; Ng, COMM_ERR failed; a busy manager, one that restarts (Suspend) and one to register again are states of their own
        CONNECT = Connected,
        Ng = Error,
        COMM_ERR = Error,
        BUSY = 871,
        Suspend = 872,
        NeedToBeReregistered = 873,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        AVAILABLE = Connected,
        AccessDenied = 1080,
        AccountError = 1081,
        AccountRequired = 1082,
        BadUserName = 1083,
        CertificationError = 1084,
        ConnectionError = 1085,
        DISCONNECTED = Disconnected,
        DISCONNECT_ABNORMALY = 1086,
        Degraded = 1087,
        Disconnection = Disconnected,
        Established = Connected,
        Fail = Error,
        Failed = Error,
        Maintenance = MaintenanceMode,
        ManageFailed = 1088,
        ManagerError = 1089,
        NG = Error,
        NOT_CONNECTED = NotConnected,
        NOT_MANAGEABLE = NotManaged,
        NOT_RESPONDING = NotResponding,
        Named = 1090,
        NetworkError = 1091,
        NotConfigured = 1092,
        NotFound = 1093,
        Ok = Connected,
        On = Connected,
        OperationalError = 1094,
        Provider = 1095,
        Running = Connected,
        Stop = Disconnected,
        Stopping = 1096,
        Succeeded = Connected,
        UNAVAILABLE = 1097,
        Unconnected = Disconnected,
        UnknownError = 1098,
        UserAuthError = 1099,
        VirtualMachineNotRunningError = 1100,
        Warning = 1101,
        available = Connected,
        // 053 server set: names of another version that the connector's operations read
        AuthenticationFailed = NotAuthenticate,
        Reconfigured = 800,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        SucceedInConnecting = Connected,
        ManagerNotResponse = NotResponding,
        CommunicationError = COMMUNICATION_ERROR,
        DpmError = 1501,
        TimeoutError = 1502,
        UnableToConnect = 1503,
        // 022 parts: other versions' spellings of members above
        UnKnown = Unknown,
        // 035 PIM: other versions' names; respellings are aliases, the others new values
        CheckOK = Connected,
        Unconected = Unconnected,
        CertError = CertificationError,
        Failure = Failed,
        CannnotConnect = UnableToConnect,
        UuidError = 1742,
        CloseSession = 1743,
        // 053 server: another version's members the connector's operations read (aliases are other spellings of the built ones)
        RetryRunning = 2113,
        // 022 parts: members of another version
        Bussy = BUSY,
        UnAuthenticated = 1966,
        UnResponsible = 1967,
        // 050 Clarix provider: Activate, Active, Connect answered; NOCONNECTION, IsNotConnected not connected; NotReachable not responding;
        // TerminateAbnormally abnormal; an operation that could not be sent to the array's agent and a stopped agent are states of their own
        Activate = Connected,
        Active = Connected,
        Connect = Connected,
        NOCONNECTION = NotConnected,
        IsNotConnected = NotConnected,
        NotReachable = NotResponding,
        TerminateAbnormally = Abnormal,
        SendOperationFail = 2214,
        ClarixAgentStop = 2215,
        // Other versions' names used by the NetvisorPro provider (029).
        UnSuccessful = Error,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Console Type
    /// </summary>

    public enum ConsoleType : int
    {

        /// <summary>
        /// Unknown
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// VMware Mouse Keyboard Screen
        /// </summary>

        VMwareMks = 1,

        /// <summary>
        /// Remote Frame Buffer
        /// </summary>

        Rfb = 2,

        /// <summary>
        /// Remote Desktop Protocol
        /// </summary>

        Rdp = 3,

        /// <summary>
        /// Sequential console kinds. The value itself, not the name, is what the int conversion
        /// stores.
        /// </summary>
        XenRfbHttp = 4,

        /// <summary>
        /// Same rule as the other console kinds: the stored number is what matters.
        /// </summary>
        XenRfbHttps = 5,

        /// <summary>
        /// Hyper-V Virtual Machine Connection for Remote Desktop
        /// </summary>

        HyperVRdp = 6,

        /// <summary>
        /// KVM Remote Frame Buffer
        /// </summary>

        KvmRfb = 7,

        /// <summary>
        /// Serial over LAN Mode
        /// </summary>

        SOL = 8,

        /// <summary>
        /// VMware Web Mouse Keyboard Screen
        /// </summary>

        VMwareWebMks = 9,

        // 028 KVM provider: another name of KvmRfb
        KVM = KvmRfb,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        Gui_Windows_Terminal_Service = 597,
        Native = 598,
        VMRC = 599,
        VNC = 600,
        VNCSSL = 601,
        // 035 PIM: another spelling of SOL
        IPMI_OPEN_SOL = SOL,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// コントローラ種別を表します。
    /// </summary>

    public enum ControllerType : int
    {
        /// <summary>
        /// 不明を表します。
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// PCiバスを表します。
        /// </summary>

        Pci = 1,

        /// <summary>
        /// IDEコントローラを表します。
        /// </summary>

        Ide = 2,

        /// <summary>
        /// Scsiコントローラを表します。
        /// </summary>

        Scsi = 3,

        /// <summary>
        /// Sataコントローラを表します。
        /// </summary>

        Sata = 4,
        IDE = Ide,
        SCSI = Scsi,
        virtio = 5,
        // 036 VM builders: a local disk's controller
        LocalDisk = 233,
        // 028 KVM provider: an unset controller follows the system disk (Default); Virtio/VirtIBlk respell virtio, VirtScsi/VirtioScsi the SCSI bus
        Default = Unknown,
        Virtio = virtio,
        VirtIBlk = virtio,
        VirtScsi = Scsi,
        VirtioScsi = Scsi,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        All = 630,
        Automatic = 631,
        FirstClass = 632,
        None = Unknown,
        NotApplicable = 634,
        PCI = Pci,
        SAS = 635,
        SATA = Sata,
        Serial = 636,
        TALTANOR = 637,
        Virtual = 638,
        ide = Ide,
        none = Unknown,
        pci = Pci,
        sata = Sata,
        scsi = Scsi,
        virtualIDEController = Ide,
        virtualSATAController = Sata,
        virtualSCSIController = Scsi,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// CPU使用率取得方式
    /// </summary>

    public enum CpuUsageTarget : int
    {

        /// <summary>
        /// 取得対象なしを表します。
        /// </summary>

        None = 0,

        /// <summary>
        /// 論理CPU全体の合計使用率(タスクマネージャ相当)を表します。
        /// </summary>

        Total = 1,

        /// <summary>
        /// 物理コア毎の使用率を表します。
        /// </summary>

        Core = 2,

        /// <summary>
        /// 論理コア毎の使用率を表します。
        /// </summary>

        Thread = 3,

        /// <summary>
        /// VmwareGuestDemandの値を表します。
        /// </summary>

        GuestDemand = 4,

        // 028 KVM provider: the host's total
        Host = Total,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        HostCpuDemand = 551,
        HostCpuRequest = 552,
        VM = 553,
        VMHost = 554,
    }
}
namespace ZenvoNor
{
	/// <summary>
	/// Defines VM's Custom Property Type.
	/// </summary>
	[Flags]
	public enum CustomPropertyType : int
	{
		/// <summary>
		/// Indicates no type.
		/// </summary>
		None = 0,

        /// <summary>
        /// Active Command Variable.
        /// </summary>
        CommandVariable = 1,

		/// <summary>
		/// Bit 1. Flag values must stay powers of two so they can be combined with CommandVariable
		/// and the reserved bits.
		/// </summary>
		Virtualization = 2,

		/// <summary>
		/// For Preserved.
		/// </summary>
		Reserved3 = 4,

		/// <summary>
		/// For Preserved.
		/// </summary>
		Reserved4 = 8,

		/// <summary>
		/// For Preserved.
		/// </summary>
		Reserved5 = 16,

		/// <summary>
		/// For Preserved.
		/// </summary>
		Reserved6 = 32,

		/// <summary>
		/// For Preserved.
		/// </summary>
		Reserved7 = 64,

		/// <summary>
		/// For Preserved.
		/// </summary>
		Reserved8 = 128,
		// The KVM provider's (028) properties of its network devices, on a reserved bit nothing else uses.
		Extended = Reserved3,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values on free bits
        Custom = 65536,
        Machine = 131072,
        MachineStatic = 262144,
        SystemData = 524288,
        Text = 1048576,
		// 053 server set: names of another version that the connector's operations read
		CustomSetting = 0x2000, // free bit 13
		ExportProperty = 512, // free bit 9
		General = 1024, // free bit 10
		Local = 0x4000, // free bit 14
		Manager = 0x8000, // free bit 15
	    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
	    Configured = 0x100,  // free bit 8
	    Software = 0x800,  // free bit 11
	    template = 0x1000,  // free bit 12
	    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
	    SystemSettings = 0x200000,  // free bit 21 (bit 13 is CustomSetting)
	    // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
	    Dpm = 0x400000, // free bit 22
	    // 022 parts: members of another version
	    All = 0x00800000, // free bit 23
	    VmCloud = 0x01000000, // free bit 24
	}
}
namespace ZenvoNor
{
    /// <summary>
    /// Specifies CMDB datastore file type.
    /// </summary>

    public enum DatastoreFileType : int
    {
        /// <summary>
        /// Specifies unknown type.
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// Specifies folder.
        /// </summary>

        Folder = 1,

        /// <summary>
        /// Specifies file.
        /// </summary>

        File = 2,

        /// <summary>
        /// Specifies virtual hard disk.
        /// </summary>

        VirtualDisk = 3,

        /// <summary>
        /// Specifies floppy disk image.
        /// </summary>

        FloppyImage = 9,

        /// <summary>
        /// Specifies ISO 9660 disk image.
        /// </summary>

        IsoImage = 10,

        /// <summary>
        /// Specifies virtual machine configuration file.
        /// </summary>

        VmConfig = 11,

        /// <summary>
        /// Specifies virtual hard disk.
        /// </summary>

        [Obsolete("VirtualDiskを使ってください。")]
        VmDisk = 12,

        /// <summary>
        /// Specifies virtual machine log file.
        /// </summary>

        VmLog = 13,

        /// <summary>
        /// Specifies VMware BIOS data file.
        /// </summary>

        VmNvram = 14,

        /// <summary>
        /// Specifies virtual machine status data file.
        /// </summary>

        VmSnapshot = 15,

        /// <summary>
        /// Highest value. 4 to 8 are unused between VirtualDisk and FloppyImage.
        /// </summary>
        TemplateConfig = 16,

        // The KVM provider's names (028): other spellings of the members above.
        Directory = Folder,
        Normal = File,
        DiskFile = VirtualDisk,
        FloppyFile = FloppyImage,
        IsoFile = IsoImage,
        // 036 VM builders: other names of IsoImage and VirtualDisk
        ImageFile = IsoImage,
        VirtualDiskFile = VirtualDisk,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        DIFFERENCING_VHD = 767,
        DIR = Directory,
        DatastoreFile = File,
        Disk = VmDisk,
        ISO = IsoFile,
        Log = VmLog,
        Machine = VmConfig,
        Nvram = VmNvram,
        OTHER = 768,
        Snapshot = VmSnapshot,
        Template = TemplateConfig,
        VHD = VirtualDisk,
        VMCX = VmConfig,
        VM_SAVED_STATE = 769,
        Virtualdisk = VirtualDisk,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Specifies dedicated status.
    /// </summary>

    public enum DedicatedStatus : int
    {

        /// <summary>
        /// Dedicated status is in unknown state.
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// Dedicated status is off.
        /// </summary>

        Off = 1,

        /// <summary>
        ///  Dedicated status is on.
        /// </summary>

        On = 2,
        // 022 parts: members of another version
        Dedicated = 859,
        Model = 860,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// 	Specify Antecedent and Dependent
    /// </summary>

    public enum Dependency : int
    {
        /// <summary>
        /// Dependent
        /// </summary>

        Dependent = 0,

        /// <summary>
        /// Antecedent
        /// </summary>

        Antecedent = 1,
        BelongTarget = 2,
        // Another version's spelling (008 Node): the direct dependents
        Direct = Dependent,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        ChildOnly = 216,
        Lower = 217,
        None = 218,
        Parent = 219,
        ParentOnly = 220,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// 操作の依存関係がある場合の依存関係の定義です。
    /// </summary>

    [Flags]
    public enum DependencyOperationType : int
    {

        /// <summary>
        /// OpenManager にて依存関係の機能をサポート対象外としています。
        /// </summary>

        None = 0x00,

        /// <summary>
        /// OpenManager にて依存関係の機能をサポート対象外としています。
        /// </summary>

        Unknown = 0x00,

        /// <summary>
        /// OpenManager にて依存関係の機能をサポート対象外としています。
        /// </summary>

        Startup = 0x01,

        /// <summary>
        /// OpenManager にて依存関係の機能をサポート対象外としています。
        /// </summary>

        Shutdown = 0x02,

        /// <summary>
        /// OpenManager にて依存関係の機能をサポート対象外としています。
        /// </summary>

        Reboot = 0x04,

        /// <summary>
        /// OpenManager にて依存関係の機能をサポート対象外としています。
        /// </summary>

        Evacuate = 0x08,

        /// <summary>
        /// OpenManager にて依存関係の機能をサポート対象外としています。
        /// </summary>

        All = Startup + Shutdown + Reboot + Evacuate,
        // 030 placement: Start is another spelling of Startup; migration and failover dependencies take
        // the free bits 4, 5 and 6
        Start = Startup,
        Migrate = 0x10,
        Failover = 0x20,
        FailoverStartup = 0x40,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Machine deploy file/folder(you executed process) target limit.
    /// </summary>

    public enum DeployFileType : int
    {

        /// <summary>
        /// Never select
        /// </summary>

        None = 0,

        /// <summary>
        /// Only transfer to target machine.
        /// </summary>

        TransferToTarget = 1,

        /// <summary>
        /// Only transfer from target machine.
        /// </summary>

        TransferFromTarget = 2,

        /// <summary>
        /// Only execute process on target machine.
        /// </summary>

        ExecuteProcess = 3,

        /// <summary>
        /// Deploy to target machine (the web console's deploy-only setting).
        /// </summary>

        Deploy = 4,

        /// <summary>
        /// Deploy to target machine and execute it (the web console's deploy-and-execute setting).
        /// </summary>

        DeployAndExecute = 5,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        Configure = 492,
        Execute = 493,
        Executive = 494,
        Transfer = 495,
    }
}
namespace ZenvoNor
{
	/// <summary>
	/// ディスクのマッピング先デバイスの種別を表します。
	/// </summary>

	public enum DeviceMappingType : int
	{
		/// <summary>
		/// 不明を表します。
		/// </summary>

		Unknown = 0,

		/// <summary>
		/// 0～
		/// </summary>

		Other = 1,

		/// <summary>
		/// 1～
		/// </summary>

		ClientDevice = 2,

		/// <summary>
		/// 2～
		/// </summary>

		HostDevice = 3,

		/// <summary>
		/// 3～
		/// </summary>

		ClientFileMapping = 4,

		/// <summary>
		/// 4～
		/// </summary>

		HostFileMapping = 5,
		// Another version's name of Unknown (the shell).
		None = Unknown,
	}
}
namespace ZenvoNor
{
    /// <summary>
    /// Diagnosis target database type.
    /// </summary>

    public enum DiagnoseDatabaseType : int
    {
        /// <summary>
        /// Product informations.
        /// </summary>

        ProductEdition = 0,

        /// <summary>
        /// Database recovery setting.
        /// </summary>

        RecoveryModel = 1,

        /// <summary>
        /// The member name is used as written. Renaming it would change the text produced by
        /// ToString and Enum.Parse.
        /// </summary>
        TrasactionLogSize = 2,

        /// <summary>
        /// Last diagnosis kind. New kinds should take the next free number.
        /// </summary>
        IndexFragmentation = 3,
        ChangeProductEdition = 4,
        ChangeRecoveryModel = 5,
        ChangeTransactionLog = 6,
        OccurrenceIndexFragmentation = 7,
        // Warning kinds of another version (027 MaintenanceCmdb writes them to the OS event log).
        Data = 512,
        Log = 513,
    }

}
namespace ZenvoNor
{
    /// <summary>
    /// Specifies event execute mode.
    /// </summary>

    public enum DisableEventType : int
    {

        /// <summary>
        /// When event occurred, notify message to all 
        /// subscribers.
        /// </summary>

        Enable = 0,

        /// <summary>
        /// When event occurred, record message to 
        /// event history.
        /// </summary>

        OnlyRecordingLog = 1,

        /// <summary>
        /// When event occurred, anytime do nothing.
        /// </summary>

        Disable = 2

    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Specifies resource access status.
    /// </summary>

    public enum DiskAccessStatus : int
    {

        /// <summary>
        /// Zero is the default for an unset field, so an uninitialised status reads as Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Sequential statuses. New ones should be appended so existing numbers keep their meaning.
        /// </summary>
        Available = 1,

        /// <summary>
        /// Sequential status, between Available and SharedResourceNotAvailable.
        /// </summary>
        NotAvailable = 2,

        /// <summary>
        /// Sequential status, between NotAvailable and PathFailure.
        /// </summary>
        SharedResourceNotAvailable = 3,

        /// <summary>
        /// Highest current value. The next new status would be 5.
        /// </summary>
        PathFailure = 4,
        // 028 KVM provider: another name of Available
        Normal = Available,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        ACCESS_AVAILABLE = Available,
        ACCESS_NG = NotAvailable,
        AVAILABLE = Available,
        ConnectOnly = 124,
        Deny = 125,
        Error = 126,
        NG = NotAvailable,
        NORMAL = Normal,
        OK = Available,
        Success = Available,
        UNAVAILABLE = NotAvailable,
        UNKNOWN = Unknown,
        WARN_SHARED_RESOURCE_NOT_AVAILABLE = SharedResourceNotAvailable,
        WRITE_ERROR = 127,
        // 022 parts: members of another version
        Bussy = 894,
        Failure = 895,
        NotCompatible = 896,
        Ok = OK,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// ディスクの削除方式を表します
    /// </summary>

    public enum DiskMoveOption : int
    {
        /// <summary>
        /// 取得対象なし。
        /// </summary>

        None,

        /// <summary>
        /// 操作なし。
        /// </summary>

        NoAction,

        /// <summary>
        /// 他のデータストアにデータ移行。
        /// </summary>

        EvacuateAllData,

        /// <summary>
        /// 他のデータストアに必要なデータのみ移行。
        /// </summary>

        EnsureAccessibility,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        MoveAllOrFail = 856,
        MoveData = 857,
        MoveNothing = 858,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Virtual Disk Type.
    /// </summary>
    [Flags]
    public enum DiskType : int
    {
        /// <summary>
        /// Specifies no type.
        /// </summary>
        None = 0,

        /// <summary>
        /// Specifies unknown type.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// VMware VMDK.
        /// </summary>
        Vmdk = 1,

        /// <summary>
        /// Hyper-V VHD.
        /// </summary>
        Vhd = 2,

        /// <summary>
        /// Raw data.
        /// </summary>
        Raw = 4,

        /// <summary>
        /// Format bits take values 1 to 64, provisioning and placement bits take 4096 and up, and
        /// 128, 1024 and 2048 are unused. Bits from different groups combine, for example Vmdk |
        /// Thin | SystemDisk = 1 + 4096 + 1048576 = 1052673.
        /// </summary>
        Lvm = 8,

        /// <summary>
        /// One of the format bits in the low range.
        /// </summary>
        Qcow = 16,

        /// <summary>
        /// One of the format bits in the low range.
        /// </summary>
        Qcow2 = 32,

        /// <summary>
        /// RAWファイルとして保存する。
        /// </summary>
        RawFile = 64,

        /// <summary>
        /// FC ディスク アレイで使用可能な物理またはパーティション化されていないディスク、あるいは iSCSI を含むリモート ファイル (DataStore).
        /// </summary>
        DataStore = 256,

        /// <summary>
        /// VMware ESX サーバー上の仮想マシンから物理ストレージ サブシステムへの直接アクセスが可能となる、特殊なマッピング ファイルにより管理されたデータ ストア
        /// </summary>
        Rdm = 512,

        /// <summary>
        /// Specifies thin provisioning.
        /// </summary>
        Thin = 4096,

        /// <summary>
        /// Specifies thick provisioning.
        /// </summary>
        Thick = 8192,

        /// <summary>
        /// Specifies differencing disk (subtraction).
        /// </summary>
        Differencing = 16384,

        /// <summary>
        /// Temporarily disables generation of VM snapshots and saved states.
        /// This prevents rolling back the disk changes.
        /// </summary>
        Independent_RW = 32768,

        /// <summary>
        /// Make disk changes permanent, but disables generation of VM 
        /// snapshots and saved states.
        /// This prevents rolling back the disk changes.
        /// </summary>
        Independent_RO = 65536,

        /// <summary>
        /// Virtual compatibility RDM.
        /// </summary>
        Raw_Virtual = 131072,

        /// <summary>
        /// Physical compatibility RDM.
        /// </summary>
        Raw_Physical = 262144,

        /// <summary>
        /// Specifies system disk.
        /// </summary>
        SystemDisk = 1048576,

        /// <summary>
        /// Specifies extended disk.
        /// </summary>
        ExtendedDisk = 2097152,

        /// <summary>
        /// Another spelling of ExtendedDisk (031's OVF import).
        /// </summary>
        ExpandedDisk = ExtendedDisk,

        /// <summary>
        /// For VVOL.
        /// </summary>
        Vvol = 4194304,

        /// <summary>
        /// For VSAN.
        /// </summary>
        Vsan = 8388608,

        /// <summary>
        /// Boot Image.
        /// </summary>
        LX = 16777216,

        /// <summary>
        /// Base Image of snapshot.
        /// </summary>
        WN = 33554432,

        /// <summary>
        /// Difference Image of snapshot.
        /// </summary>
        WG = 67108864,

        /// <summary>
        /// Common Area.
        /// </summary>
        NX = 134217728,

        /// <summary>
        /// Meta.
        /// </summary>
        META = 268435456,
        FIXED_DISK = 536870912,
        Data = 1073741824,
        Location = 128,
        Lun = 1024,
        RawDiskMask = Raw | Rdm | Raw_Virtual | Raw_Physical,
        Shared = 2048,
        System = 524288,
        /// <summary>
        /// A partition that a machine boots from over the SAN: bit 31, the one bit no other member uses.
        /// </summary>
        SanBoot = unchecked((int)0x80000000),
        // The KVM provider's names (028): other spellings of the members above.
        LVM = Lvm,
        RAW = Raw,
        QCOW = Qcow,
        QCOW2 = Qcow2,
        VMDK = Vmdk,
        DIFFERENCING_DISK = Differencing,
        THIN_PROVISIONING_DISK = Thin,
        SYSTEM = System,
        // No bit is left for the KVM provider's (028) directory storage pool, its default pool and a
        // non-system (application) disk: combinations that no other member has. A directory pool is a
        // DataStore at a Location; an application disk carries both data-disk bits.
        DIR = DataStore | Location,
        DEFAULT = Location | Shared,
        APPLICATION = Data | ExtendedDisk,
        // 036 VM builders: APP is another name of APPLICATION; the other disk roles of a VM are combinations of the role bits that no other member has
        APP = APPLICATION,
        VM = SystemDisk | Location,
        SNAPSHOT1 = System | Shared,
        SNAPSHOT2 = SystemDisk | Shared,
        SNAPSHOT3 = ExtendedDisk | Shared,
        BOOT_SOURCE = SanBoot | SystemDisk,
        OTHER = Data | Shared,
        // 036 ResourceUtility: another spelling of DataStore
        Datastore = DataStore,
        // 028 KVM provider: THICK_PROVISIONING, Storage_pool respell Thick and DataStore; the clone and replica roles of a disk are combinations that no other member has, ReplicaMask their union
        THICK_PROVISIONING = Thick,
        Storage_pool = DataStore,
        LinkedClone = Differencing | Location,
        FullClone = Thick | Location,
        MasterReplica = Differencing | Lun,
        CommonReplica = Differencing | Shared,
        GoldenMaster = Thick | Lun,
        ProvisioningOverlay = Differencing | System,
        ReplicaMask = LinkedClone | FullClone | MasterReplica | CommonReplica | GoldenMaster,
        Virtual = Vmdk | Vhd,
        // 028 KVM provider: a partition attached to a driver or on demand, combinations with the last bit that no other member has
        AttachedToDriver = SanBoot | Location,
        AttachedOnDemand = SanBoot | Shared,
        // 030 placement: other spellings of DataStore and SystemDisk
        OperatingSystem = SystemDisk,
        OSDisk = SystemDisk,
        // 040 ReportManager: another spelling of DataStore
        VMDataStore = DataStore,
        // 050 NetApp provider: another spelling of Unknown
        UNKNOWN = Unknown,
        // 050 SeldaTor provider: NONE and TYPE_UNDEF are no type; the LD attributes of another version take, as no bit is left,
        // combinations of the platform-type bits (LX, WN, WG, NX, META, FIXED_DISK) that no other member has, the masks their unions; the multipath option is Vvol | Vsan
        TYPE_UNDEF = None,
        BOOT = LX | WN,
        SWAP = LX | WG,
        CONF = WN | WG,
        VOLUME_TYPE_MASK = LX | WN | WG,
        FC_RAID5 = NX | META,
        FC_RAID6 = NX | FIXED_DISK,
        FC_RAID10 = META | FIXED_DISK,
        ValidMask = VOLUME_TYPE_MASK | NX | META | FIXED_DISK,
        MultiPathOption = Vvol | Vsan,
        // 057 VMware provider (VirtualDiskObject): vSphere's spellings of the members above; the shell (048) writes
        // "persistent" as Independent_RW and "nonpersistent" as Independent_RO; a disk at unit 0 boots, another disk there makes this one an extended disk
        none = None,
        vmdk = Vmdk,
        rdm = Rdm,
        physicalMode = Raw_Physical,
        virtualMode = Raw_Virtual,
        childDisk = Differencing,
        thinDisk = Thin,
        thickDisk = Thick,
        independent_persistent = Independent_RW,
        independent_nonpersistent = Independent_RO,
        boot = SystemDisk,
        firstDisk = ExtendedDisk,
        virtualVolumes = Vvol,
        vsan = Vsan,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values (no bit is left: combinations that no other member has)
        BasicDisk = Vmdk | Raw,
        Boot = boot,
        COS = Vmdk | Lvm,
        Child = Differencing,
        Common = Shared,
        DataDisk = ExtendedDisk,
        Delta = Differencing,
        DeltaDisk = Differencing,
        DestTypeMask = Vmdk | Qcow,
        DiskTypeMask = Vmdk | Qcow2,
        Dummy = Vmdk | RawFile,
        Dynamic = Thin,
        ExclusionPhysicalDisk = Raw_Physical,
        ExclusionVirtualDisk = Raw_Virtual,
        FileStore = DataStore,
        Fixed = Thick,
        HostDevice = Raw_Physical,
        Independent = Independent_RW|Independent_RO,
        Lazyzeroed = Thick,
        Linear = Vmdk | Location,
        Local = Vmdk | DataStore,
        LogicalDisk = Lun,
        NoManage = Vmdk | Rdm,
        OSType = SystemDisk,
        PassThroughDisk = Raw_Physical,
        PhysicalDrive = Raw_Physical,
        PhysicalDriveIndependentPersistentReadOnly = Raw_Physical|Independent_RO,
        PhysicalDriveIndependentPersistentReadWrite = Raw_Physical|Independent_RW,
        PhysicalDriveIndependentPersistentVirtual = Raw_Virtual|Independent_RW,
        PreAllocated = Thick,
        PrimaryPartition = Vmdk | Lun,
        RDH = Vmdk | Shared,
        RDH_NOT_PASS_THROUGH = Vmdk | Thin,
        RDH_PASS_THROUGH = Vmdk | Thick,
        RDM = Rdm,
        RawDeviceMapping = Rdm,
        RdmPhysical = Raw_Physical,
        SR = DataStore,
        SYSTEM_DISK = SystemDisk,
        SharedPhysicalDisk = Raw_Physical|Shared,
        ThinProvision = Thin,
        VMDiskFile = Vhd,
        VMFS = DataStore,
        VMwareRdm = Rdm,
        VSAN = Vsan,
        VVOL = Vvol,
        VirtualDisk = Virtual,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        IndependentNonpersistent = independent_nonpersistent,
        IndependentPersistent = independent_persistent,
        ThinAllocateMode = Thin,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        thick = Thick,
        thin = Thin,
        // 053 server set: names of another version that the connector's operations read
        DiskTypeRDMLun = Rdm,
        DiskTypeVMDisk = Vmdk,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        DiskPartition = 0x60000000,  // unused combination of bits 30 and 29
        NONE = None,
        NORMALL_USING_DISK = 0x50000000,  // unused combination of bits 30 and 28
        RESTORE = 0x48000000,  // unused combination of bits 30 and 27
        TEMPLATE = 0x44000000,  // unused combination of bits 30 and 26
        ThinPoolVolume = 0x42000000,  // unused combination of bits 30 and 25
        ThinProvisioning = 0x41000000,  // unused combination of bits 30 and 24
        VMDatastore = DataStore,  // the VM providers' datastores are DataStore (VMFS)
        // 022 parts: other versions' spellings of members above
        _NONE_ = None,
        // 053 server: another version's datastore kinds (FileSystem and VMFileSystem respell DataStore and VMDatastore; VmfsExtended and VmIso on unused combinations of bits 28/22 and 30/21)
        FileSystem = DataStore,
        VMFileSystem = VMDatastore,
        VmfsExtended = 0x10400000,
        VmIso = 0x40200000,
        // 022 parts: members of another version
        AtaFf = 0x40400000, // unused combination (bits 22 and 30)
        BOOT_NOT = 0x40100000, // unused combination (bits 20 and 30)
        BootableDisk32bit = 0x40080000, // unused combination (bits 19 and 30)
        BootableDisk64bit = 0x40040000, // unused combination (bits 18 and 30)
        FatFf = 0x40020000, // unused combination (bits 17 and 30)
        HfsFf = 0x40010000, // unused combination (bits 16 and 30)
        LinuxFf = 0x24000000, // unused combination (bits 26 and 29)
        MbrPartition = 0x22000000, // unused combination (bits 25 and 29)
        NotSet = 0x21000000, // unused combination (bits 24 and 29)
        NtfsFf = 0x20800000, // unused combination (bits 23 and 29)
        RawDeviceMappings = 0x20400000, // unused combination (bits 22 and 29)
        RawDeviceMappingsDiskMapping = 0x20200000, // unused combination (bits 21 and 29)
        RawDeviceMappingsDiskMappingRawCache = 0x20100000, // unused combination (bits 20 and 29)
        RawDeviceMappingsDiskMappingVirtualSan = 0x20080000, // unused combination (bits 19 and 29)
        SolarisSlice = 0x20040000, // unused combination (bits 18 and 29)
        SwapFf = 0x20020000, // unused combination (bits 17 and 29)
        VxFsFf = 0x20010000, // unused combination (bits 16 and 29)
        // 022 parts: member of another version (a partition's type: DiskPartition.Type is a DiskType)
        ClusterA = 0x14000000, // unused combination (bits 26 and 28)
        // 050 Clarix provider: a LUN of a RAID group (registered in the CMDB as it is); no bit is left, a combination that no other member has
        FMVHD = Thick | Shared,
        // 050 SMI-S provider: a masking's platform named by its disk format (VMWare, HyperV); UsePool and VIRTUAL_VOLUME a thinly provisioned volume,
        // THICK_VOLUME a thick one; a snapshot's destination volume is a combination that no other member has
        VMWare = Vmdk,
        HyperV = Vhd,
        UsePool = Thin,
        VIRTUAL_VOLUME = Thin,
        THICK_VOLUME = Thick,
        SnapshotDestinationVolume = Thin | Shared,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// ディスクボリュームの種別を表現します。
    /// </summary>

    public enum DiskVolumeType : int
    {

        /// <summary>
        /// 不明。
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// VOLUME。
        /// </summary>

        Volume = 1,

        /// <summary>
        /// エクステンジロジカルディスク。
        /// </summary>

        Ld = 2,

        /// <summary>
        /// 物理ディスク。
        /// </summary>

        PhysicalDisk = 3,

        /// <summary>
        /// Sequential volume kinds. New kinds should take the next free number.
        /// </summary>
        VirtualDisk = 4,

        /// <summary>
        /// Highest current volume kind. The next new kind would be 6.
        /// </summary>
        OpticalDrive = 5,

        Rdm = 6,
        // The KVM provider's volume kinds (028): a device and a partition (a pool's volume).
        Device = 7,
        DEVICE = Device,
        PARTITION = 8,
        // Other versions' names used by the storage providers (050).
        RawDevice = Rdm,
        // 036 VM builders: another name of Unknown
        Undefined = Unknown,
        // 036 ResourceUtility: a virtual disk group
        VdiskGroup = 208,
        // 050 NetApp provider: another spelling of Volume
        Normal = Volume,
        // 050 SeldaTor provider: its volumes are logical disks (LDs)
        DASD = Ld,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        Disk = 477,
        Local = 478,
        LogicalUnit = 479,
        Physical = 480,
        Physical_CDDrive = 481,
        RawDisk = 482,
        VMDK = 483,
        Virtual = 484,
        XenDiskVolume = 485,
        XenVirtualMachine = 486,
        // 053 server set: names of another version that the connector's operations read
        PhysicLun = 709,
        StorageSan = 710,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        HostAttachStorage = 688,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        StoragePool = 954,
        // 053 server: another version's network volume
        Network = 1391,
        // 022 parts: members of another version
        Iscsi = 1407,
        Nas = 1408,
        StorageServer = 1409,
        SystemVolume = 1410,
        // 050 Clarix provider: a LUN bound on the array
        Dynamic = 1187,
        // 050 SMI-S provider: another spelling of Volume
        SimpleVolume = Volume,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// OSドメインの種別
    /// </summary>

    public enum DomainType : int
    {

        /// <summary>
        /// 不明
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// ワークグループ
        /// </summary>

        WorkGroup = 1,

        /// <summary>
        /// ドメイン
        /// </summary>

        Domain = 2,

        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        CreateComputerAccount = 849,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        None = Unknown,
        Workgroup = WorkGroup,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// 電源切断方式
    /// </summary>

    [Flags]
    public enum ESMEventType : int
    {

        /// <summary>
        /// Specifies others type.
        /// </summary>

        Other = 0,

        /// <summary>
        /// ESMによってリセットを受けた場合
        /// </summary>

        ESMShutdown = 0x1,

        /// <summary>
        /// CPU温度異常検出時に回復不可検出情報が生成された場合
        /// </summary>

        CPUAssert = 0x2,

        /// <summary>
        /// メモリー温度異常検出時に回復不可検出情報が生成された場合
        /// </summary>

        MemoryAssert = 0x4

    }
}
namespace ZenvoNor
{
    /// <summary>
    /// 製品バージョン情報
    /// Enum must be a bit flag field(2^n).
    /// </summary>

    [Flags]
    public enum EditionLicense : int
    {

        /// <summary>
        /// 都度課金
        /// 利用可能
        /// ・有償最上位デザイン版。
        /// ・体験版フロントエンドシステム化版。
        /// ・体験版デザイン版。
        /// ・体験版ミドルウェア版。
        /// </summary>

        None = 0x00,

        /// <summary>
        /// 試供品。
        /// 利用可能
        /// ・試供品フロントエンドシステム化版。
        /// ・試供品デザイン版。
        /// ・試供品ミドルウェア版。
        /// Drop on next generation.
        /// </summary>

        Unknown = 0x00,

        /// <summary>
        /// ＶＰＣＣ製品のスターターキット製品
        /// Drop on next generation.
        /// </summary>

        VpccStarter = 0x01,

        /// <summary>
        /// ＶＰＣＣ製品のスタンダード製品
        /// Drop on next generation.
        /// </summary>

        VpccStandard = 0x02,

        /// <summary>
        /// 都度課金
        /// 利用可能
        /// ・フロントエンドシステム化版。
        /// ・体験版基本版。
        /// </summary>

        Basic = 0x04,

        /// <summary>
        /// 有償上位版
        /// 利用可能
        /// ・デザイン版。
        /// </summary>

        Standard = 0x08,

        /// <summary>
        /// 有償最上位版
        /// </summary>

        Enterprise = 0x10,

        /// <summary>
        /// 試用版
        /// Drop on next generation.
        /// </summary>

        Core = 0x20,

        /// <summary>
        /// 有償
        /// 利用可能。
        /// ・ミドルウェア版。
        /// </summary>

        Essential = 0x40,

        CALTETIXPro = 128,
        VPC = 256,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// リソース状態の集計条件に使用する要素情報
    /// </summary>

    public enum ElementType : int
    {
        /// <summary>
        /// Values run without gaps from 0 to 131. Add new element kinds at the end so existing
        /// numbers keep their meaning.
        /// </summary>
        Unknown = 0,

        AccessControl = 1,

        AccessLink = 2,

        Acl = 3,

        DevicePort = 4,

        DeviceRouting = 5,

        DeviceVlan = 6,

        DiskArray = 7,

        DiskController = 8,

        DiskPartition = 9,

        DiskVolume = 10,

        DomainDefinition = 11,

        Duplicate = 12,

        EventAction = 13,

        EventActionParameter = 14,

        EventHistory = 15,

        ExtendedParameter = 16,

        GeneralParameter = 17,

        InstalledSoftware = 18,

        IpAddressDefinition = 19,

        License = 20,

        LinkAggregation = 21,

        LoadBalancerGroup = 22,

        Machine = 23,

        MachineDetail = 24,

        ManagementLogHistory = 25,

        Manager = 26,

        NameServerDefinition = 27,

        NetworkDevice = 28,

        NicTeaming = 29,

        Parts = 30,

        PartsGroup = 31,

        PhysicalGroup = 32,

        Policy = 33,

        PolicyAction = 34,

        PolicyParameters = 35,

        PolicySetting = 36,

        Scenario = 37,

        ScenarioImage = 38,

        ServerDefinition = 39,

        ServerGroup = 40,

        Tag = 41,

        UserAccount = 42,

        VirtualNetworkDefinition = 43,

        VlanGroup = 44,

        VolumeGroup = 45,

        PlacementRestriction = 46,

        BatchCollector = 47,

        MachineAccount = 48,

        Protocol = 49,

        DeployHistory = 50,

        SmartGroupCondition = 51,

        TagCloud = 52,

        Sensor = 53,

        SensorGroup = 54,

        MachineSettings = 55,

        MachineProfile = 56,

        ComputerSystemProfile = 57,

        ResourceAllocationBase = 58,

        NetworkProfile = 59,

        StorageProfile = 60,

        HardwarePartsStatus = 61,

        HardwarePartsStatusHistory = 62,

        DatastoreSetting = 63,

        Network = 64,

        VlanDefinition = 65,

        PrivateVlan = 66,

        NetworkSetting = 67,

        ResourcePoolCompound = 68,

        ResourcePool = 69,

        ResourcePoolSetting = 70,

        OperationTarget = 71,

        CustomProfile = 72,

        OsCustomDefinition = 73,

        NetworkCustomDefinition = 74,

        FirstLogonCommand = 75,

        MonitoringProfile = 76,

        MonitoringSetting = 77,

        Role = 78,

        Privilege = 79,

        NotSupportedFeature = 80,

        AliveMonitoringDefinition = 81,

        MachineProfileSetting = 82,

        OsCustomSetting = 83,

        OrganizedDefinition = 84,

        IpAddressPool = 85,

        IpAddressRange = 86,

        ScenarioAccessHistory = 87,

        ServiceProfile = 88,

        MachineAccessHistory = 89,

        DiskPartitionDetail = 90,

        LunSetting = 91,

        TrafficShapingPolicy = 92,

        ScenarioAssignment = 93,

        MonitoringThreshold = 94,

        StoragePool = 95,

        DiskVolumeDetail = 96,

        DiskArrayDetail = 97,

        DatastoreFile = 98,

        RestrictionGroup = 99,

        MachineConfiguration = 100,

        FirewallSetting = 101,

        FirewallProfile = 102,

        PacketFilteringProfile = 103,

        PacketFilteringRule = 104,

        AddressTranslationRule = 105,

        StorageTopology = 106,

        UserPrivileges = 107,

        ServerDependency = 108,

        VirtualTenantNetworkSetting = 109,

        VirtualBridgeDefinition = 110,

        VirtualTenantNetwork = 111,

        CustomProperty = 112,

        DependencySetting = 113,

        CustomSettingProfile = 114,

        DiskArrayPath = 115,

        LogicalDeviceInfo = 116,

        StoragePoolTagSummary = 117,

        DeployFilePermission = 118,

        RouterDefinition = 119,

        RoutingDefinition = 120,

        VirtualNetworkScope = 121,

        OverlayVlanSetting = 122,

        OsServiceSetting = 123,

        OsServiceProfile = 124,

        AccountProfile = 125,

        CustomObject = 126,

        CustomObjectNode = 127,

        CustomObjectParam = 128,

		NetworkTopology = 129,

		ServerDependencyInfo = 130,

        BackupRestoreOptionDetail = 131,
        // 053 UniversalConnectorServer: another version's name of no element (an authority check on the system itself); an alias of Unknown, so GetValues loops skip it
        DISABLE = Unknown,
        // 053 server: another version's element kinds that a switch of the connector keeps apart from the built ones; no model or DAO of their own (Transaction skips them)
        MasterProfile = 732,
        MasterMachine = 733,
        VirtualMachineServer = 734,
        Software = 735,
        Service = 736,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Encryption Types
    /// </summary>

    public enum Encryption : int
    {
        /// <summary>
        /// Unknown
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// None
        /// </summary>

        None = 1,

        /// <summary>
        /// AES
        /// </summary>

        AES = 2,

        /// <summary>
        /// CBC
        /// </summary>

        CBC = 3,

        /// <summary>
        /// DES
        /// </summary>

        DES = 4,

        /// <summary>
        /// RC4
        /// </summary>

        RC4 = 5

    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Indicator of End Point Type.
    /// </summary>

    public enum EndPointType : int
    {
        /// <summary>
        /// Unknown
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// Windows
        /// </summary>

        Windows = 1,

        /// <summary>
        /// Linux
        /// </summary>

        Linux = 2,

        /// <summary>
        /// ESX
        /// </summary>

        ESX = 3,

        /// <summary>
        /// HP-UX
        /// </summary>

        HPUX = 4,

        /// <summary>
        /// XenServer
        /// </summary>

        Xen = 5,

        /// <summary>
        /// BMC
        /// </summary>

        BMC = 6,

        /// <summary>
        /// AMT
        /// </summary>

        AMT = 7
        ,
        // 035 PIM: a protocol checked through the BMC
        Pim = BMC
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Specilfies ethernet lane.
    /// </summary>

    public enum EthernetType : int
    {
        /// <summary>
        /// Specify unknwon lane.
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// Specify automatic resolution lane.
        /// </summary>

        Auto = 1,

        /// <summary>
        /// Specify 10Base.
        /// </summary>

        Ethernet = 2,

        /// <summary>
        /// Specify 100BaseX.
        /// </summary>

        FastEthernet = 3,

        /// <summary>
        /// Specify 1GbE.
        /// </summary>

        GigabitEthernet = 4,

        /// <summary>
        /// Specify 10GbE.
        /// </summary>

        TenGigabitEthernet = 5
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// イベントアクションのジョブの状態を表します。
    /// </summary>

    public enum EventActionStatus : int
    {
        /// <summary>
        /// Zero, the default for an unset field, reads as Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Job states are sequential. New states should be appended after Warning.
        /// </summary>
        BeforeStart = 1,

        /// <summary>
        /// Sequential job state.
        /// </summary>
        InProcess = 2,

        /// <summary>
        /// Sequential job state.
        /// </summary>
        Success = 3,

        /// <summary>
        /// Sequential job state.
        /// </summary>
        Failure = 4,

        /// <summary>
        /// Sequential job state.
        /// </summary>
        Cancel = 5,

        /// <summary>
        /// Sequential job state.
        /// </summary>
        AbnormalTermination = 6,

        /// <summary>
        /// Sequential job state.
        /// </summary>
        Warning = 7,

        /// <summary>
        /// Suspended job; the connector hands it out as Failure.
        /// </summary>
        Suspended = 8,

        Normal = 9,
        // 040 ReportManager: other spellings of Failure and Cancel; invalid and skipped actions of another version
        Failed = Failure,
        Canceled = Cancel,
        Invalid = 436,
        Skipped = 437,
        // 053 server set: names of another version that the connector's operations read
        Running = InProcess,
        Aborted = 265,
        // 053 server: another version's members the connector's operations read (aliases are other spellings of the built ones)
        Completed = Success,
        CompletedWithWarning = Warning,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// イベントカテゴリ定義
    /// </summary>

    public enum EventCategory : int
    {
        /// <summary>
        /// Zero, the default for an unset field, reads as Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Categories run without gaps from 1 to 39. New ones should be appended after 39.
        /// </summary>
        DiskRecoveryFail = 1,

        DiskReplaceFail = 2,

        DiskFail = 3,

        CpuLoadFail = 4,

        MemoryDegenerationFail = 5,

        MemoryFail = 6,

        CpuDegeneracyFail = 7,

        CpuFail = 8,

        TargetDown = 9,

        ServiceFail = 10,

        /// <summary>
        /// Recovery and failure categories are interleaved by number, not grouped, so no range
        /// check can separate them.
        /// </summary>
        TargetUp = 11,

        RecoveryFromDiskFail = 12,

        RecoveryFromCpuLoadFail = 13,

        RecoveryFromMemoryFail = 14,

        ClusterNodeDown = 15,

        ClusterLanFail = 16,

        CustomizedMachineNotification = 17,

        CustomizedGroupNotification = 18,

        VmServerNotification = 19,

        ShortageMemory = 20,

        RecoveryShortageMemory = 21,

        VmOptimizedPlacementNotification = 22,

        CpuTempFail = 23,

        RecoveryCpuTempFail = 24,

        PredictiveAlertChassisTempFail = 25,

        PredictiveAlertPowerUnitFail = 26,

        PredictiveAlertVoltageFail = 27,

        PredictiveAlertFanCoolingDeviceFail = 28,

        PredictiveAlertRecoveryChassisTempFail = 29,

        PredictiveAlertRecoveryPowerUnitFail = 30,

        PredictiveAlertRecoveryVoltageFail = 31,

        PredictiveAlertRecoveryFanCoolingDeviceFail = 32,

        ClusterNodeUp = 33,

        ClusterLanRecovery = 34,

        NonRecoverableFanCoolingDevice = 35,

        NonRecoverableChassisTemp = 36,

        NonRecoverableVoltage = 37,

        BmcTargetDown = 38,

        /// <summary>
        /// Highest current category.
        /// </summary>
        BmcTargetUp = 39,

        // Operation log entries of the trap receiver (046).
        HARDWARE = 40,
        // Another version's category (025 XmlSerializers)
        Detail = 337,
        // 030 placement: a resource pool's warning event
        Warning = 461,
        // Categories of the event settings of another version (027 PolicyUtility).
        UNDEFINED = 641,
        SYSTEM_MONITOR = 642,
        ALIVE_MONITOR = 643,
        STATUS_MONITOR = 644,
        LAYER_MONITOR = 645,
        ETC = 646,
        EVENT_HISTORY = 647,
        // 053 UniversalConnectorHost: the edited category of an event catalog entry of another version
        SoftwareFailure = 1163,
        // Another version's categories of configuration changes (042 ResourceEventAnalyzer)
        Configuration = 1517,
        Configuration_bmc = 1518,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        CSVAbundant = 1881,
        CSVScarce = 1882,
        NWDown = 1883,
        NWUp = 1884,
        NodeDown = 1885,
        NodeUp = 1886,
        None = 1887,
        VMFail = 1888,
        VMOnline = 1889,
        // 035 PIM provider: other versions' names (BMC events are the BmcTarget ones)
        OTHERS = 2371,
        BmcDead = BmcTargetDown,
        BmcAlive = BmcTargetUp,
        WARNING = Warning,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// イベントフィルタの項目
    /// </summary>

    public enum EventFilterType : int
    {
        /// <summary>
        /// Zero, the default for an unset filter, reads as Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Same number as ConditionTargetType.ProviderType, so a value can be cast between the two
        /// enums. Changing either side breaks that match.
        /// </summary>
        ProviderType = 603,

        /// <summary>
        /// Same number as ConditionTargetType.JobStatus.
        /// </summary>
        JobStatus = 602,

        /// <summary>
        /// Same number as ConditionTargetType.Confirmed.
        /// </summary>
        Confirmed = 604
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// Management log history level.
    /// </summary>

    public enum EventHistoryLevel : int
    {
        /// <summary>
        /// Specifies fatal type message.
        /// </summary>

        Fatal = -3,

        /// <summary>
        /// Specifies error type message.
        /// </summary>

        Error = -2,

        /// <summary>
        /// Specifies warning type message.
        /// </summary>

        Warning = -1,

        /// <summary>
        /// Specifies normal type message.
        /// </summary>

        Normal = 0,

        /// <summary>
        /// Specifies detail type message.
        /// </summary>

        Detail = 1,

        /// <summary>
        /// Specifies trace type message.
        /// </summary>

        Trace = 2,
        /// <summary>
        /// A message for the caller of the API (another version's level).
        /// </summary>
        API = 3,
        // 036 VM builders: Default is another name of Normal; a notice kept out of the history, below
        // every level (053's event list keeps the histories above it)
        Default = Normal,
        HistoryLevelNone = -4,
        // 028 KVM provider: a notice written only as an entry (its Info, Information and WARNING are the spellings below)
        EntryOnly = 208,
        // Levels of another version (002/003/005/027/032 job engine); spellings of an existing
        // level take its value.
        ERROR = Error,
        WARN = Warning,
        DETAIL = Detail,
        CONFIRM_WARN = 411,
        INFO = 412,
        Info = INFO,
        INFORMATION = INFO,
        Information = INFO,
        INFORMATIONAL = INFO,
        情報 = INFO,
        DEBUG = 413,
        Notice = 414,
        Skip = 415,
        EventHistory = 416,
        NotApplicable = 417,
        Failed = 418,
        InfomationOnly = 419,
        INFORMATIONAL2 = 420,
        // Other versions' names used by the providers (021/033/045/054).
        WARNING = Warning,
        Critical = 517,
        Severe = 518,
        Failure = 519,
        ALL = 520,
        // Other versions' names used by the storage providers (050).
        Warn_S = Warning,
        // 030 placement: other spellings of INFO, Warning and DEBUG; None is a notice kept out of the history
        Informational = INFO,
        info = INFO,
        Warn = Warning,
        warning = Warning,
        Debug = DEBUG,
        None = HistoryLevelNone,
        // 030 placement: the level of a notice given without one
        Invalid = 621,
        // 035 alive monitoring: another spelling of Normal; Result, the level an operation's record is opened with
        NORMAL = Normal,
        Result = 734,
        // 053 UniversalConnector: another spelling of Notice
        NOTICE = Notice,
        // 030 placement: other spellings of the ordinary (Normal) and detail levels
        Common = Normal,
        Success = Normal,
        CommonItem = Detail,
        // 050 NetApp provider: a notice kept out of the history (debug log only)
        DEBUG_ONLY = HistoryLevelNone,
        // 050 SeldaTor provider: another spelling of Notice
        Notify = Notice,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        ALWAYS = 1215,
        Always = ALWAYS,
        DetailWarning = 1216,
        Exception = 1217,
        IGNORABLE = 1218,
        Low = 1219,
        Serious = 1220,
        SkippedButWarned = 1221,
        SystemProvider = 1222,
        Unknown = 1223,
        Unspecified = 1224,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        All = ALL,
        // 053 server set: names of another version that the connector's operations read
        ERROR_USER = 880,
        Fine = 1063,
        IgnoreLogging = 1064,
        Middle = 1065,
        NormalTermination = 1066,
        Operation = 1067,
        Popup = 1068,
        ServiceLevel1 = 1069,
        Standard = 1070,
        USER = 1071,
        Verbose = 890,
        WARNING_USER = 1072,
        // 053 server set: names of another version that the connector's operations read
        MANAGEMENT = 1062,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        APIIO = 881,
        APPLICATION = 882,
        Abort = 883,
        ActError = 884,
        Action = 885,
        ActionOrder = 886,
        Event = 887,
        EventFailureWarning = 888,
        FileOnly = 889,
        Full = 891,
        GENERAL = 892,
        High = 893,
        Hisotry = 894,
        HostLevel = 895,
        IMPORTANT = 896,
        Important = IMPORTANT,
        MuchImport = 899,
        Nothing = 900,
        PROCESS_START = 902,
        ProcessNormal = 903,
        RequiredOutput = 904,
        Resource = 905,
        SUCCESS = 906,
        StandardOutput = 908,
        Unimportant = 909,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        NotSpecified = Unspecified,
        MessageEvent = 1700,
        Off = 1701,
        PageAdmin = 1702,
        Warning1 = 1703,
        // 022 parts: other versions' spellings of members above
        CRITICAL = Critical,
        NONE = None,
        // 035 PIM: the level an out-of-band connector's notice is given with
        Auto = 1744,
        Warming = Warning,
        // 022 parts: members of another version
        ADVISORY = 1925,
        Easy = 1926,
        Fin = 1927,
        INFWarning_If_No_Operation = 1928,
        NotDisplay = 1929,
        TypeUnKnown = 1930,
        VMServer = 1931,
        W = 1932,
        WarnNonDialog = 1933,
        WarningStatus = 1934,
        // 050 Clarix provider: a notice that hands on data (a bound LUN's name and number)
        Data = 1543,
        // 050 SMI-S provider: a storage profile that is set wrongly (neither allocated nor released)
        MISCONFIG = 1544,
    }

}
namespace ZenvoNor
{
    /// <summary>
    /// Identifier type.
    /// </summary>

    public enum EventHistoryNumberType : int
    {
        /// <summary>
        /// Unknown type.
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// Resource event.
        /// </summary>

        ResourceEvent = 1,

        /// <summary>
        /// Universal Connector event.
        /// </summary>

        UniversalConnectorEvent = 2,

        /// <summary>
        /// System Service event.
        /// </summary>

        SystemServiceEvent = 3,

        // Machine events (SNMP traps, PETs) of the trap receiver (046).
        MACHINE_NUMBER = 4,
        // Events of the job scheduler's workers (027 ScheduleEvent), another version's type.
        Job = 431,
        // Provider events that the universal connector (053) numbers for its operations.
        ProviderEvent = 437,
        // Another version's type (025 IndicationUtility): an indication's notice
        NotifyEvHs = 688,
        // 035 alive monitoring: an operation's record
        Operation = 947,
        // 040 ReportManager: the histories numbered by an event (resource events) and by a job (connector operations)
        EventNumber = ResourceEvent,
        JobNumber = UniversalConnectorEvent,
        // 053 server set: names of another version that the connector's operations read
        None = Unknown,
        Event = 1813,
        System = 1814,
        UserOperation = 1815,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        Provider = ProviderEvent,
        // 035 PIM provider's event history records
        EVENT_HISTORY = 2372,
    }

}
namespace ZenvoNor
{
    /// <summary>
    /// 資源更新イベントの通知元
    /// </summary>

    [Flags]
    public enum EventHistoryProviderIdType : int
    {
        /// <summary>
        /// 不明なプロバイダから送信されたイベント
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// VMwareプロバイダ
        /// </summary>

        VMwareProvider = 1,

        /// <summary>
        /// standalone-esx-Provider
        /// </summary>

        StandaloneEsxProvider = 1 << 1,

        /// <summary>
        /// Hyper-Vプロバイダ
        /// </summary>

        HyperVProvider = 1 << 2,

        /// <summary>
        /// VM最適配置プロバイダ
        /// </summary>

        OptimizedPlacement = 1 << 3,

        /// <summary>
        /// ServerViewM将のSystemMonitorから送信されたイベント
        /// </summary>

        SystemMonitorEvent = 1 << 4,

        /// <summary>
        /// ServerViewM将のSystemMonitorから送信された性能情報
        /// </summary>

        SystemMonitorPerf = 1 << 5,

        /// <summary>
        /// OOBプロバイダ
        /// </summary>

        OobManagement = 1 << 6,


        /// <summary>
        /// トラッププロバイダ
        /// </summary>

        VendorSpecificSNMPTrap = 1 << 7,

        /// <summary>
        /// OS死活監視プロバイダ
        /// </summary>

        AliveMonitor = 1 << 8,

        /// <summary>
        /// OOBプロバイダ
        /// </summary>

        Indication = 1 << 9,

        /// <summary>
        /// BMC死活監視プロバイダ
        /// </summary>

        BmcAliveMonitor = 1 << 10,

        /// <summary>
        /// その他
        /// </summary>

        Others = 1 << 30,

        // The trap receiver's (046) names: its SNMP traps are the vendor specific ones (bit 8),
        // and received PETs get a bit of their own.
        SnmpTrap = VendorSpecificSNMPTrap,
        TrapEvent = VendorSpecificSNMPTrap,
        Reserved_Size8 = VendorSpecificSNMPTrap,
        Pet = 1 << 11,
        // Event history providers of another version (027 PolicyUtility), free bits.
        ALIVEMONITOR = 1 << 20,
        SNMPTRAP = 1 << 21,
        WINDOWSEVENTLOG = 1 << 22,
        VMWARE = 1 << 23,
        ESMPRO_ESXI = 1 << 24,
        HYPERVISOR = 1 << 25
        ,
        // 035 alive monitoring providers, free bits
        AliveMonitorProvider = 1 << 26,
        PeriodicalAliveMonitor = 1 << 27,
        // 035 PIM provider and its BMC alive monitor: free bits
        PROVIDER_PIM = 1 << 17,
        PeriodicalBmcAliveMonitor = 1 << 18,
        // 035 PIM: another spelling of PROVIDER_PIM
        Pim = PROVIDER_PIM,
        // 061 web console: another version's name of Unknown
        None = Unknown,
    }

}
namespace ZenvoNor
{
    /// <summary>
    /// Iteration situation.
    /// </summary>

    [Flags]
    public enum EventHistorySituation : int
    {
        /// <summary>
        /// Unknown.
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// Specifies finished iteration.
        /// </summary>

        Finished = 1,

        /// <summary>
        /// Specifies start iteration.
        /// </summary>

        Started = 1 << 1,

        /// <summary>
        /// Specifies completed iteration.
        /// </summary>

        Completed = 1 << 2,

        /// <summary>
        /// Specifies warning iteration.
        /// </summary>

        Warning = 1 << 3,

        /// <summary>
        /// Specifies error iteration.
        /// </summary>

        Failed = 1 << 4,
        // 040 ReportManager: another spelling of Completed; a canceled job (new bit 0x20)
        Success = Completed,
        Canceled = 1 << 5,
        // 061 web console: another version's name of Unknown
        None = Unknown,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// イベントポリシーの状態
    /// </summary>

    public enum EventPolicyStatus : int
    {
        /// <summary>
        /// 不明
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// 全て無効
        /// </summary>

        Off = 1,

        /// <summary>
        /// 一部有効
        /// </summary>

        Partial = 2,

        /// <summary>
        /// 全て有効
        /// </summary>

        On = 3,
        Error = 4,
        NA = 5,
        None = Unknown,
        // Another version's status (008 Node)
        Campus = 305,
        // 036 VM builders: other names of On and NA
        ProtectedByDefault = On,
        Unprotectable = NA,
        // 035 alive monitoring: another name of On
        Enable = On,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        CfgChanged = 1133,
        Inhibit = 1134,
        InhibitAfterMaintenance = 1135,
        Monitor = 1136,
        // 022 power control parts: another version's statuses (the state a power operation leaves the machine in)
        PowerOn = 671,
        PowerOff = 672,
        Stayed = 673,
        Leaving = 674,
        ResumeSynchronize = 675,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        Effected = On,
        Executing = 792,
        Idle = 793,
        // 035 PIM: another spelling of On (events forwarded)
        EventForward = On,
        Ineffect = Off,
        MANAGED = On,
        MaintenanceMode = 794,
        NotRequired = NA,
        PoweringOff = 795,
        StopedForMigrate = 796,
        UNMANAGED = Off,
        Undefined = Unknown,
        Valid = On,
        registered = On,
        unregisterED = Off,
        // 053 server: another version's members the connector's operations read (aliases are other spellings of the built ones)
        Invalid = 1759,
        // 022 parts: members of another version
        Isolated = 1473,
        Normal = 1474,
        UpdateReservation = 1475,
        UserSetting = 1476,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// リソース操作の実行状態を表します。
    /// </summary>

    public enum ExecuteStatus : int
    {

        /// <summary>
        /// 活動状態ではないか、取得できない状態です。
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// 待機状態
        /// </summary>

        Wait = 1,

        /// <summary>
        /// 実行中
        /// </summary>

        InProcess = 2,

        /// <summary>
        /// 中断
        /// </summary>

        Abort = 3,
        // 007 ExecuteStatus condition (another version)
        Unserviceable = 9,
        Operational = 10,

        Running = InProcess,
        Completed = 4,
        Failed = 5,
        Normal = 6,
        Starting = 7,
        StartupError = 8,
        // Another version's state: an install by a loop of sequences failed (005 LoopProcess).
        InstallFailed = 267,
        // Another version's name of Unknown (the shell).
        None = Unknown,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        Executing = 886,
        // 022 parts: other versions' spellings of InProcess, Completed, Abort and Failed
        Inprocess = InProcess,
        RUNNING = InProcess,
        PROCESSING = InProcess,
        Processing = InProcess,
        COMPLETED = Completed,
        ABORT = Abort,
        FAILED = Failed,
        // 030 placement: another spelling of Abort
        AbortSequence = Abort,
        // 022 parts: members of another version
        ABNORMAL_TERMINATION = 1261,
        EXECUTING_WORK = 1262,
        Error = 1263,
        Execute = 1264,
        Finish = 1265,
        Model = 1266,
        NORMAL_TERMINATION = 1267,
        Normaly = 1268,
        NotExecute = 1269,
        Operating = 1270,
        Setup = 1271,
    }

}
namespace ZenvoNor
{
    /// <summary>
    /// Fixed key strings for extended parameters. Being const, their values are copied into callers
    /// at compile time, so a change needs those callers rebuilt.
    /// </summary>
    public static class ExtendedParameterKey
    {
        /// <summary>
        /// Key text is "VirtualMachine". It matches only if the stored key uses exactly this text.
        /// </summary>
        public const string CorrespondingVM = "VirtualMachine";
        public const string CorrespondingScenario = "VMScenario";
        public const string VMwareCustomize = "VMwareCustomize";
    }
}
namespace ZenvoNor
{
	/// <summary>
	/// Member names are matched, ignoring case, against the Type attribute of the Format nodes in
	/// the format XML file. Renaming a member stops its node from being found, and lookups then
	/// fall back to Default.
	/// </summary>
	public enum FileExtensionType : int
	{
		/// <summary>
		/// Specifies no type.
		/// </summary>
		Other = 0,

		/// <summary>
		/// Specifies OVF Format.
		/// </summary>
		Ovf = 1,

		/// <summary>
		/// Specifies OVA Format.
		/// </summary>
		Ova = 2,

		/// <summary>
		/// Specifies Hyper-V Vhd Format.
		/// </summary>
		Vhd = 3,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        ESXi = 510,
        OVA = Ova,
        OVF = Ovf,
        Others = 511,
        VMMachineDefaultVHD = 512,
        mesvm = 513,
		// 053 server set: another version's name of Other (no import: the console and the shell send Other)
		Undefined = Other,
		// 022 parts: members of another version
		SPARSE = 663,
		UNDEFINED = Undefined,
		VMDK = 664,
	}
}
namespace ZenvoNor
{
    /// <summary>
    /// ファイルシステムを表します。
    /// </summary>

    public enum FileSystemType : int
    {
        /// <summary>
        /// 不明なファイルシステムを表します。
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// Rawファイルシステムを表します。
        /// </summary>

        Raw = 1,

        /// <summary>
        /// NTFSファイルシステムを表します。
        /// </summary>

        Ntfs = 2,

        /// <summary>
        /// FATファイルシステムを表します。
        /// </summary>

        Fat = 3,

        /// <summary>
        /// UFSファイルシステムを表します。
        /// </summary>

        Ufs = 4,

        /// <summary>
        /// EXT2ファイルシステムを表します。
        /// </summary>

        Ext2 = 5,

        /// <summary>
        /// VXFSファイルシステムを表します。
        /// </summary>

        Vxfs = 6,

        /// <summary>
        /// GedasファイルシステムではないVXFSのCFSファイルシステムを表します。
        /// </summary>

        Cfs = 7,

        /// <summary>
        /// VMWareで使用されているVmdkファイルシステム(専用ISO含む)を表します。
        /// </summary>

        Vmdk = 8,

        /// <summary>
        /// Hyper-Vで使用されているVhdファイルシステム(専用ISO含む)を表します。
        /// </summary>

        Vhd = 9,

        /// <summary>
        /// FCディスクアレイ上のディスクあるいはパーティションなしのディスク、iSCSIを含むリモートファイルを表します。
        /// </summary>

        Datastore = 10,

        /// <summary>
        /// Datastoreで使われるNFSを表します。
        /// </summary>

        Nfs = 11,

        /// <summary>
        /// Iso9660ファイルシステムを表します。
        /// </summary>

        Iso = 12,

        /// <summary>
        /// Datastoreで使われるCifsを表します。
        /// </summary>

        Cifs = 13,

        /// <summary>
        /// VVOLを表します。
        /// </summary>

        Vvol = 14,

        /// <summary>
        /// VSANを表します。
        /// </summary>

        Vsan = 15,
        // The KVM provider's names (028): RAW, VMDK, UNKNOWN and ISO_9660 are other spellings of the
        // members above; DIR is a directory storage pool.
        RAW = Raw,
        VMDK = Vmdk,
        UNKNOWN = Unknown,
        ISO_9660 = Iso,
        DIR = 16,
        // 036 VM builders: another name of Iso
        ISOFS = Iso,
        // 028 KVM provider: another spelling of Nfs
        nfs = Nfs,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        Auto = 227,
        Cifs_unspecified = Cifs,
        CommonInternetFileSystem = Cifs,
        ISOFileFileSystem = Iso,
        IsofsUdfCd = Iso,
        Local = 228,
        NFS = Nfs,
        NFS41 = 229,
        NTFS = Ntfs,
        Swap = 230,
        Undefined = Unknown,
        VMDiskFileSystem = Vhd,
        VMFS = Datastore,
        VSAN = Vsan,
        VVOL = Vvol,
        VmfsRaw = Raw,
        XenLocalVolume = 231,
        XenSharedVolume = 232,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        VSan = Vsan,
        VVol = Vvol,
        Vmfs = VMFS,
    }
}
namespace ZenvoNor
{
	/// <summary>
	/// IaaS Disk Format Types.
	/// </summary>
	/// <remarks>
	/// DiskImageType is included by disk formattype.
	/// </remarks>

	public enum FormatType : int
	{
		/// <summary>
		/// Specifies no format
		/// </summary>

		None = 0,

		/// <summary>
		/// Specifies unknown.
		/// </summary>

		Unknown = 0,

		/// <summary>
		/// Specifies Hyper-V vhd format.
		/// </summary>

		Vhd = 1,

		/// <summary>
		/// Specifies VMware vmdk format.
		/// </summary>

		Vmdk = 2,

		/// <summary>
		///	Specifies VMware lbr format.
		/// </summary>

		Lbr = 3,

		/// <summary>
		/// Specifies VMware raw format.
		/// </summary>

		Raw = 4,

		/// <summary>
		///	Specifies VMware  lvm format.
		/// </summary>

		Lvm = 5,

		/// <summary>
		/// Specifies KVM qcow format.
		/// </summary>

		Qcow = 6,

		/// <summary>
		///	Specifies KVM  qcow2 format.
		/// </summary>

		Qcow2 = 7,
		// 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
		DpmImage = 307,
		// 022 parts: other versions' spellings of members above
		NONE = None,
		// 022 parts: members of another version
		EXT3 = 734,
		FAT = 735,
		HFS = 736,
		NTFS = 737,
		SWAP = 738,
		VXFS = 739,
	}
}
namespace ZenvoNor
{
    /// <summary>
    /// Translate Options.
    /// </summary>

    public enum ForwardType : int
    {
        /// <summary>
        /// No translation.
        /// </summary>

        None = 0,

        /// <summary>
        /// MAC address translation.
        /// </summary>

        Mat = 1,

        /// <summary>
        /// Network address translation.
        /// </summary>

        Nat = 2,
        // Other versions' names of the members above.
        Route = Mat,
        Masq = Nat,
        // Other versions' names used by the providers (021/033/045/054).
        Masquerade = Nat,
        Routing = Mat,
        TunnelMode = 347,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// ネットワーク機能の種別を表します。
    /// </summary>

    [Flags]
    public enum FunctionType : int
    {

        /// <summary>
        /// 機能が確定していないことを表します。
        /// </summary>

        None = 0x00,

        /// <summary>
        /// 機能が不明であることを表します。
        /// </summary>

        Unknown = 0x00,

        /// <summary>
        /// VLANを表します。
        /// </summary>

        Vlan = 0x01,

        /// <summary>
        /// パケットフィルタリングを表します。
        /// </summary>

        Acl = 0x02,

        /// <summary>
        /// ロードバランスのリアルサーバ機能を表します。
        /// </summary>

        LoadBalance = 0x4,

        /// <summary>
        /// ロードバランスのLinuxVirtualServer機能を表します。
        /// </summary>

        LinuxVirtualServer = 0x8,

        /// <summary>
        /// ロードバランスのIntersec-VMLB(InternetSecuirty-VmwareLB)を表します。
        /// </summary>

        InterSecVmlb = 0x10,

        /// <summary>
        /// iptablesを表します。
        /// </summary>

        Iptables = 0x20,
        NATTraversal = 64,
        // Other versions' names of the members above.
        LVS = LinuxVirtualServer,
        InterSec = InterSecVmlb,
        SUB_LOADBALANCER_IVM = InterSecVmlb,
        /// <summary>
        /// No type set yet (a controller before its device type is known).
        /// </summary>
        Invalid = 0x80,
        // Other versions' names used by the providers (021/033/045/054). (new bits 0x100-0x800)
        InterSecVMLB = InterSecVmlb,
        SoftwareLoadBalancer = 0x100,
        SLB = SoftwareLoadBalancer,
        NoLimitedLicense = 0x200,
        TrialLicense = 0x400,
        SLBInteropID = NoLimitedLicense,
        SLBInteropKEY = TrialLicense,
        Firewall = 0x800,
        // Other versions' names used by the network providers (029).
        LAYER_2 = Vlan,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values on free bits
        Client = 16384,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        LoadBalancer = 0x1000,  // free bit 12
        Server = 0x2000,  // free bit 13
        // 053 server: another version's switch functions (storage and management control, free bits 15 and 16)
        StorageControl = 0x8000,
        ManagementControl = 0x10000,
        // Other versions' names used by the NetvisorPro provider (029).
        LoadBalancing = LoadBalance,
    }
}
namespace ZenvoNor
{
	/// <summary>
	/// ハードウェアライセンスの一覧
	/// </summary>
	[Flags]
	public enum HardwareLicense : int
	{
		/// <summary>
		/// ライセンスなし。
		/// </summary>
		None = 0,

		/// <summary>
		/// Hardwareライセンス
		/// </summary>
		VmsSocket = 1,

		/// <summary>
		/// 差分クローンライセンス
		/// </summary>
		DiffClone = 2,

		/// <summary>
		/// Bit 2. New licences should take the next power of two, 8, so values can still be
		/// combined.
		/// </summary>
		SoftwareLoadBalancer = 4,
		NetworkDevice = 8,
		Vms = 16,
	    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
	    Firewall = 0x20,  // free bit 5
	    Sigma = 0x40,  // free bit 6
	    Space = 0x80,  // free bit 7
	    // 061 web console: another version's name of None (OptionLicenses also names its zero None and Unknown)
	    Unknown = None,
	    // 022 parts: members of another version
	    VmServer = 0x00000100, // free bit 8
	}
}
namespace ZenvoNor
{
    /// <summary>
    /// Specifies parts state.
    /// </summary>

    public enum HardwarePartsState : int
    {
        /// <summary>
        /// State is unknown.
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// Running in normal.
        /// </summary>

        Ready = 1,

        /// <summary>
        /// Running in some decreased state.
        /// </summary>

        Degraded_Conditional = 2,

        /// <summary>
        /// No problem, but deteriorates.
        /// </summary>

        Degraded = 3,

        /// <summary>
        /// Now usability is lowered.
        /// </summary>

        Faulted = 4,

        /// <summary>
        /// State cannot be verified, usability is lowered.
        /// </summary>

        Investigate = 5,

        /// <summary>
        /// DIMM error(SMBIOS only).
        /// </summary>

        Invalid = 6,

        // Another version's states (008 HardwarePartsStatus/HardwarePartsStatusSetting).
        None = 437,
        Normal = 438,
        Fail = 439,
        Fatal = 440,
        NotDefined = 441,
        UtilityShutdown = 442,
        // 028 KVM provider: other names of NotDefined, Degraded and Faulted
        Undefined = NotDefined,
        Warn = Degraded,
        Error = Faulted,
        // 035 alive monitoring: ping/port answers and the alive monitoring state of another version
        STATE_UNKNOWN = Unknown,
        Alive = 733,
        Unalive = 734,
        STATE_VALID = 735,
        STATE_INVALID = 736,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        CompletelyUnknown = 1507,
        FailPrediction = 1508,
        Failed = Fail,
        HardwarePartsStateIdle = 1509,
        HardwarePartsStateUnknown = Unknown,
        NG = Error,
        NORMAL = Normal,
        Null = None,
        OK = Normal,
        UNKNOWN = Unknown,
        WARNING = Warn,
        error = Error,
        normal = Normal,
        others = 1510,
        unknown = Unknown,
        // 035 PIM provider: other spellings, and a part that is not monitored
        Fault = Faulted,
        UnKnown = Unknown,
        NotMonitoring = 1611,
        // 022 parts: members of another version
        NotMount = 2276,
    }
}
namespace ZenvoNor
{
	/// <summary>
	/// Hardware状態の名称を定義する。
	/// Snmptrapのcategory名の先頭に付加される名称
	/// ※ここに追加する名称は最後に追加するようにしてください（実機登録済みユーザの資産を変更してしまうため）。
	/// </summary>
	public enum HardwarePartsStatusName : int
	{
		/// <summary>
		/// その他。
		/// </summary>
		Other = 0,

		/// <summary>
		/// 温度。
		/// </summary>
		Temperature = 1,

		/// <summary>
		/// 電圧。
		/// </summary>
		Voltage = 2,

		/// <summary>
		/// 電流。
		/// </summary>
		Current = 3,

		/// <summary>
		/// ファン。
		/// </summary>
		Fan = 4,

		/// <summary>
		/// 筐体保護センサー。
		/// </summary>
		PhysicalSecurity_ChassisIntrusion = 5,

		/// <summary>
		/// プラットフォームセキュリティ違反検出センサー。
		/// </summary>
		PlatformSecurityViolationAttempt = 6,

		/// <summary>
		/// プロセッサ。
		/// </summary>
		Processor = 7,

		/// <summary>
		/// 電力ユニット情報。
		/// </summary>
		PowerSupply = 8,

		/// <summary>
		/// 電力ユニット。
		/// </summary>
		PowerUnit = 9,

		/// <summary>
		/// CoolingDevice。
		/// </summary>
		CoolingDevice = 10,

		/// <summary>
		/// その他の値単位センサー。
		/// </summary>
		OtherUnitsBasedSensor = 11,

		/// <summary>
		/// メモリ診断エラー情報。
		/// </summary>
		Memory = 12,

		/// <summary>
		/// Driveスロット/ベイ。
		/// </summary>
		DriveSlot_Bay = 13,

		/// <summary>
		/// POST Memory Resize。
		/// </summary>
		POSTMemoryResize = 14,

		/// <summary>
		/// POST Errors。
		/// </summary>
		POSTError = 15,

		/// <summary>
		/// Event logging。
		/// </summary>
		EventLogging = 16,

		/// <summary>
		/// Watch dog1。
		/// </summary>
		Watchdog1 = 17,

		/// <summary>
		/// システムイベントログ。
		/// </summary>
		SystemEvent = 18,

		/// <summary>
		/// Critical interrupt。
		/// </summary>
		CriticalInterrupt = 19,

		/// <summary>
		/// Button/Switches。
		/// </summary>
		ButtonSwitch = 20,

		/// <summary>
		/// Module/Board(存在検出)。
		/// </summary>
		ModuleBoard_Missing = 21,

		/// <summary>
		/// Microcontroller/Coprocessor。
		/// </summary>
		Microcontroller_Coprocessor = 22,

		/// <summary>
		/// AddinCard。
		/// </summary>
		AddinCard = 23,

		/// <summary>
		/// FRU/シャーシ情報。
		/// </summary>
		Chassis = 24,

		/// <summary>
		/// Chip Set。
		/// </summary>
		ChipSet = 25,

		/// <summary>
		/// Other FRU。
		/// </summary>
		OtherFRU = 26,

		/// <summary>
		/// Cable/Interconnect。
		/// </summary>
		CableInterconnect = 27,

		/// <summary>
		/// Terminator。
		/// </summary>
		Terminator = 28,

		/// <summary>
		/// System Boot/Restart Initiated。
		/// </summary>
		SystemBootInitiated = 29,

		/// <summary>
		/// Boot Error。
		/// </summary>
		BootError = 30,

		/// <summary>
		/// OS Boot。
		/// </summary>
		OSBoot = 31,

		/// <summary>
		/// OS Stop/Shut down。
		/// </summary>
		OSCriticalStop = 32,

		/// <summary>
		/// SlotConnector。
		/// </summary>
		SlotConnector = 33,

		/// <summary>
		/// System ACPI Power State。
		/// </summary>
		SystemACPIPowerState = 34,

		/// <summary>
		/// Watchdog Timer。
		/// </summary>
		WatchdogTimer = 35,

		/// <summary>
		/// Flat Alert。
		/// </summary>
		PlatformAlert = 36,

		/// <summary>
		/// Entity Presence。
		/// </summary>
		EntityPresenceInformation = 37,

		/// <summary>
		/// Monitor ASIC/IC。
		/// </summary>
		Monitor_ASIC_IC = 38,

		/// <summary>
		/// LAN。
		/// </summary>
		LAN = 39,

		/// <summary>
		/// Management Subsystem Health。
		/// </summary>
		ManagementSubsystemHealth = 40,

		/// <summary>
		/// Battery Voltage。
		/// </summary>
		Battery = 41,

		/// <summary>
		/// Session Audit。
		/// </summary>
		Session = 42,

		/// <summary>
		/// Version Change。
		/// </summary>
		VersionChange = 43,

		/// <summary>
		/// FRU状態。
		/// </summary>
		FRUState = 44,

		/// <summary>
		/// OEM Sensor。
		/// </summary>
		OEMSensor = 45,

		/// <summary>
		/// クラスタLAN情報(類似情報を併記)。
		/// </summary>
		ClusterLan = 46,

		/// <summary>
		/// クラスタノード情報(類似情報を併記)。
		/// </summary>
		ClusterNode = 47,

		/// <summary>
		/// コネクション状態。
		/// </summary>
		ConnectionState = 48,

		/// <summary>
		/// CPU障害情報(類似情報を併記)。
		/// </summary>
		Cpu = 49,

		/// <summary>
		/// CPU使用率状態(類似情報を併記)。
		/// </summary>
		CpuUsage = 50,

		/// <summary>
		/// CPU縮退情報(類似情報を併記)。
		/// </summary>
		CpuDegeneracy = 51,

		/// <summary>
		/// CPU負荷情報(類似情報を併記)。
		/// </summary>
		CpuLoad = 52,

		/// <summary>
		/// 稼働状態（ノード全体）。
		/// </summary>
		DeadOrAlive = 53,

		/// <summary>
		/// Disk障害情報(類似情報を併記)。
		/// </summary>
		Disk = 54,

		/// <summary>
		/// Diskリカバリ情報(類似情報を併記)。
		/// </summary>
		DiskRecovery = 55,

		/// <summary>
		/// Diskリプレース回復情報(類似情報を併記)。
		/// </summary>
		DiskReplace = 56,

		/// <summary>
		/// HeartBeat。
		/// </summary>
		HeartbeatState = 57,

		/// <summary>
		/// Memory状態。
		/// </summary>
		MemoryUsage = 58,

		/// <summary>
		/// Memory縮退情報(類似情報を併記)。
		/// </summary>
		MemoryDegeneration = 59,

		/// <summary>
		/// ネットワーク状態。
		/// </summary>
		NetworkConnectivity = 60,

		/// <summary>
		/// NIC状態。
		/// </summary>
		NetworkInterface = 61,

		/// <summary>
		/// ノード情報（限定）。
		/// </summary>
		Node = 62,

		/// <summary>
		/// Power状態。
		/// </summary>
		PowerState = 63,

		/// <summary>
		/// 操作ログ。
		/// </summary>
		Resources_VM = 64,

		/// <summary>
		/// ストレージパス監視。
		/// </summary>
		StoragePathConnectivity = 65,

		/// <summary>
		/// ping。
		/// </summary>
		PingState = 66,

		/// <summary>
		/// Port死活。
		/// </summary>
		PortConnectivity = 67,

		/// <summary>
		/// サービス状態。
		/// </summary>
		AliveMonitoringState = 68,

		/// <summary>
		/// OS死活。
		/// </summary>
		OSStatus = 69,

		/// <summary>
		/// ディスク使用率。
		/// </summary>
		DiskAccess = 70,

		/// <summary>
		/// URUPhysicalDevice。
		/// </summary>
		URU_PhysicalDevice = 71,

		/// <summary>
		/// URULogicalDrive。
		/// </summary>
		URU_LogicalDrive = 72,

		/// <summary>
		/// URURaidController。
		/// </summary>
		URU_RaidController = 73,

		/// <summary>
		/// URUBattery。
		/// </summary>
		URU_Battery = 74,

		/// <summary>
		/// URUEnclosure。
		/// </summary>
		URU_Enclosure = 75,

		/// <summary>
		/// ESMによるシャットダウン。
		/// </summary>
		VMServer = 76,

		/// <summary>
		/// RMCPプロトコルによる稼働状態（システム全体）。
		/// </summary>
		RmcpPingState = 77,

		/// <summary>
		/// IPMIプロトコルによる電源状態。
		/// </summary>
		IpmiState = 78,

		/// <summary>
		/// BMC OS死活監視。
		/// </summary>
		BmcAliveMonitoringState = 79,
		// 035 BMC alive monitoring: other names of the RMCP ping and IPMI states
		BmcRmcp_Ping = RmcpPingState,
		BmcRmcp_Ipmi = IpmiState,
		// 036 VM CmdbController: a VM's status as its VM server reports it
		SingleVM = 516,

		// Another version's names (008 HardwarePartsStatus, Machine).
		None = 612,
		VM = 613,
		// 028 KVM provider: another name of OSStatus
		OS = OSStatus,
		// 035 alive monitoring: other names of PingState and AliveMonitoringState
		PingAlive = PingState,
		HardwarePartsStatus = AliveMonitoringState,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        DiskAccessStatus = 1455,
        HardwarePartsStatusNameHardwarePartsCPU = 1456,
        HardwarePartsStatusNameHardwarePartsEnvironment = 1457,
        HardwarePartsStatusNameHardwarePartsMemory = 1458,
        NON = Other,
        Null = Other,
        OsResponse = 1459,
        SERVER_CONNECTION = 1460,
        SERVER_CPU_USAGE = 1461,
        SERVER_MEMORY_USAGE = 1462,
        Unknown = Other,
        VMSDisk = 1463,
        VMSOS = 1464,
        // 035 PIM: other versions' spellings of the IPMI sensor types above
        PhysicalSecurity = PhysicalSecurity_ChassisIntrusion,
        OtherUnits_based = OtherUnitsBasedSensor,
        DriveSlotBay = DriveSlot_Bay,
        PostMemoryResize = POSTMemoryResize,
        SystemFirmwareProgress = POSTError,
        EventLoggingDisabled = EventLogging,
        ButtonSwith = ButtonSwitch,
        Module_Board = ModuleBoard_Missing,
        MicrocontrollerCoprocessor = Microcontroller_Coprocessor,
        OperatingSystemBoot = OSBoot,
        OperatingSystemStop = OSCriticalStop,
        Watchdog2 = WatchdogTimer,
        EntityPresence = EntityPresenceInformation,
        MonitorASIC_IC = Monitor_ASIC_IC,
        SessionAudit = Session,
        Peculiar = OEMSensor,
        PingStatus = PingState,
        PortStatus = PortConnectivity,
        BMC_PingStatus = RmcpPingState,
        // 035 PIM: the BMC's port check is its IPMI session
        BMC_PortStatus = IpmiState,
	}
}
namespace ZenvoNor
{
    /// <summary>
    /// 機器状態
    /// </summary>

    public enum HardwareStatus : int
    {

        /// <summary>
        /// 不明
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// 稼動中
        /// </summary>

        Ready = 1,

        /// <summary>
        /// 故障発生中
        /// </summary>

        Faulted = 2,

        /// <summary>
        /// ハードウェア稼動中、管理情報稼動中、ハードウェア警告発生中
        /// </summary>

        Degraded = 3,

        ConnectionError = 4,
        Default = 5,
        DoublingUp = 6,
        Fatal = 8,
        Mounted = 9,
        NA = 10,
        NonFatal = 11,
        NotMounted = 13,
        NotSet = 14,
        True = 15,
        Normal = Ready,
        Error = Faulted,
        Warning = Degraded,
        // 036 VM builders: a VM held for a server definition
        Hold = 348,
        // Another version's spellings (041 CustomObjectManagement)
        NORMAL = Normal,
        WARNING = Warning,
        FATAL = Fatal,
        UNKNOWN = Unknown,
        // 030 placement: other spellings of Ready, Faulted and Fatal
        OK = Ready,
        Fault = Faulted,
        Failure = Faulted,
        Broken = Faulted,
        FaultFreeze = Fatal,
        NotAvailable = NA,
        // 030 placement: a machine under maintenance
        Maintenance = 647,
        // 053 MachineUtility: another version's status
        Problem = 611,
        // 030 placement: a threshold status (another spelling of Degraded); a blocked machine of another version
        Threshold = Degraded,
        Blocked = 1163,
        // 050 NetApp provider: other spellings of Ready and Fatal
        ENABLE = Ready,
        Critical = Fatal,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        None = 1346,
        Other = 1347,
        // 053 server set: names of another version that the connector's operations read
        Fail = Faulted,
        SemiFailure = Degraded,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        Degrade = 1487,
        Prepared = 1489,
        // 053 server: another version's members the connector's operations read (aliases are other spellings of the built ones)
        Stopped = 2211,
        // 022 parts: members of another version
        PowerOff = 2290,
        Processing = 2291,
        intializing = 2292,
        // 050 Clarix provider: a misspelling of Degraded
        DEGARED = Degraded,
        // 050 SMI-S provider: another spelling of Ready
        Healthy = Ready,
    }
}
namespace ZenvoNor
{
    /// <summary>
    /// ネットワーク参照方式
    /// </summary>

    public enum HostnameType : int
    {

        /// <summary>
        /// 不明
        /// </summary>

        Unknown = 0,

        /// <summary>
        /// IPアドレス(IPv4)
        /// </summary>

        IPv4 = 1,

        /// <summary>
        /// IPアドレス(IPv6)
        /// </summary>

        IPv6 = 2,

        /// <summary>
        /// DNS名(完全修飾ドメイン名)
        /// </summary>

        FQDN = 3,

        /// <summary>
        /// DNS名
        /// </summary>

        HostName = 4,
        // 053 server set: names of another version that the connector's operations read
        IPv4Address = IPv4,
        IPv6Address = IPv6,
        // 035 BMC alive monitoring: other names of FQDN and HostName
        Domain = FQDN,
        Dispname = HostName,
        // 035 PIM: an address written as text or as bytes, which OutBandConnector parses (IPv4/IPv6)
        IPStr = IPv4,
        IPBin = IPv6,

        // 022 parts: members of another version
        DomainName = 854,
        IPAddress = 855,
        Name = 856,
        None = 857,
    }
}

using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using ZenvoNor.Model;
using ZenvoNor;
using PvmLogWrapper;
using System.Runtime.InteropServices;
using ZenvoNor.Concurrent;

namespace ZenvoNor
{
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// System Provisioning対象機器種類を定義する列挙型
    /// </summary>
	[Flags]
    public enum TALTANORSupportFeatures : int
    {
        /// <summary>
        /// Bits 0 through 20 are operations the machine supports, bits 21 through 27 are management
        /// components, and bits 28 through 31 are machine kinds, so a value combines one or more
        /// flags from each band.
        /// </summary>
        None = 0x00000000,
        PowerOn = 0x00000001,
        PowerOff = 0x00000002,
        Reset = 0x00000004,
        PowerCycle = 0x00000008,
        Startup = 0x00000010,
        Shutdown = 0x00000020,
        Reboot = 0x00000040,
        Suspend = 0x00000080,
        AcpiShutdown = 0x00000100,
        LED = 0x00000200,
        Dump = 0x00000400,
        InvestigateMachine = 0x00000800,
        RefreshMachine = 0x00001000,
        SensorConstruct = 0x00002000,
        Reserved14 = 0x00004000,
        Reserved15 = 0x00008000,
        Reserved16 = 0x00010000,
        Reserved17 = 0x00020000,
        Reserved18 = 0x00040000,
        Reserved19 = 0x00080000,
        Reserved20 = 0x00100000,
        /// <summary>
        /// This covers bits 0 through 20 (0x1FFFFF), so value &amp; FunctionMask keeps only the
        /// operation flags. For example, 0x10800003 &amp; FunctionMask gives PowerOn | PowerOff.
        /// </summary>
        FunctionMask = 0x001FFFFF,
        ESMPRO = 0x00200000,
        OOBManagement = 0x00400000,
        DPM = 0x00800000,
        VM = 0x01000000,
        Reserved25 = 0x02000000,
        Reserved26 = 0x04000000,
        Reserved27 = 0x08000000,
        /// <summary>
        /// This covers bits 21 through 27, so value &amp; ComponentMask keeps ESMPRO,
        /// OOBManagement, DPM and VM. The mask starts at 0x00200000, which is the next bit after
        /// FunctionMask.
        /// </summary>
        ComponentMask = 0x0FE00000,
        PhysicalMachine = 0x10000000,
        LogicalMachine = 0x20000000,
        VirtualMachine = 0x40000000,
        /// <summary>
        /// The unchecked cast is needed because 0x80000000 is outside the range of int, which is
        /// the underlying type. The resulting value is int.MinValue.
        /// </summary>
        Reserved31 = unchecked((int)0x80000000),
        /// <summary>
        /// This covers bits 28 through 31, so value &amp; MachineTypeMask keeps the machine kind.
        /// Because it includes the sign bit, the masked value is negative whenever Reserved31 is
        /// set.
        /// </summary>
        MachineTypeMask = unchecked((int)0xF0000000),
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// ScaleInModeを定義する列挙型
    /// </summary>
    public enum ScaleInMode
    {
        Force = 0,
        Weak,
        Normal,
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// シナリオ実行ポイントを定義する列挙型
    /// </summary>
    public enum ScenarioPoint
    {
        PreOnlineMachine,
        PreOnlineServerDef,
        OnlineGroup,
        DefaultOnlineServerDef,
        PostOnlineServerDef,
        PostOnlineMachine,
        PreOfflineMachine,
        PreOfflineServerDef,
        OfflineGroup,
        DefaultOfflineServerDef,
        PostOfflineServerDef,
        PostOfflineMachine,
        AfterShutdown,
        OnCreateReplicaVM,
        OnBackupImage,
        OnRestoreImage,
        OnApplyConfiguration,
        OnReleaseConfiguration,
        OnlineAtReplace,
        OnlineAtAssign,
        AfterDiskRecognized,
        /// <summary>
        /// Startup is given an explicit 21. The values before it count up from 0, so
        /// AfterDiskRecognized is 20 and Startup is the next value. Inserting a member above
        /// Startup would shift every value after the insertion point but leave Startup at 21.
        /// </summary>
        Startup = 21,
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// シナリオ設定ポリシーを定義する列挙型
    /// </summary>
    [Flags]
    public enum ScenarioPolicy
    {
        Unknown = 0x00000000,
        UseBelongingDataStore = 0x00000001,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// シナリオ関連タイプを定義する列挙型
    /// </summary>
    public enum ScenarioRelationType
    {
        ScenarioToTarget = 0,
        ImageToTarget,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// シナリオタイプを定義する列挙型
    /// </summary>
    [Flags]
    public enum ScenarioType
    {
        /// <summary>
        /// シナリオを持たない（設定なし）
        /// </summary>
        None = 0x0000,
        /// <summary>
        /// 未定義
        /// </summary>
        Unknown = 0x0000,
        
        /* Selectable */

        /// <summary>
        /// 展開管理
        /// </summary>
        DeploymentManager = 0x0001,
        /// <summary>
        /// テンプレート展開
        /// </summary>
        Template = 0x0002,
        /// <summary>
        /// スクリプト実行管理
        /// </summary>
        Script = 0x0004,
        /// <summary>
        /// ローカルスクリプト
        /// </summary>
        LocalScript = 0x008,
        /// <summary>
        /// ファイル配布管理
        /// </summary>
        DeployFile = 0x0010,
        /// <summary>
        /// バックアップイメージ展開管理
        /// </summary>
        BackupImage = 0x0020,
        /// <summary>
        /// シナリオ付メディア
        /// </summary>
        IncludeOSImage = 0x0080,
        
        /* ver2.0 base */

        /// <summary>
        /// ハードウェア情報収集
        /// </summary>
        HW = 0x0100,
        /// <summary>
        /// インストール
        /// </summary>
        Install = 0x0200,
        /// <summary>
        /// アップデート
        /// </summary>
        Update = 0x0400,
        /// <summary>
        /// アプリケーションインストール
        /// </summary>
        Application = 0x0800,
        /// <summary>
        /// バックアップ
        /// </summary>
        Backup = 0x1000,
        /// <summary>
        /// リストア
        /// </summary>
        Restore = 0x2000,
        /// <summary>
        /// ディスク解析
        /// </summary>
        Analyze = 0x4000,
        
        /* ver4.0 base */

        /// <summary>
        /// VMシナリオ（自動）
        /// </summary>
        VMScenario = 0x10000,
        /// <summary>
        /// ハードウェアプロファイルクローン
        /// </summary>
        HardwareProfileClone = 0x40000,
        /// <summary>
        /// リンククローン
        /// </summary>
        LinkedClone = 0x80000,
        /// <summary>
        /// フルクローン
        /// </summary>
        FullClone = 0x100000,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// SelState
    /// </summary>
    public enum SelState
    {
        NORMAL	= 0,
	    WARNING,
	    CRITICAL,
	}
#endif
    /// <summary>
    /// SensorEventEnabled
    /// </summary>
    public enum SensorEventEnabled
    {
        Enable = 0,
        Disable,
        Unknown,
    }
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// SensorStatus
    /// </summary>
    public enum SensorStatus
    {
        Unknown = 0,
        Normal,
        Warning,
        Critical,
    }
#endif
    /// <summary>
    /// SensorUnitType
    /// </summary>
    public enum SensorUnitType
    {
        NoModifier = 0,		//	NoModifier
        DivideModifier,
        TimesModifier,
        Percentage,			//	割合
        PerMicros,			//  /100万秒
        PerMs,				//  /1000秒
        PerS,				//	/秒
        PerMinute,			//	/分
        PerHour,			//	/時間
        PerDay,				//	/日
        Unknown,			
        // 035 PIM: another version's members, the IPMI sensor units of a reading
        None = 511,
        Volts = 512,
        Degrees_C = 513,
        RPM = 514,
        Unspecified17h = 515,
        Unspecified16h = 516,
        Unspecified15h = 517,
        Joule = 518,
        Watts = 519,
        Amps = 520,
        DefaultForSDRPSalertMailBox = 521,
    }
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// ServerGroupSubType
    /// </summary>
    public enum ServerGroupSubType
    {
        None = 0,
        Organization,
        Department,
        Section,
        Container,
        /// <summary>
        /// DefaultModel is an alias of Container and equals 4, so Enum.GetName gives one name for
        /// both.
        /// </summary>
        DefaultModel = Container,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// ServerGroupType
    /// </summary>
    public enum ServerGroupType
    {
        Unknown = 0,
        Category,
        General,
        Physical,
        VM,
        VMServer,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// ServiceStartupType
    /// </summary>
    public enum ServiceStartupType
    {
        Disabled = 0,
        Manual,
        Auto,
        DelayedAuto,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// SSL Session Types
    /// </summary>
    public enum SessionType
    {
        Unknown = 0,
        NoSetting = 1,
        Cookie = 2,
        Ssl = 3,
        Sticky = 4,
        SingleIp = 5,
        RangeIp = 6,
        Url = 7,
        ClientType = 8,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// SnapshotType
    /// </summary>
	[Flags]
    public enum SnapshotType
    {
        /// <summary>
        /// None and Unknown share 0. Snapshot is a feature bit, and bits 20 through 23 name the
        /// hypervisor.
        /// </summary>
        None = 0x00000000,
        Unknown = 0x00000000,
        Snapshot = 0x00000002,
        VMware = 0x00100000,
        Xen = 0x00200000,
        HyperV = 0x00400000,
        Kvm = 0x00800000,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// SoftwareType
    /// </summary>
    public enum SoftwareType
    {
        Unknown = 0,
        OperatingSystem,
        Application,
        Patch,
        Bios,
    }
#endif
    /// <summary>
    /// 並び順を判別するenum
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// 昇順
        /// </summary>
        Ascending = 0,
        /// <summary>
        /// 降順
        /// </summary>
        Descending,
    }
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// StatisticalMethod
    /// </summary>
    public enum StatisticalMethod
    {
        /// <summary>
        /// These values are spaced by 2 rather than numbered consecutively. Any stored or exchanged
        /// numbers have to keep these exact values.
        /// </summary>
        Maximum = 0,
        Average = 2,
        Minimum = 4,
        Summation = 6,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// StatusType
    /// </summary>
	[Flags]
    public enum StatusType
    {
        None = 0x0000,
        PowerStatus = 0x0001,
        RunningStatus = 0x0002,
        OperatingSystemStatus = 0x0004,
        HardwareStatus = 0x0008,
        ExecuteStatus = 0x0010,
        MaintenanceStatus = 0x0020,
        ManagedStatus = 0x0040,
        DedicatedStatus = 0x0080,
        EventPolicyStatus = 0x0100,
        PreviousPoolStatus = 0x0200,
        SummaryStatus = 0x0400,
        Reserved11 = 0x0800,
        Reserved12 = 0x1000,
        Reserved13 = 0x2000,
        Reserved14 = 0x4000,
        Reserved15 = 0x8000,
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// ストレージの機能を表す列挙型です。
    /// </summary>
    [Flags]
    public enum StorageCapability
    {
        /// <summary>
        /// 未知の機能
        /// </summary>
        None = 0x00,
        /// <summary>
        /// IOPS制限
        /// </summary>
        IOPS = 0x01,
        /// <summary>
        /// レプリケーション
        /// </summary>
        Replication = 0x02,
        /// <summary>
        /// シンプロビジョニング
        /// </summary>
        ThinProvisioning = 0x04,
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// ストレージを配備できるボリュームのタイプを表す列挙型です。
    /// </summary>
    [Flags]
    public enum StorageCapabilityType
    {
        /// <summary>
        /// 未設定
        /// </summary>
        None = 0x0000,
        /// <summary>
        /// RDM配備を許可します。
        /// </summary>
        Rdm = 0x0002,
        /// <summary>
        /// 仮想マシン配置を許可します。
        /// </summary>
        VmPlacement = 0x0004,
        /// <summary>
        /// ISOイメージ配置を許可します。
        /// </summary>
        IsoImagePlacement = 0x0008,
    }
#endif
    /// <summary>
    /// StoragePoolSelectAlgorithm
    /// </summary>
    public enum StoragePoolSelectAlgorithm
    {
        Unknown = 0,
        MaximumFreeCapacity,
        JustFitFreeCapacity,
        // 030 placement: other spellings of the just-fit algorithm and of the unset value
        SmallestUsed = JustFitFreeCapacity,
        Undefined = Unknown,
        // 030 placement: the algorithm set in the CMDB (another version)
        AskCMDB = 417,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        None = 878,
    }
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// StoragePoolType
    /// </summary>
    public enum StoragePoolType
    {
        None = 0,
        Basic = 1,
        Dynamic = 2,
        Thin = 3,
        Hybrid = 4,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// StorageTopologyNodeType
    /// </summary>
    public enum StorageTopologyNodeType
    {
        Unknown = 0,
        DiskArray = 1,
        StoragePool = 2,
        DiskVolume = 3,
        PhysicalMachine = 4,
        VirtualMachine = 5,
        VirtualMachineServer = 6,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// StorageType
    /// </summary>
    public enum StorageType
    {
        None = 0,
        SystemDisk = 1,
        ExtendedDisk,
        Datastore,
        Ld,
        OpticalDrive,

    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// SummaryStatus
    /// </summary>
	[Flags]
    public enum SummaryStatus
    {
        /// <summary>
        /// None and Unknown share 0. The remaining members are single bits, so one value can
        /// combine states such as Error | Maintenance.
        /// </summary>
        None = 0x0000,
        Unknown = 0x0000,
        Normal = 0x0001,
        Error = 0x0002,
        Warning = 0x0004,
        Maintenance = 0x0008,
        Execute = 0x0010,
        Pool = 0x0020,
        Discovered = 0x0040,
    }
#endif
    /// <summary>
    /// SummaryType
    /// </summary>
    public enum SummaryType
    {
        Capacity = 0,
        CurrentlyConsumed = 1,
        Used = 2,
        Consumed = CurrentlyConsumed,
        Total = 3,
        // 036 ResourceUtility: other names of Capacity and CurrentlyConsumed
        CapacityLimit = Capacity,
        ResourceValue = CurrentlyConsumed,
    }
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// TargetNodeType
    /// </summary>
    public enum TargetNodeType
    {
        Machine = 0,
        Group=1,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// TargetRange
    /// </summary>
    public enum TargetRange
    {
        DefaultRange = 0,
        All = 1,
        Recognized = 2,
        Instracted = 3,
        None = 4,
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// 利用可能なターゲットの種類を示す列挙型
    /// </summary>
    public enum TargetScope
    {
        /// <summary>
        /// 不定
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 任意
        /// </summary>
        Universally,
        /// <summary>
        /// リソースプール
        /// </summary>
        Any,
        /// <summary>
        /// マネージャ
        /// </summary>
        Manager,
        /// <summary>
        /// データセンタ
        /// </summary>
        DataCenter,
        /// <summary>
        /// Shared Storage
        /// </summary>
        SharedStorage,
        /// <summary>
        /// Host
        /// </summary>
        Host,
        /// <summary>
        /// LocalStorage
        /// </summary>
        LocalStorage,
    }
#endif

    /// <summary>
    /// TeamingSoftware
    /// </summary>
    public enum TeamingSoftware
    {
        Unknown = 0,
        Bonding,
        ProSet,
    }
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/CS_ENUMTYPES.cs
    /// <summary>
    /// TeamingType
    /// </summary>
	[Flags]
    public enum TeamingType
    {
        /// <summary>
        /// None and Unknown share 0. Each teaming mode is a separate bit.
        /// </summary>
        None	= 0x00000000,
        Unknown = 0x00000000,
        Aft		= 0x00000001,
        Alb		= 0x00000002,
        Rlb		= 0x00000004,
        Sft		= 0x00000008,
        Slb		= 0x00000010,
        Sla		= 0x00000020,
        Dla		= 0x00000040,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/CS_ENUMTYPES.cs
    /// <summary>
    /// スレッシュホールド値種別
    /// </summary>
    public enum ThresholdType
    {
        LowerWarning,
        LowerError,
        UpperWarning,
        UpperError,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/CS_ENUMTYPES.cs
    /// <summary>
    /// TrafficHandlingType
    /// </summary>
    public enum TrafficHandlingType
    {
        None = 0,
        Accept,
        Drop,
        Reject,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 048_ZenvoNor/src/TrafficShapingType.cs
    /// <summary>
    /// トラフィックシェイピングの種類を定義する列挙型
    /// </summary>
    [Flags]
    public enum TrafficShapingType
    {
        None = 0x0000,
        In = 0x0001,
        Out = 0x0002,
    }
#endif
    /// <summary>
    /// TrapType
    /// </summary>
    public enum TrapType
    {
        Unknown = 0,
        SNMPTrap,	// SNMP Trapイベント
        PET,		// プラットフォームイベントトラップイベント
        // Other spellings (046, 035). MachineEventManager marks every trap that is no PET as
        // SnmpTrap, and SNMPTrapManager takes those as the enterprise specific traps.
        SnmpTrap = SNMPTrap,
        EnterpriseSpecificTrap = SNMPTrap,
        Pet = PET,
    }
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/CS_ENUMTYPES.cs
    /// <summary>
    /// UserAccountType
    /// </summary>
    public enum UserAccountType
    {
        Unknown = 0,
        Administrators,
        Operators,
        Users,
        UserSetting,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/CS_ENUMTYPES.cs
    /// <summary>
    /// UserDisabledType
    /// </summary>
    public enum UserDisabledType
    {
        None = 0,
        UserSetting,
        Lockout,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 048_ZenvoNor/src/UserType.cs
    /// <summary>
    /// UserType
    /// </summary>
    public enum UserType
    {
        User = 0,
        Group,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 048_ZenvoNor/src/VcpuAllocationType.cs
    /// <summary>
    /// Vcpu割当ての単位
    /// </summary>
    public enum VcpuAllocationType
    {
        VcpuSpeed = 0,
        VcpusPerCore = 1,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/CS_ENUMTYPES.cs
    /// <summary>
    /// VlanType
    /// </summary>
    public enum VlanType
    {
        Unknown = 0,
        Port,
        MacAddress,
        Protocol,
        IpSubnet,
        None,
        Vlan,
        Trunk,
        Private,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/CS_ENUMTYPES.cs
    /// <summary>
    /// VmsLicenseModeを定義するenumです。
    /// </summary>
    public enum VmsLicenseMode
    {
        /// <summary>
        /// CPUソケットベース
        /// </summary>
        SocketOrOS = 0x00,
        /// <summary>
        /// OSベース
        /// </summary>
        OSOnly,
    }
#endif
    /// <summary>
    /// VolumeGroupType
    /// </summary>
    public enum VolumeGroupType
    {
        Unknown = 0,
        Software,
        Hardware,
    }
    /// <summary>
    /// WSManOptionFlags
    /// </summary>
    public enum WSManOptionFlags
    {
        /// <summary>
        /// These values are bit flags that are meant to be combined, even though the enum has no
        /// [Flags] attribute. Because of that, ToString on a combined value prints a number instead
        /// of the flag names.
        /// </summary>
        WSManFlagUTF8								= 0x0001,
        WSManFlagCredUsernamePassword				= 0x1000,
        WSManFlagSkipCACheck						= 0x2000,
        WSManFlagSkipCNCheck						= 0x4000,
        WSManFlagUseNoAuthentication				= 0x8000,
        /// <summary>
        /// From this member on, the values grow past 16 bits, so the underlying int must stay at
        /// least 32 bits wide.
        /// </summary>
        WSManFlagUseDigest							= 0x010000,
        WSManFlagUseNegotiate						= 0x020000,
        WSManFlagUseBasic							= 0x040000,
        WSManFlagUseKerberos						= 0x080000,
        WSManFlagNoEncryption						= 0x100000,
        WSManFlagUseClientCertificate				= 0x200000,
        WSManFlagEnableSPNServerPort				= 0x400000,
    }
#if DUPLICATE_ENUMS_051 // duplicate of 048_ZenvoNor/src/WwnMode.cs
    /// <summary>
    /// WwnMode
    /// </summary>
    public enum WwnMode
    {
        Unknown = 0,
        Wwpn    = 1,
        Wwnn    = 2,
    }
#endif
}

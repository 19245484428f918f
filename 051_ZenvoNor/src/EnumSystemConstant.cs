using System;

namespace ZenvoNor
{
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    /// <summary>
    /// both = 3 equals forward|backward (1|2). The enum is not [Flags], so only 3 itself prints as
    /// both.
    /// </summary>
    public enum ObjectDirection
    {
        non = 0,
        forward = 1,
        backward = 2,
        both = 3
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// Unknown = 0 is the default; explicit codes follow.
    /// </summary>
    public enum PreviousPoolStatus
    {
        Unknown = 0,
        Shared = 1,
        Group = 2
    }
#endif
    /// <summary>
    /// Same values as ActionResult (0-3), so casting between them keeps the meaning.
    /// </summary>
    public enum MultiActionResult
    {
        //! 認識できない状態 
        Unknown = 0,
        //! 未開始 
        None,
        //! 部分完了、最終 
        Partial,
        //! 完了、最終 
        Complete,
        // 026 CollectResultManager / 022 parts: another version's results of a collection
        Succeeded = 612,
        Success = Succeeded,
        Warned = 613,
        Failed = 614,
        PermissionDenied = 615,
    }

    /// <summary>
    /// FailureCheck = 0 is what an unset field reads as.
    /// </summary>
    public enum InvestigateActionType
    {
        FailureCheck = 0,
        RecoverCheck = 1,
        GUICheck = 2,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        HardwarePartsStatus = 197,
        // 022 parts: members of another version
        Gui = 737,
        Recover = 738,
    }

    /// <summary>
    /// No 0x01 bit is defined. All = 0x02|0x04|0x08|0x10 = 0x1E, and None and Unknown are both 0.
    /// </summary>
    [Flags]
    public enum InvestigateTargetType
    {
        None = 0x00,
        Unknown = 0x00,
        Manager = 0x02,
        OS = 0x04,
        Disk = 0x08,
        Sensor = 0x10,
        All = Manager | OS | Disk | Sensor,
        // 028 KVM provider: the power states asked for, on free bits
        PowerDesiredToPowerOn = 0x20,
        PowerDesiredToPowerOff = 0x40,
        PowerDesiredToReset = 0x80,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values on free bits
        BackupLAN = 1,
        Datastore = Disk,
        DiskReadWriteAccess = Disk,
        Hardware = Sensor,
        HostBootFailed = 256,
        HostBootHang = 512,
        HostShutdownFailed = 1024,
        HostShutdownHang = 2048,
        Hostagent = 4096,
        HostagentPort = 8192,
        MgmtLAN = 16384,
        OSService = 32768,
        OperatingSystem = OS,
        OsStatus = OS,
        ServiceLAN = 65536,
        Software = 131072,
        Storage = Disk,
        VM = 262144,
        VMSDisk = Disk,
        VMSOS = OS,
        // 035 PIM: the hardware (sensor) resources
        HashResource = Sensor,
        // 022 parts: members of another version
        AgentAndBMC = 0x00080000, // free bit 19
        MgmtAppDefinition = 0x00100000, // free bit 20
        Vms = 0x00200000, // free bit 21
    }

    /// <summary>
    /// No member is 0, so an unset field holds a value with no name.
    /// </summary>
    public enum MappedFileMode
    {
        Host = 1,
        Client = 2,
        // 036 VM CmdbController: opens the table read-write, creating it when no host has yet
        CreateReadWrite = 123,
        // Other versions' names used by the providers (021/033/045/054). (every mode but Host opens the table as a client)
        Shared = 401,
        Writable = 402,
        READ_WRITE = 403,
        Provider = 404,
        // Other versions' names used by the ESMPRO provider (026).
        Create = 405,
        // Other versions' names used by the network providers (029).
        ReadOnly = 406,
        Write = 407,
        // Another version's spelling (053 OperationContract): opens the table read-write, creating it when absent
        GlobalOpenOrCreate = CreateReadWrite,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        MRS = 1170,
        Read = 1171,
        System = 1172,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        ReadWrite = READ_WRITE,
        OpenOrCreate = GlobalOpenOrCreate,
        CreateNew = 1700,
        Interprocess = 1701,
        Master = 1702,
        Partial = 1703,
        ProviderAccess = 1704,
        Writer = 1705,
        // 022 parts: members of another version
        Editable = 2075,
    }

    /// <summary>
    /// Simple = 3 with no 2, so a value of 2 has no name.
    /// </summary>
    public enum RecoveryModelType
    {
        Unknown = 0,
        Full = 1,
        Simple = 3,
        Undefined = Unknown,
    }

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    /// <summary>
    /// Bits 0-5 hold state, 6-8 and 12-13 management state, 9-11 power and 16-22 connection, e.g.
    /// Normal|PowerOn|Managed = 0x1|0x200|0x1000 = 0x1201. Bit positions differ from
    /// ManagedSubStatus (Lost is 0x80 here, 0x4 there), so map by name.
    /// </summary>
    [Flags]
    public enum NodeStatus
    {
        #region 状態
        //--------
        // 状態
        //--------
        None = 0x0,

        /// <summary> 不明 					</summary>
        Unknown = 0x0,

        /// <summary> 正常 					</summary>
        Normal = 0x1,

        /// <summary> 障害 					</summary>
        Error = 0x2,

        /// <summary> 警告 					</summary>
        Warning = 0x4,

        /// <summary> メンテナンス中 			</summary>
        Maintenance = 0x8,

        /// <summary> 処理中 					</summary>
        Execute = 0x00000010,

        /// <summary> 未登録 					</summary>
        Pool = 0x00000020,
        #endregion
        #region 管理状態
        //--------   
        // 管理状態
        //--------
        /// <summary> 未管理 				</summary>
        Discovered = 0x00000040,

        /// <summary> 使用不可 				</summary>
        Lost = 0x00000080,

        /// <summary> 削除保留 				</summary>
        DeletePending = 0x00000100,
        #endregion
        #region 電源状態

        /// <summary> 電源ON 				</summary>
        PowerOn = 0x00000200,

        /// <summary> 電源OFF 				</summary>
        PowerOff = 0x00000400,

        /// <summary> サスペンド				</summary>
        PowerSuspend = 0x00000800,
        #endregion
        #region 管理状態
        /// <summary> 管理済み 			</summary>
        Managed = 0x00001000,

        /// <summary> パーツ状態通知済み		</summary>
        PartsStatusNotified = 0x00002000,
        #endregion

        #region 接続状態
        // マネージャオブジェクトプールステータス
        // 01 コネクションの状態はわからない
        ConnectionUnknown = 0x00010000,

        // 02 接続された状態
        ConnectionConnected = 0x00020000,

        // 04 接続が切断された状態
        ConnectionDisconnected = 0x00040000,

        // 08 応答がない状態
        ConnectionNotResponding = 0x00080000,

        // 10 管理者が管理者認証する前にメンテナンスモード状態
        ConnectionMaintenanceMode = 0x00100000,

        // 20 管理者が認証した状態
        ConnectionNotAuthenticate = 0x00200000,

        // 40 VirtualCenter の有効でない SSL 証明書を持っている状態
        ConnectionInvalid = 0x00400000,
        #endregion
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    /// <summary>
    /// Values are implicit from Unknown = 0 through EMCard, so inserting a member shifts every
    /// later value; append only. Names shared with ManagerType do not share its numbers.
    /// </summary>
    public enum NodeType
    {
        Unknown = 0,

        CategoryGroup,	//! カテゴリグループ
        OperationGroup,	//! 運用体系グループ
        VMModelGroup,	//! VMモデルグループ
        VMSModelGroup,	//! VMSモデルグループ
        PhysicalModelGroup,	//! 物理モデルグループ

        MachineGroupTop,
        NetworkGroupTop,
        StorageGroupTop,
        SoftwareGroupTop,
        UserGroup,		//! ユーザ登録グループ
        RackGroup,		//! ラック
        ChassisGroup,
        DeviceGroup,	//! デバイスグループ
        DataCenter,		//! データセンター
        SmartGroup,		//! スマートグループ
        Host,			//! Host 
        OSImageGroup,	//! OSイメージフォルダ
        TemplateGroup,	//! テンプレート(スナップショットをまとめる)フォルダ
        BackupTaskGroup,	//!バックアップタスクフォルダ
        AppAndUpdateGroup,	//!アプリケーション資源およびアップデートモジュールフォルダ
        ScriptGroup,	//!スクリプトまとめフォルダ
        OtherSoftwareGroup,	//!他ミドルウエアまとめフォルダ
        OSImageScenario,	//! OSイメージシナリオ
        BackupTaskScenario,	//! バックアップタスクシナリオ
        AppAndUpdateScenario,//! アプリケーション資源およびアップデートモジュールシナリオ
        Script,			//! Script
        LocalScript,	//! LocalScript
        FullCloneTemplate,		//! 複製用テンプレート(FullClone用）
        HWProfileCloneTemplate,	//! 複製用テンプレート(HwprofileClone用)
        DifferentialCloneTemplate,	//! 複製用テンプレート(DifferentialClone用)
        DiskCloneTemplate,		//! 複製用テンプレート(DiskClone用)
        OtherSoftware,			//! 他ミドルウエア

        ScenarioImage,	//! シナリオ資源イメージ
        Snapshot,		//! スナップショット

        SwitchGroup,	//! スイッチグループ
        LBGroup,	//! ロードバランサーグループ
        FirewallGroup,

        SwitchBlade,	//! スイッチブレード
        GeneralSwitch,	//! 汎用スイッチ
        LoadBalancer,	//! ロードバランサー
        VirtualSwitch,//! 仮想スイッチ
        Vlan,//! Vlan	
        VlanGroup,//! Vlanグループ

        DiskArray,	//! ディスクアレイ
        DiskVolume,	//! ディスクボリューム

        Unitary,		//! 非パーティション構成のUnitary機
        Blade,		//! 非パーティション構成のBlade機
        Partition,	//! パーティション構成物理資源

        /// <summary>SigmaBladeＭＡを管理下にもつ親ＭＡ（仮想ブレード）</summary>
        SigmaBlade,

        AsAmA,

        VMwareVM,	// 監視 MA 仮想マシン（VMwareの場合）
        VMwareVMS,	// 監視 MA 仮想マシンサーバ（VMwareの場合）
        VMwareMasterVM,			//!< MA 仮想マシン							
        VMwareMasterReplicaVM,	//!< MA 仮想マシン							
        VMwareEdgeCacheReplicaVM,//!< MA 仮想マシン							
        VMwareDifferentialCloneVM,//!< MA 仮想マシン							
        XenVM,					//! 監視 MA 実仮想マシン
        XenVMS,					//! 監視 MA 実仮想マシンサーバ
        XenMasterVM,					//!< MA 仮想マシン							
        XenMasterReplicaVM,			//!< MA 仮想マシン							
        XenEdgeCacheReplicaVM,			//!< MA 仮想マシン							
        XenDifferentialCloneVM,		//!< MA 仮想マシン							
        HyperVVM,		//! 監視 MA 実仮想マシン(Hyper-V の場合)
        HyperVVMS,		//! 監視 MA 実仮想マシンサーバ(Hyper-V の場合)
        HyperVMasterVM,//!< MA 仮想マシン							 
        HyperVMasterReplicaVM,	//!< MA 仮想マシン							 
        HyperVEdgeCacheReplicaVM,//!< MA 仮想マシン							 
        HyperVDifferentialCloneVM,//!< MA 仮想マシン							 
        LostVM,						//! MAなしで見えてる仮想マシン

        VirtualCenter,		//! 監視 MA VirtualCenter
        XenPoolMaster,
        HyperVManager,	//! 監視 MA Hyper-V の場合
        HyperVCluster,		//! 監視 MA Hyper-V の場合
        StandaloneEsxManager,	//! 監視 MA Esx(management platform)
        DpmWinLinux,			//! 監視 MA 物理サーバ通知先
        DpmHpux,				//! 監視 MA 物理サーバ通知先
        DpmWebServer,	//! 監視 MA DPM (Web Server Management) に対応する
        NetvisorPro,	//! 監視 MA Netvisor Pro
        SeldaTor,	//! 監視 MA ストレージ
        Symmetrix,		//! 監視 MA Symmetrix Agent

        Clarix,			//! 監視 MA Navisphere SP

        GlobalMaster,	//! GM（グローバルマスター）

        Pim,			//! PIM
        PowerControl,	//! PowerControl

        OperationTop,
        ResourceTop,
        VirtualTop,
        MonitoringTop,
        ControlTop,
        /// <summary>
        /// Kvm kinds sit after ControlTop, apart from the other hypervisor kinds, so no contiguous
        /// value range covers all virtual machine kinds.
        /// </summary>
        KvmVM,			//!< 監視MA 実仮想マシン
        KvmVMS,			//!< 監視MA 実仮想マシンサーバ
        KvmMasterVM,			//!< MA 仮想マシン							
        KvmMasterReplicaVM,	//!< MA 仮想マシン							
        KvmEdgeCacheReplicaVM,//!< MA 仮想マシン							
        KvmDifferentialCloneVM,//!< MA 仮想マシン							
        KvmManager,

        /// <summary>
        /// Also apart from VirtualSwitch, so range checks over switch kinds miss it.
        /// </summary>
        DistributedVirtualSwitch,
        OrganizationGroup,
        DepartmentGroup,
        SectionGroup,
        ContainerGroup,			//! コンテナグループ
        DeployFileGroup,				//! デプロイファイルグループ
        DeployFile,					//! デプロイファイル	
        BackupImageGroup,				//! バックアップイメージグループ	
        BackupImageScenario,			//! バックアップイメージ	

        CustomObjectGroupTop,	//! カスタムオブジェクトグループ
        CustomObject,	//! カスタムオブジェクト
        StoragePool,	//! ストレージプール
        CustomPhysicalSwitch,
        CustomDiskArray,
        FCSwitch,
        UPS,
        EMCard,
    }
#endif
}

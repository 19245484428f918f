using System;

namespace ZenvoNor
{
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// Same three values as the first three of PowerStatus (Unknown 0, Off 1, On 2). PowerStatus
    /// adds Suspend = 3, which has no counterpart here.
    /// </summary>
    public enum RunningStatus : int
    {
        Unknown,
        Off,
        On
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    /// <summary>
    /// Shares Unknown 0, Off 1, On 2 with RunningStatus and PowerStatus.
    /// </summary>
    public enum OperatingSystemStatus : int
    {
        Unknown,
        Off,
        On
    }
#endif

    /// <summary>
    /// These are indexes, while OperatingSystemType holds the matching bits: flag = 1 &lt;&lt;
    /// index. For example Hpux 2 gives 0x04, and LinuxIpf 5 gives 0x20.
    /// </summary>
    public enum OperatingSystemLicense
    {
        WindowsServer = 0,
        Linux = 1,
        Hpux = 2,
        WindowsClient = 3,
        WindowsIpf = 4,
        LinuxIpf = 5
    }

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    /// <summary>
    /// Each license index n maps to bit 1 &lt;&lt; n here, so several licenses can be combined,
    /// e.g. WindowsServer|Linux = 0x03.
    /// </summary>
    [Flags]
    public enum OperatingSystemType
    {
        None = 0x00,
        WindowsServer = 0x01,
        Linux = 0x02,
        Hpux = 0x04,
        WindowsClient = 0x08,
        WindowsIpf = 0x10,
        LinuxIpf = 0x20
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// マシンの状態種別
    /// </summary>
    public enum PowerStatus : int
    {
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>OFF</summary>
        Off,
        /// <summary>ON</summary>
        On,
        /// <summary>サスペンド</summary>
        Suspend
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Models.Single.MachineHistorySummaryType.Generated.cs
    /// <summary>
    /// Explicit values; None = 0 is what an unset field reads as.
    /// </summary>
    public enum MachineHistorySummaryType : int
    {
        None = 0,
        Machine = 1,
        AllHistory = 2,
        MachineProfile = 3
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Models.Single.MachineStatusMode.Generated.cs
    /// <summary>
    /// Modify = 0 is the default when no mode is set.
    /// </summary>
    public enum MachineStatusMode
    {
        Modify = 0,
        Replace = 1
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Models.Single.MachineSummaryScope.Generated.cs
    /// <summary>
    /// Standard = 0x01|0x10|0x02 = 0x13. All = 0x3F, every defined bit.
    /// </summary>
    [Flags]
    public enum MachineSummaryScope
    {
        /// <summary>
        /// With no scope bit set, compare against None rather than calling HasFlag.
        /// </summary>
        None = 0,
        /// <summary>基本情報</summary>
        MachineBasic = 0x01,
        /// <summary>資源情報</summary>
        MachineResource = 0x02,
        /// <summary>ストレージ情報</summary>
        Storage = 0x04,
        /// <summary>IPアドレス情報</summary>
        IPAddress = 0x08,
        /// <summary>収支情報</summary>
        QuickStatsStandard = 0x10,
        /// <summary>雑感情報</summary>
        QuickStatsAdvanced = 0x20,

        /// <summary>すべての標準有料情報</summary>
        Standard = MachineBasic | QuickStatsStandard | MachineResource,

        /// <summary>すべての情報</summary>
        All = MachineBasic | MachineResource | Storage | IPAddress | QuickStatsStandard | QuickStatsAdvanced
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// ポリシー構成種別
    /// </summary>
    public enum PolicyType : int
    {
        /// <summary>不明</summary>
        Unknown,
        /// <summary>論理グループ</summary>
        LogicalGroup,
        /// <summary>資源管理</summary>
        VmsManager
    }
#endif

    /// <summary>
    /// ポリシーサブ種別
    /// </summary>
    /// <remarks>
    /// LogicalGroup時に使う
    /// </remarks>
    public enum PolicySubtype
    {
        /// <summary>不明</summary>
        Unknown,
        /// <summary>サーバ</summary>
        Server,
        /// <summary>仮想マシンサーバ</summary>
        VirtualMachineServer,
        /// <summary>物理マシン</summary>
        PhysicalMachine,
        /// <summary>仮想マシン</summary>
        VirtualMachine
    }

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// アクションシーケンスの実行方法
    /// </summary>
    public enum PolicyActionCondition
    {
        /// <summary>先行アクション正常終了で実行</summary>
        SERIAL_PREVIOUS_ENDS_NORMALLY = 0,
        /// <summary>先行アクション終了やその他イベントで実行</summary>
        SERIAL_PREVIOUS_ENDS_ABNORMALLY = 1,
        /// <summary>事前・登録時アクション終了後に実行</summary>
        PRE_REGISTRATION_ENDS = 2,
        /// <summary>常時監視中に実行</summary>
        SERIAL_WHENEVER_PREVIOUS_ENDS = 3,
        /// <summary>アクションの並列実行</summary>
        PARALLEL = 4,
        /// <summary>事前・登録時アクション終了後に正常終了で実行</summary>
        SERIAL_PRE_REGISTRATION_ENDS_NORMALLY = 5,
        /// <summary>事前・登録時アクション終了後に異常終了で実行</summary>
        SERIAL_PRE_REGISTRATION_ENDS_ABNORMALLY = 6,
        /// <summary>先行アクションの並列実行</summary>
        PARALLEL_PREVIOUS_ENDS_NORMALLY = 7,
        /// <summary>常時監視中に実行(SERIAL_WHENEVER_PREVIOUS_ENDSと同じ)</summary>
        SERIAL_ALWAYS = 8
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// アクションの種別
    /// </summary>
    public enum PolicyActionType
    {
        /// <summary>不明</summary>
        Unknown,
        /// <summary>ダミー(デザイナから追加した時のデフォルト値)</summary>
        Dummy,
        /// <summary>アクションシーケンス</summary>
        ActionSequence,
        /// <summary>イベント条件エスカレーション</summary>
        Escalation
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// イベント複合構成種別 
    /// </summary>
    public enum PolicyEventCompositType
    {
        /// <summary>単一イベント時</summary>
        WITHOUT,
        /// <summary>AND条件(イベント1つ以上)</summary>
        COMPOUND,
        /// <summary>OR条件(イベント2つ以上)</summary>
        PLURAL
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// リカバリパラメータタイプ
    /// </summary>
    public enum PolicyParametersType
    {
        /// <summary>不明</summary>
        Unknown,
        /// <summary>文字列</summary>
        String,
        /// <summary>数値</summary>
        Int,
        /// <summary>真偽値</summary>
        Bool,
        /// <summary>編集可能文字列</summary>
        EditableString,
        /// <summary>列挙値</summary>
        Enum,
        /// <summary>
        /// Implicitly 6, following Enum = 5.
        /// </summary>
        FromEvent
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// Values are implicit from None = 0, so inserting a member renumbers everything after it;
    /// append instead. For example Reconstruct = 2, Revert = 3 and ApplyProfile = 4.
    /// </summary>
    public enum RequestType
    {
        None,
        Create,
        Reconstruct,
        Revert,
        ApplyProfile,
        Snapshot,
        Backup,
        Extend,
        Startup,
        Reboot,
        Suspend,
        Shutdown,
        PowerOn,
        PowerOff,
        Reset,
        PowerCycle,
        Dump,
        LedTurnOn,
        LedTurnOff,
        AcpiShutdown,
        Assign,
        Release,
        Replace,
        Reconfigure,
        ChangeGroup,
        Deploy,
        MoveVM,
        Failover,
        OptimizedPlacement,
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// One bit per lifecycle stage, so a status can carry several at once, e.g. Approved|Processing
    /// = 0x0C.
    /// </summary>
    [Flags]
    public enum RequestStatus
    {
        None = 0x00,
        Requested = 0x1,
        Rejected = 0x2,
        Approved = 0x4,
        Processing = 0x08,
        Completed = 0x10,
        Failed = 0x20,
        Aborted = 0x40
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// プロファイル種類
    /// </summary>
    public enum ProfileSource
    {
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>Host (リソース)プロファイル</summary>
        Host,
        /// <summary>Model プロファイル</summary>
        Model,
        /// <summary>Group プロファイル</summary>
        Group,
        /// <summary>Scenario プロファイル</summary>
        Scenario,
        /// <summary>MachineProfile プロファイル</summary>
        NamedMachineProfile,
        /// <summary>Machine プロファイル</summary>
        Machine,

        /// <summary>
        /// Implicitly 7, after Machine = 6.
        /// </summary>
        NamedHostProfile
    }
#endif

    /// <summary>
    /// Numbered from 0, unlike RequestType, where Reconstruct = 2. Casting between the two shifts
    /// the meaning, so map them by name.
    /// </summary>
    public enum ReconstructRequestType
    {
        Reconstruct = 0,
        Revert = 1,
        ApplyProfile = 2,
        ApplyProfileWithShutdown = 3,
        // 030 placement: another spelling of Reconstruct
        normal = Reconstruct,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        ApplyMachineProfile = 865,
        ReconstructMachine = 866,
        ReconstructWithShutdown = 867,
        RevertMachine = 868,
        // 022 parts: members of another version
        ApplyProfileAndPowerOn = 1683,
    }

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    /// <summary>
    /// Changes combine by bit, e.g. Storage|Network = 0x03.
    /// </summary>
    [Flags]
    public enum ModifyMachineType
    {
        /// <summary>未登録</summary>
        None = 0x00,
        /// <summary>ストレージ構成変更</summary>
        Storage = 0x01,
        /// <summary>ネットワーク構成変更</summary>
        Network = 0x02,
        /// <summary>ソフトウェア構成変更</summary>
        Software = 0x04,
        /// <summary>負荷分散装置</summary>
        LoadBalancer = 0x08,
        /// <summary>シャットダウンモード</summary>
        Shutdown = 0x10,
        /// <summary>
        /// Bits 5-8 continue after Shutdown = 0x10 without gaps.
        /// </summary>
        VirtualNetwork = 0x20,
        LogicalMachine = 0x40,
        VirtualMachineServer = 0x80,
        VirtualTenantNetwork = 0x100
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// The obsolete members keep 4 to 7; using them compiles but raises a warning.
    /// </summary>
    public enum PartsGroupType
    {
        Unknown = 0,
        General = 1,
        Cell = 2,
        Ior = 3,
        [Obsolete("CpuBladeは廃止されます。")]
        CpuBlade = 4,
        [Obsolete("IoBladeは廃止されます。")]
        IoBlade = 5,
        [Obsolete("SwitchModuleは廃止されます。")]
        SwitchModule = 6,
        [Obsolete("PeripheralBladeは廃止されます。")]
        PeripheralBlade = 7,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// Implicit values; the obsolete Emezzanine is 5.
    /// </summary>
    public enum PartsType
    {
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>プロセッサ</summary>
        Processor,
        /// <summary>メモリ</summary>
        Memory,
        /// <summary>NIC</summary>
        Nic,
        /// <summary>HBA</summary>
        Hba,
        /// <summary>増設メザン</summary>
        [Obsolete("Emezzanineは廃止されます。")]
        Emezzanine
    }
#endif

    /// <summary>
    /// Unitary = 1 and Blade = 2 equal the MachineType.Unitary and Blade bits numerically.
    /// </summary>
    public enum MachineFormType
    {
        Unknown = 0,
        Unitary = 1,
        Blade = 2,
        Other = 3,
    }
    /// <summary>
    /// ディスクボリューム作成状態を表すクラス
    /// </summary>
    public enum DiskPartitionStatus : int
    {
        WFU = 0,
        OS,
        PG
    }

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// 物理グループオブジェクト種類
    /// </summary>
    public enum PhysicalGroupType
    {
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>シャーシ</summary>
        Chassis,
        /// <summary>ラック</summary>
        Rack,
        /// <summary>データセンタ</summary>
        Datacenter,
        /// <summary>デバイスグループ</summary>
        DeviceGroup,
        /// <summary>ユーザー設定</summary>
        UserSetting,
        /// <summary>スマートグループ</summary>
        SmartGroup
    }
#endif
}

using System;

namespace ZenvoNor
{
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// レストリクションのリレーション
    /// </summary>
    //! レストリクションのリレーション
    public enum RestrictionType
    {
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>Pinned集合に属するか</summary>
        Pinned,
        /// <summary>拒否</summary>
        Refused,
        /// <summary>Equal</summary>
        Equal,
        /// <summary>NotEqual</summary>
        NotEqual,
        /// <summary>保留</summary>
        Hold
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// レストリクションのフラグ
    /// </summary>
    [Flags]
    public enum RestrictionFlag
    {
        /// <summary>
        /// Bits 0-2 set how strictly a restriction applies, and bits 24-25 say whether each end is
        /// a group. For example Force|TargetIsGroup = 0x01000001.
        /// </summary>
        None = 0x00,
        /// <summary>強制</summary>
        Force = 0x01,
        /// <summary>極弱</summary>
        Weak = 0x02,
        /// <summary>無視</summary>
        Ignore = 0x04,
        /// <summary>Target は Group か</summary>
        TargetIsGroup = 0x01000000,
        /// <summary>Source は Group か</summary>
        SourceIsGroup = 0x02000000
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// None = 0 is the default; explicit codes follow.
    /// </summary>
    public enum RestrictionGroupType
    {
        None = 0,
        VM = 1,
        VMS = 2,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    /// <summary>
    /// ネットワークから見たデバイス
    /// </summary>
    //! ネットワークから見たデバイス
    public enum NetworkDeviceType
    {
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>スイッチブレード</summary>
        SwitchBlade,
        /// <summary>汎用スイッチ</summary>
        GeneralSwitch,
        /// <summary>ロードバランサー(物理)</summary>
        LoadBalancer,
        /// <summary>仮想スイッチ</summary>
        VirtualSwitch,
        /// <summary>分散スイッチ</summary>
        DistributedVirtualSwitch,
        /// <summary>Firewall(物理)</summary>
        Firewall,

        /// <summary>
        /// Implicitly 7, after Firewall.
        /// </summary>
        Router
    }
#endif
    /// <summary>
    /// RDMAコマンドのリレーションの値クラス
    /// </summary>
    //! RDMAコマンドのリレーションの値クラス
    public enum RelationType
    {
        /// <summary>
        /// Implicit values from Unknown = 0 to CustomObjectRelation = 35. Inserting a member
        /// renumbers every later relation, so append only.
        /// </summary>
        Unknown = 0,
        AclRelation,
        DeviceVlanRelation,
        DiskControllerRelation,
        DiskPartitionRelation,
        DiskVolumeRelation,
        GroupRelation,
        LinkAggregationRelation,
        LoadBalancerGroupRelation,
        LogicalDiskRelation,
        ManagerRelation,
        NetworkDeviceRelation,
        NicTeamingRelation,
        PartsGroupRelation,
        PhysicalGroupRelation,
        PolicyRelation,
        PoolMachineRelation,
        PortRelation,
        RoutingRelation,
        ScenarioRelation,
        VolumeGroupRelation,
        ScenarioImageRelation,
        ComputerSystemProfileRelation,
        LogicalMachineRelation,
        ResourcePoolRelation,
        OsCustomSettingRelation,
        RoleRelation,
        PrivilegeRelation,
        ResourceConsumptionRelation,
        ResourceAssignmentRelation,
        FirewallSettingRelation,
        RestrictionGroupRelation,
        UserAccountRelation,
        MachineRelation,
        DeployImageRelation,
        CustomObjectRelation
    }
    /// <summary>
    /// MAの種類
    /// </summary>
    public enum FrameworkType
    {
        /// <summary>不明</summary>
        Unknown,
        /// <summary>DPM-W/L</summary>
        DpmWinLinux,
        /// <summary>DPM-HP</summary>
        DpmHpux,
        /// <summary>VirtualCenter</summary>
        VirtualCenter,
        /// <summary>ESX</summary>
        Esx,
        /// <summary>VirtualServer</summary>
        VirtualServerForWindows,
        /// <summary>PIM</summary>
        Pim,
        /// <summary>Hyper-V</summary>
        HyperVHost,
        /// <summary>
        /// Only the first five values (0-4) agree with ManagerType. HyperVHost is 7 here but 18 in
        /// ManagerType, so convert by name, not by cast.
        /// </summary>
        HyperVManager,
        HyperVCluster,
        XenHost,
        XenManager,
        StandaloneEsxManager,
        KvmHost,
        KvmManager,
        ProgrammableFlowController
    }

    /// <summary>
    /// Same values as MultiActionResult (0-3), so casting between them keeps the meaning.
    /// </summary>
    public enum ActionResult
    {
        /// <summary>不明</summary>
        Unknown,
        //! 未開始 
        None,
        //! 部分完了、最終 
        Partial,
        //! 完了、最終 
        Complete
    }

    /// <summary>
    /// Implicit values from Unknown = 0.
    /// </summary>
    public enum TargetObject
    {
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>OS</summary>
        OS,
        /// <summary>MA</summary>
        MA,
        /// <summary>VMS</summary>
        VMS
    }

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    [Flags]
    public enum OptimizedPlacementFlag
    {

        /// <summary>
        /// Bit 0x8 is unused and AutoStartup sits at bit 16; Reserved|Opened = 0x3.
        /// </summary>
        None = 0x00,
        /// <summary>予約済み</summary>
        Reserved = 0x1,
        /// <summary>起動中</summary>
        Opened = 0x2,
        /// <summary>予約時間設定</summary>
        KeepReserved = 0x4,

        AutoStartup = 0x10000,
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// FullControl is its own bit 0x10, not the union of the other four (0x0F). Test it separately.
    /// </summary>
    [Flags]
    public enum PermissionMode
    {
        None = 0x00,
        Execute = 0x01,
        Write = 0x02,
        Read = 0x04,
        Modify = 0x08,
        FullControl = 0x10
    }
#endif

    /// <summary>
    /// Explicit codes with None = 0 as the default.
    /// </summary>
    public enum RevisionSetting
    {
        None = 0,
        Close = 1,
        Update = 2,
        Start = 3,
        Up = 4,
    }

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// Bits 0-2 give scope and bits 3-8 role, combined for example as ForSystem|Operator = 0x012.
    /// </summary>
    [Flags]
    public enum RoleType
    {
        Unknown = 0x000,
        ForAll = 0x001,
        ForSystem = 0x002,
        ForResource = 0x004,
        Administrator = 0x008,
        Operator = 0x010,
        Observer = 0x020,
        NoAuthority = 0x040,
        UserSetting = 0x080,
        Particular = 0x100
    }
#endif
}

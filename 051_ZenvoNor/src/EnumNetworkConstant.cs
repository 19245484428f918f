using System;

namespace ZenvoNor
{
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Models.Single.IpAddressRangeType.Generated.cs
    /// <summary>
    /// フレームワークのネットワーク設定でIPAddressのRangeの種類：
    /// Networkオブジェクト、Nodeで使用
    /// </summary>
    [Flags]
    public enum IpAddressRangeType
    {
        /// <summary>
        /// Implicitly 0. Bit 0x2 is unused, and Enable|Monitoring = 5.
        /// </summary>
        None,
        /// <summary>
        /// フレームワーク内の1つ上位の
        /// サーバの設置IPアドレス
        /// になる。
        /// </summary>
        Enable = 1,
        /// <summary>
        /// 物理管理IP： DPMが保持する管理用FW（MASAGE含む）のアドレス
        /// 仮想管理IP：マネージャが保持する管理用FW
        /// </summary>
        Monitoring = 4
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Models.Single.IpVersionType.Generated.cs
    /// <summary>
    /// IPv4 = 0 is the default when the field is unset.
    /// </summary>
    public enum IpVersionType
    {
        IPv4 = 0,
        IPv6 = 1
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Models.Single.LoadBalanceType.Generated.cs
    /// <summary>LoadBalance方式定数クラス</summary>
    public enum LoadBalanceType
    {
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>標準方式:ラウンドロビン（RROBIN）</summary>
        RoundRobin,
        /// <summary>最低コネクションサーバー:LEASTCONN</summary>
        LeastConnection,
        /// <summary>重み付け:WEIGHT</summary>
        Weight,
        /// <summary>最小レスポンスタイム:ResponseTime</summary>
        ResponseTime,
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    /// <summary>
    /// DNSのネームの種類
    /// </summary>
    public enum NameServerType
    {
        /// <summary>
        /// Unknown = 0 is the default; explicit codes follow.
        /// </summary>
        Unknown = 0,
        Dns = 1,
        Wins = 2,
        IpAddress = 3
    }
#endif

    /// <summary>
    /// Port設定のタイプ
    /// </summary>
    /// <remarks>
    /// Portはポート番号、ポート番号のRange（範囲）、All(0-65535)、Multiを設定できる。
    /// Portに単一ポート番号を設定した場合はSinglePort、ポート番号の範囲はRange、All(0-65535)を設定した場合は、Allと判定する。
    /// Multiはレンジの指定では出来ない番号を定義する。
    /// </remarks>
    public enum PortConfigType : int
    {
        /// <summary>無し</summary>
        None = 0x0,
        /// <summary>単一ポート</summary>
        Single = 0x01,
        /// <summary>複数ポート</summary>
        Multi = 0x02,
        /// <summary>全ポート</summary>
        All = 0x03,
        /// <summary>範囲ポート</summary>
        Range = 0x04,
        // Other versions' names of the members above.
        SinglePort = Single,
        MultiList = Multi,
        AllPort = All,
        RANGE = Range,
        // Other versions' names used by the providers (021/033/045/054).
        PortList = Multi,
        RangePortNumber = Range,
        AllPortNumber = All,
        OneOne = Single,
    }
#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    /// <summary>
    /// Networkオブジェクトの種類
    /// </summary>
    [Flags]
    public enum NetworkType
    {
        /// <summary>不明</summary>
        None = 0,
        /// <summary>
        /// Shares 0 with None, so HasFlag(Unknown) is always true.
        /// </summary>
        Unknown = 0,
        /// <summary>Hyper-VのNetworkAdapter</summary>
        NetworkAdapter = 0x01,
        /// <summary>VMware NiCのポートグループ</summary>
        VirtualPortGroup = 0x02,
        /// <summary>Hyper-V,VMware仮想スイッチ</summary>
        VirtualSwitch = 0x04,
        /// <summary>
        /// Bit 3 completes the switch-kind bits 0-3.
        /// </summary>
        DistributedVirtualSwitch = 0x08,
        /// <summary>VLAN</summary>
        Vlan = 0x00000010,
        /// <summary>
        /// Vlan and Logical take bits 4-5; bits 6-7 are unused.
        /// </summary>
        Logical = 0x00000020,
        /// <summary>
        /// Bits 8-10 distinguish adapter kinds.
        /// </summary>
        PhysicalNic = 0x00000100,
        VirtualNic = 0x00000200,
        VirtualLegacyNic = 0x00000400,
        /// <summary>
        /// Bits 16-19 mark port roles. For example VirtualPortGroup|Vlan = 0x02|0x10 = 0x12.
        /// </summary>
        VirtualMachine = 0x00010000,
        VMKernel = 0x00020000,
        ServiceConsole = 0x00040000,
        Uplink = 0x00080000
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    /// <summary>
    /// None = 0 is the default; explicit codes follow.
    /// </summary>
    public enum NetworkNodeType
    {
        None = 0,
        TenantNetwork = 1,
        Switch = 2,
        Router = 3,
        Interface = 4
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    /// <summary>
    /// ネットワークリソースタイプ
    /// </summary>
    public enum NetworkResourceMappingType
    {
        /// <summary>
        /// Implicit values 0 to 2.
        /// </summary>
        None,
        Vlan,
        Ofs
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    public enum NetworkVirtualizationType
    {
        None = 0,
        ProgrammableFlow = 1
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    public enum OverlayVlanType
    {
        None = 0,
        Vxlan = 1
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// Community, Isolated and Promiscuous (1-3) line up with the ProfileVlanType bits 0x10000
    /// &lt;&lt; (value - 1). For example Isolated 2 gives 0x20000.
    /// </summary>
    public enum PrivateVlanType
    {
        Unknown = 0,
        Community = 1,
        Isolated = 2,
        Promiscuous = 3
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// Bits 0-6 are VLAN kinds and bits 16-18 private VLAN roles, so a Private entry can also carry
    /// one role bit.
    /// </summary>
    [Flags]
    public enum ProfileVlanType
    {
        None = 0x00,
        Port = 0x01,
        MacAddress = 0x02,
        Protocol = 0x04,
        IpSubnet = 0x08,
        Vlan = 0x10,
        Trunk = 0x20,
        Private = 0x40,
        Community = 0x00010000,
        Isolated = 0x00020000,
        Promiscuous = 0x00040000
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    [Flags]
    public enum NodeCapability
    {
        /// <summary>
        /// Unknown = 0 means no capability bit is set.
        /// </summary>
        Unknown = 0x0,
        ModifySupported = 0x01,
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Models.Single.LicenseMode.Generated.cs
    /// <summary>
    /// PerServer = 0 is the default.
    /// </summary>
    public enum LicenseMode
    {
        PerServer = 0,
        PerSeat = 1
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    [Flags]
    public enum OptionLicenses : int
    {
        /// <summary>
        /// None and Unknown are both 0; Base|VirtualMachine = 0x03.
        /// </summary>
        None = 0,
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>BaseLicense</summary>
        Base = 0x01,
        /// <summary>仮想マシン管理ライセンス</summary>
        VirtualMachine = 0x02,
        /// <summary>IA64 Edtion License</summary>
        Ipf = 0x04,
        /// <summary>Networkライセンス</summary>
        Network = 0x08,
        /// <summary>Storageライセンス</summary>
        Storage = 0x10,
        /// <summary>Optional License</summary>
        PerformanceMonitor = 0x20,
        /// <summary>Optional for Oracle</summary>
        Oracle = 0x40,
        /// <summary>スイッチブレードサーバ言語資源License</summary>
        Sbc = 0x80,
        /// <summary>UCSライセンス</summary>
        Ucs = 0x100,
        /// <summary>
        /// Bit 15 stands apart from the license bits 0-8, so masking with 0x1FF leaves it out.
        /// </summary>
        NotCore = 0x8000
    }
#endif

    /// <summary>
    /// Slash = 0 is the default.
    /// </summary>
    public enum PathDelimiter
    {
        Slash,
        Yen,
        BackSlash = 2,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        SubGroup = 242,
    }

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// Implicit values from Unknown = 0 to iSCSI = 7.
    /// </summary>
    public enum PortType
    {
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>LANポート</summary>
        Lan,
        /// <summary>CPUポート</summary>
        Cpu,
        /// <summary>管理専用ポート</summary>
        Management,
        /// <summary>汎用ポート</summary>
        General,
        /// <summary>仮想ポート</summary>
        Virtual,
        /// <summary>ファイバチャネルポート</summary>
        FibreChannel,
        /// <summary>iScsiポート</summary>
        iSCSI
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// Unused = 0, so an unset connection reads as unconnected.
    /// </summary>
    public enum PortConnection
    {
        /// <summary>未接続</summary>
        Unused = 0,
        /// <summary>サーバ接続済み</summary>
        Server,
        /// <summary>デバイス接続済み</summary>
        Device
    }
#endif
#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// プロトコルの種類
    /// </summary>
    public enum ProtocolType 
    {
        /// <summary>
        /// Implicit values; All is 4 and is a member of its own, not a combination.
        /// </summary>
        Unknown = 0,
        /// <summary>Transmission Control Protocol</summary>
        Tcp,
        /// <summary>User Datagram Protocol</summary>
        Udp,
        /// <summary>Internet Control Message Protocol</summary>
        Icmp,
        /// <summary>ALL</summary>
        All
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/CS_ENUMTYPES.cs
    /// <summary>
    /// USERACCOUNTのタイプ
    /// </summary>
    public enum UserAccountType
    {
        /// <summary>不明</summary>
        Unknown,
        /// <summary>一般ユーザ用</summary>
        Normal,
        /// <summary>資源管理機構用</summary>
        AdminNormal,
        /// <summary>MSPオペレータ用</summary>
        MspOperator,
        /// <summary>MSPテナント管理者用</summary>
        MspManager,
        /// <summary>MSPテナント一般ユーザ用</summary>
        MspTenant,
        /// <summary>
        /// Implicitly 6, after MspTenant.
        /// </summary>
        CaltetixScale,
    }
#endif
}

/*
 * Declares the codes for management state, manager kinds, maintenance, operating systems and
 * machine kinds. ManagedStatus, ManagerType, MaintenanceStatus and OsType hold exactly one value
 * each. The [Flags] enums ManagedSubStatus, MaintenanceOwner, MachineType and MachineSubType are
 * bit sets, combined with | and tested with &. Each of the three large flag sets names all 32 bits
 * of an int, using Reserved members for the unused positions, so any stored combination prints as
 * names rather than as a number.
 */
using System;

namespace ZenvoNor
{
    /// <summary>
    /// Not a flag set: Unknown 0, Discovered 1 and Managed 2 exclude one another. These numbers
    /// equal the ManagedSubStatus bits Discovered 0x1 and Managed 0x2, so a cast through int turns
    /// each state into its bit and turns Unknown into None.
    /// </summary>
    public enum ManagedStatus
    {
        /// <summary>不明</summary>
        Unknown,
        /// <summary>未管理</summary>
        Discovered,
        /// <summary>管理済み</summary>
        Managed
    }

    /// <summary>
    /// Bits 0-1 hold the managed state, bits 2-15 the sub-states and bits 16-22 the extension
    /// managers. Read the managed state with a mask such as value &amp; (Discovered|Managed). For
    /// example Managed|Lost|Dpm = 0x2|0x4|0x80000 = 0x80006, which masks to 0x2. None and Unknown
    /// are both 0, so HasFlag(None) is always true; compare with 0 instead.
    /// </summary>
    [Flags]
    public enum ManagedSubStatus
    {
        /// <summary>不明</summary>
        None = 0x0,
        /// <summary>不明</summary>
        Unknown = 0x0,

        #region Managed管理状態

        /// <summary>管理状態：未管理</summary>
        Discovered = 0x1,
        /// <summary>管理状態：管理済み</summary>
        Managed = 0x2,

        #endregion

        #region SubManaged管理下状態

        /// <summary>管理下状態：検出不可状態</summary>
        Lost = 0x00000004,
        /// <summary>管理下状態：削除保留状態</summary>
        DeletePending = 0x00000008,
        /// <summary>予約4</summary>
        Reserved4 = 0x00000010,
        /// <summary>管理下状態：パーツ情報通知済み</summary>
        PartsStatusNotified = Reserved4,
        /// <summary>管理下状態：パーツ情報異常状態</summary>
        Reserved5 = 0x00000020,
        /// <summary>管理下状態：パーツ情報異常</summary>
        PartsStatusAbnormal = Reserved5,
        /// <summary>PM拘束VM電源ON状態</summary>
        Reserved6 = 0x00000040,
        /// <summary>PM拘束VM電源ON状態</summary>
        RestrainedVmPowerOn = Reserved6,
        /// <summary>予約7</summary>
        Reserved7 = 0x00000080,
        /// <summary>予約8</summary>
        Reserved8 = 0x00000100,
        /// <summary>予約9</summary>
        Reserved9 = 0x00000200,
        /// <summary>予約10</summary>
        Reserved10 = 0x00000400,
        /// <summary>予約11</summary>
        Reserved11 = 0x00000800,
        /// <summary>予約12</summary>
        Reserved12 = 0x00001000,
        /// <summary>予約13</summary>
        Reserved13 = 0x00002000,
        /// <summary>予約14</summary>
        Reserved14 = 0x00004000,
        /// <summary>予約15</summary>
        Reserved15 = 0x00008000,

        #endregion

        #region MA管理状態

        /// <summary>ユーザMA管理状態</summary>
        User = 0x00010000,
        /// <summary>ESM拡張MA管理状態</summary>
        Esm = 0x00020000,
        /// <summary>Partition Viewer拡張MA管理状態</summary>
        Pim = 0x00040000,
        /// <summary>DPM_W/L拡張MA管理状態</summary>
        Dpm = 0x00080000,
        /// <summary>ストレージ装置拡張MA管理状態</summary>
        Storage = 0x00100000,
        /// <summary>ネットワーク装置拡張MA管理状態</summary>
        Network = 0x00200000,
        /// <summary>仮想マシン拡張MA管理状態</summary>
        VM = 0x00400000,
        #endregion

        /// <summary>
        /// Bits 23-31 carry only Reserved names, which completes names for all 32 bits, so ToString
        /// of any combination gives names and never a bare number.
        /// </summary>
        Reserved23 = 0x00800000,
        Reserved24 = 0x01000000,
        Reserved25 = 0x02000000,
        Reserved26 = 0x04000000,
        Reserved27 = 0x08000000,
        Reserved28 = 0x10000000,
        Reserved29 = 0x20000000,
        Reserved30 = 0x40000000,
        /// <summary>
        /// int.MinValue is 0x80000000, which is bit 31 and also the sign bit. A value with this bit
        /// set is negative, so tests such as value &gt; 0 or ordering comparisons misjudge it,
        /// while &amp; masks still work.
        /// </summary>
        Reserved31 = int.MinValue
    }

    /// <summary>
    /// マネージャの種別
    /// </summary>
    public enum ManagerType
    {
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>DPM_W/L（物理片MA）</summary>
        DpmWinLinux = 1,
        /// <summary>DPM_HP（物理片MA）</summary>
        DpmHpux = 2,
        /// <summary>vCenter MA（仮想片MA）</summary>
        VirtualCenter = 3,
        /// <summary>ESX MA（仮想片MA）</summary>
        Esx = 4,
        /// <summary>
        /// Numbers are written out from 0 to 29 with no gap, so stored values keep their meaning if
        /// members are reordered. Using the obsolete SigmaBladeController = 7 compiles but raises a
        /// warning.
        /// </summary>
        Gsx = 5,
        /// <summary>GMコンポーネント（グローバルマスター）</summary>
        GlobalMaster = 6,
        /// <summary>SigmaBlade Controller MA（物理片MA）</summary>
        /// <remarks>未使用</remarks>
        [Obsolete("SigmaBladeControllerは廃止されます。")]
        SigmaBladeController = 7,
        /// <summary>DPM (Web Server Management) MA（物理片MA）</summary>
        DpmWebServer = 8,
        /// <summary>Netvisor Pro隣接機器管理MA</summary>
        NetvisorPro = 9,
        /// <summary>Xen MA（仮想片MA）</summary>
        XenManager = 10,
        /// <summary>Xen MA（仮想片MA）</summary>
        XenHost = 11,
        /// <summary>スイッチブレード(SwitchBlade)管理MA</summary>
        SwitchBlade = 12,
        /// <summary>ストレージMA</summary>
        SeldaTor = 13,
        /// <summary>Symmetrix Agent MA</summary>
        Symmetrix = 14,
        /// <summary>Navisphere SP MA</summary>
        Clarix = 15,
        /// <summary>スタンドアロンESX MA（仮想片MA）</summary>
        StandaloneEsxManager = 16,
        /// <summary>Hyper-V Agent MA（仮想片MA）	</summary>
        HyperVManager = 17,
        /// <summary>Hyper-V MA（仮想片MA）</summary>
        HyperVHost = 18,
        /// <summary>Partition Viewer MA（物理片MA）</summary>
        Pim = 19,
        /// <summary>Hyper-V Cluster MA	</summary>
        HyperVCluster = 20,
        /// <summary>PowerControl MA（物理片MA）	</summary>
        PowerControl = 21,
        /// <summary>KVM Manager	</summary>
        KvmManager = 22,
        /// <summary>KVM Host</summary>
        KvmHost = 23,
        /// <summary>NetScaler MA（ソフトウェア型LB）</summary>
        SoftwareLoadBalancer = 24,
        /// <summary>NetAppストレージMA</summary>
        NetAppStorage = 25,
        /// <summary>SMISService</summary>
        SmisService = 26,
        /// <summary>Firewall Manager MA	</summary>
        FirewallManager = 27,
        /// <summary>ProgrammableFlow Controller MA</summary>
        ProgrammableFlowController = 28,
        /// <summary>VMware VCloud Networking and Security MA</summary>
        VCloudNetworkAndSecurity = 29,
    }
    /// <summary>
    /// マネージャの状態
    /// </summary>
    public enum MaintenanceStatus
    {
        /// <summary>不明</summary>
        Unknown,
        /// <summary>通常（メンテナンスモードOFF）</summary>
        Off,
        /// <summary>メンテナンス（メンテナンスモードON）</summary>
        On
    }
    /// <summary>
    /// メンテナンス状態を誰が変更したかを示す値
    /// </summary>
    [Flags]
    public enum MaintenanceOwner
    {
        /// <summary>指定なし</summary>
        None = 0,
        /// <summary>自分</summary>
        Self = 0x1,
        /// <summary>仮想片MA</summary>
        VM = 0x2
    }

    /// <summary>
    /// オペレーティングシステムの種別
    /// </summary>
    public enum OsType
    {
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>
        /// Codes run explicitly and contiguously from 0 to 105. Any integer in that range casts to
        /// a named member, and anything outside it stays a bare number. default(OsType) is Unknown.
        /// </summary>
        Other = 1,
        MACOS = 2,
        ATTUNIX = 3,
        DGUX = 4,
        DECNT = 5,
        Tru64UNIX = 6,
        OpenVMS = 7,
        HPUX = 8,
        AIX = 9,
        MVS = 10,
        OS400 = 11,
        OS_2 = 12,
        JavaVM = 13,
        MSDOS = 14,
        WIN3x = 15,
        WIN95 = 16,
        WIN98 = 17,
        WINNT = 18,
        WINCE = 19,
        NCR3000 = 20,
        NetWare = 21,
        OSF = 22,
        DC_OS = 23,
        ReliantUNIX = 24,
        SCOUnixWare = 25,
        SCOOpenServer = 26,
        Sequent = 27,
        IRIX = 28,
        Solaris = 29,
        SunOS = 30,
        U6000 = 31,
        ASERIES = 32,
        HPNonStopOS = 33,
        HPNonStopOSS = 34,
        BS2000 = 35,
        LINUX = 36,
        Lynx = 37,
        XENIX = 38,
        VM = 39,
        InteractiveUNIX = 40,
        BSDUNIX = 41,
        FreeBSD = 42,
        NetBSD = 43,
        GNUHurd = 44,
        OS9 = 45,
        MACHKernel = 46,
        Inferno = 47,
        QNX = 48,
        EPOC = 49,
        IxWorks = 50,
        VxWorks = 51,
        MiNT = 52,
        BeOS = 53,
        HPMPE = 54,
        NextStep = 55,
        PalmPilot = 56,
        Rhapsody = 57,
        Windows2000 = 58,
        Dedicated = 59,
        OS_390 = 60,
        VSE = 61,
        TPF = 62,
        Windows_R_Me = 63,
        CalderaOpenUNIX = 64,
        OpenBSD = 65,
        NotApplicable = 66,
        WindowsXP = 67,
        z_OS = 68,
        /// <summary>
        /// Each 32-bit and 64-bit edition pair has separate codes one apart, for example 69 and 70,
        /// so a check for that product must accept both.
        /// </summary>
        MicrosoftWindowsServer2003 = 69,
        MicrosoftWindowsServer2003_64Bit = 70,
        WindowsXP64_Bit = 71,
        WindowsXPEmbedded = 72,
        WindowsVista = 73,
        WindowsVista_64Bit = 74,
        WindowsEmbeddedforPointofService = 75,
        MicrosoftWindowsServer2008 = 76,
        MicrosoftWindowsServer2008_64Bit = 77,
        FreeBSD_64Bit = 78,
        RedHatEnterpriseLinux = 79,
        RedHatEnterpriseLinux_64Bit = 80,
        Solaris_64Bit = 81,
        SUSE = 82,
        SUSE_64Bit = 83,
        SLES = 84,
        SLES_64Bit = 85,
        NovellOES = 86,
        NovellLinuxDesktop = 87,
        SunJavaDesktopSystem = 88,
        Mandriva = 89,
        Mandriva_64Bit = 90,
        TurboLinux = 91,
        TurboLinux_64Bit = 92,
        Ubuntu = 93,
        Ubuntu_64Bit = 94,
        Debian = 95,
        Debian_64Bit = 96,
        Linux2_4_x = 97,
        Linux2_4_x_64Bit = 98,
        Linux2_6_x = 99,
        Linux2_6_x_64Bit = 100,
        /// <summary>
        /// The generic 64-bit entries come after the versioned ones: LINUX is 36 but Linux_64Bit is
        /// 101.
        /// </summary>
        Linux_64Bit = 101,
        Other_64Bit = 102,
        /// <summary>
        /// Numeric order does not group families. Windows-named members lie at 15-19, 58, 63, 67,
        /// 69-77, 103 and 105, so no single range test selects them; list the members instead.
        /// </summary>
        MicrosoftWindowsServer2008R2 = 103,
        VMwareESXi = 104,
        MicrosoftWindows7 = 105,
    }
    /// <summary>
    /// マシンタイプの種別
    /// </summary>
    /// <remarks>
    /// Machineのタイプを示す
    /// 複数の指定が可能なので列挙値にしなければならない
    /// 
    /// Unitaryだけがセットされているときは非パーティション構成のUnitary機
    /// Bladeだけがセットされているときは非パーティション構成のBlade機
    /// Unitary+Partitionがセットされているときはパーティション構成の
    /// Unitary機
    /// Blad+Partitionがセットされているときはパーティション構成の
    /// Blade機
    /// Blade+ExBladeがセットされているときは増設ブレードを含むブレード機
    /// Hypervisorがセットされているときは仮想マシンを含むMA
    /// 
    /// 物理片 ManagerType.DpmWinLinux,ManagerType.DpmHpux
    /// (物理)Unitary+None
    /// (物理)Unitary+Partition
    /// (物理)Blade+None
    /// (物理)Blade+Partition
    /// (物理)Blade+ExBlade
    /// 
    /// 仮想片 ManagerType.VirtualCenter
    /// Hypervisor+None
    /// 
    /// 物理＋仮想 ManagerType.XenHost,ManagerType.Esx
    /// Unitary+None+Hypervisor
    /// Blade+None+Hypervisor
    /// </remarks>
    [Flags]
    public enum MachineType
    {
        /// <summary>不明</summary>
        None = 0,
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>非パーティション構成のUinitary機</summary>
        Unitary = 0x1,
        /// <summary>非パーティション構成のBalde機</summary>
        Blade = 0x2,
        /// <summary>パーティション機能を含む</summary>
        Partition = 0x4,
        /// <summary>
        /// RackMount takes bit 3, next to the form bits 0-2. Reserved4-7 fill bits 4-7, so
        /// SigmaBlade and UCS sit at bits 8 and 9.
        /// </summary>
        RackMount = 0x00000008,
        Reserved4 = 0x00000010,
        Reserved5 = 0x00000020,
        Reserved6 = 0x00000040,
        Reserved7 = 0x00000080,
        SigmaBlade = 0x00000100,
        UCS = 0x00000200,
        Reserved10 = 0x00000400,
        Reserved11 = 0x00000800,
        Reserved12 = 0x00001000,
        Reserved13 = 0x00002000,
        Reserved14 = 0x00004000,
        Reserved15 = 0x00008000,
        /// <summary>仮想マシンが存在する</summary>
        VirtualMachine = 0x00010000,
        /// <summary>
        /// LostVirtualMachine is bit 17, between VirtualMachine 0x10000 and VMServer 0x40000. For
        /// example Unitary|VMServer|VMware = 0x1|0x40000|0x100000 = 0x140001.
        /// </summary>
        LostVirtualMachine = 0x00020000,
        /// <summary>仮想マシンサーバである</summary>
        VMServer = 0x00040000,
        Reserved19 = 0x00080000,
        /// <summary>
        /// Bits 20-23 each name one hypervisor product, VMware 0x100000 through Kvm 0x800000. A
        /// test for any of them is value &amp; 0xF00000, which is nonzero when at least one is set.
        /// </summary>
        VMware = 0x00100000,
        Xen = 0x00200000,
        HyperV = 0x00400000,
        Kvm = 0x00800000,
        Reserved24 = 0x01000000,
        Reserved25 = 0x02000000,
        Reserved26 = 0x04000000,
        Reserved27 = 0x08000000,
        Reserved28 = 0x10000000,
        Reserved29 = 0x20000000,
        Reserved30 = 0x40000000,
        /// <summary>
        /// As in ManagedSubStatus, bit 31 is int.MinValue, so a value with it set is negative.
        /// </summary>
        Reserved31 = int.MinValue
    }
    /// <summary>
    /// マシンタイプの種別
    /// </summary>
    [Flags]
    public enum MachineSubType
    {
        /// <summary>なし</summary>
        None = 0,
        /// <summary>不明</summary>
        Unknown = 0,
        /// <summary>ESM</summary>
        ESM = 0x00000001,
        /// <summary>クラスタ機能付き</summary>
        LogicalMachine = 0x00000002,
        /// <summary>クラスタ機能付き</summary>
        Reserved2 = 0x00000004,
        /// <summary>クラスタ機能付き</summary>
        FaultTolerantMachine = Reserved2,
        /// <summary>
        /// Each alias shares its Reserved bit, so setting TaltanorApp also tests true for Reserved3.
        /// </summary>
        Reserved3 = 0x00000008,
        /// <summary>
        /// TaltanorApp, VCenterApp and RescueApp take bits 3-5 through their Reserved partners. For
        /// example TaltanorApp|RescueApp = 0x08|0x20 = 0x28.
        /// </summary>
        TaltanorApp = Reserved3,
        Reserved4 = 0x00000010,
        VCenterApp = Reserved4,
        Reserved5 = 0x00000020,
        RescueApp = Reserved5,
        Reserved6 = 0x00000040,
        Reserved7 = 0x00000080,
        Reserved8 = 0x00000100,
        Reserved9 = 0x00000200,
        Reserved10 = 0x00000400,
        Reserved11 = 0x00000800,
        Reserved12 = 0x00001000,
        Reserved13 = 0x00002000,
        Reserved14 = 0x00004000,
        Reserved15 = 0x00008000,
        /// <summary>
        /// Master, MasterReplica and EdgeCacheReplica use bits 16-18 and the clone kinds use bits
        /// 20-23, so they combine without overlap. For example Master|FullClone = 0x10000|0x100000
        /// = 0x110000.
        /// </summary>
        Master = 0x00010000,
        MasterReplica = 0x00020000,
        EdgeCacheReplica = 0x00040000,
        Reserved19 = 0x00080000,
        /// <summary>
        /// The four clone bits add up to 0xF00000, so value &amp; 0xF00000 picks out whichever
        /// clone kind is set.
        /// </summary>
        FullClone = 0x00100000,
        HWProfileClone = 0x00200000,
        DiffClone = 0x00400000,
        DiskClone = 0x00800000,
        Reserved24 = 0x01000000,
        Reserved25 = 0x02000000,
        Reserved26 = 0x04000000,
        Reserved27 = 0x08000000,
        Reserved28 = 0x10000000,
        Reserved29 = 0x20000000,
        Reserved30 = 0x40000000,
        Reserved31 = int.MinValue
    }
}

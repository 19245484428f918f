namespace ZenvoNor {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="OsType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum OsType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MACOS = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ATTUNIX = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DGUX = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DECNT = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tru64UNIX = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenVMS = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPUX = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AIX = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MVS = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OS400 = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OS_2 = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JavaVM = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MSDOS = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WIN3x = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WIN95 = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WIN98 = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WINNT = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WINCE = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NCR3000 = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetWare = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OSF = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DC_OS = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReliantUNIX = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SCOUnixWare = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SCOOpenServer = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sequent = 27,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IRIX = 28,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Solaris = 29,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SunOS = 30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        U6000 = 31,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ASERIES = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPNonStopOS = 33,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPNonStopOSS = 34,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BS2000 = 35,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LINUX = 36,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lynx = 37,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XENIX = 38,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VM = 39,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InteractiveUNIX = 40,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BSDUNIX = 41,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FreeBSD = 42,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetBSD = 43,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GNUHurd = 44,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OS9 = 45,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MACHKernel = 46,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inferno = 47,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        QNX = 48,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EPOC = 49,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IxWorks = 50,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VxWorks = 51,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MiNT = 52,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BeOS = 53,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HPMPE = 54,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextStep = 55,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PalmPilot = 56,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rhapsody = 57,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Windows2000 = 58,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dedicated = 59,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OS_390 = 60,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VSE = 61,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TPF = 62,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Windows_R_Me = 63,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CalderaOpenUNIX = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenBSD = 65,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotApplicable = 66,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsXP = 67,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        z_OS = 68,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MicrosoftWindowsServer2003 = 69,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MicrosoftWindowsServer2003_64Bit = 70,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsXP64_Bit = 71,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsXPEmbedded = 72,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsVista = 73,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsVista_64Bit = 74,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindowsEmbeddedforPointofService = 75,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MicrosoftWindowsServer2008 = 76,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MicrosoftWindowsServer2008_64Bit = 77,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FreeBSD_64Bit = 78,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RedHatEnterpriseLinux = 79,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RedHatEnterpriseLinux_64Bit = 80,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Solaris_64Bit = 81,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SUSE = 82,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SUSE_64Bit = 83,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SLES = 84,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SLES_64Bit = 85,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NovellOES = 86,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NovellLinuxDesktop = 87,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SunJavaDesktopSystem = 88,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mandriva = 89,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mandriva_64Bit = 90,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TurboLinux = 91,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TurboLinux_64Bit = 92,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ubuntu = 93,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ubuntu_64Bit = 94,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Debian = 95,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Debian_64Bit = 96,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux2_4_x = 97,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux2_4_x_64Bit = 98,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux2_6_x = 99,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux2_6_x_64Bit = 100,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Linux_64Bit = 101,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other_64Bit = 102,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MicrosoftWindowsServer2008R2 = 103,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMwareESXi = 104,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MicrosoftWindows7 = 105,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="OverlayVlanType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum OverlayVlanType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vxlan = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VCNS = 2,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PartsGroupType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PartsGroupType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        General = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cell = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ior = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuBlade = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IoBlade = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SwitchModule = 6,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        PeripheralBlade = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Individuality = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Machine = 9,
        // The KVM provider's group of a machine's CPUs (028).
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CPU = 10,
        // 036 VM builders: other names of CPU and of General (the group of a machine's own NICs and HBAs)
        CpuGroup = CPU,
        OwnHardware = General,
        // Other versions' names used by the ESMPRO provider (026).
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Physical = 358,
        // 030 placement: another spelling of CPU
        Cpu = CPU,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Basic = 600,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Simple = 601,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkInterface = 640,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Parts = 641,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Nic = NetworkInterface,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hba = 855,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PartsType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PartsType : int {    
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Processor = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Memory = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Nic = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hba = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Emezzanine = 5,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskArray = 6,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FiberChannelCard = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        // 007 DiskController: the parts that carry disk controller links are the HBAs (050 SetHba creates and links them as Hba)
        INTEGRATED_STORAGE = Hba,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NETWORK = 9,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NIC = Nic,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkCard = 10,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkInterface = 11,
        NetworkPortCard = Nic,
        // The KVM provider's names (028): other spellings of Processor and Hba.
        CPU = Processor,
        HBA = Hba,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ND = Nic,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FC = Hba,
        // 036 VM builders: other names of Processor, Hba (an FC HBA and its port) and Nic (a NIC, matched by its MAC address, and its port)
        Cpu = Processor,
        FibreChannelDevice = Hba,
        FCPort = Hba,
        MacAddress = Nic,
        Port = Nic,
        // Another version's spelling (008 Machine)
        HostBusAdapter = Hba,
        // 028 KVM provider: another name of Nic
        NetworkAdapter = Nic,
        // Other versions' names used by the ESMPRO provider (026).
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hdd = 358,
        // Other versions' names used by the storage providers (050). The IO adapters that connect disk controllers are the HBAs.
        IoAdapter = Hba,
        Adapter = Hba,
        // 050 NetApp provider: the parts through which a machine reaches an NFS disk controller are its NICs (CollectStorage links them by PartsType.Nic)
        DiskController = Nic,
        NfsServer = Nic,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Interface = 847,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Net = 848,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalNic = 849,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Storage = 850,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VIRTUAL_MACHINE = 851,
        // 053 server set: names of another version that the connector's operations read
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiskArrayParts = 748,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        LAN = Nic,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProcessorType = 692,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Switch = 694,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Network = NETWORK,
    }
    
    [System.Flags()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PermissionMode", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PermissionMode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Execute = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Write = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Read = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Modify = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FullControl = 16,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PhysicalGroupType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PhysicalGroupType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Chassis = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rack = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Datacenter = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceGroup = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserSetting = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        SmartGroup = 6,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChatsGroup = Chassis,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RackGroup = Rack,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoloGroup = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CBChatsGroup = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RomeChassisGroup = 9,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VenusChassisGroup = 10,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BladeChassis = 11,
        // Another version's name of Unknown: its callers (the shell, 007's Machine DAO) mean a node of no physical group.
        None = Unknown,
        // 036 VM builders: a machine's physical group, a kind of its own
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Physical = 275,
        // Another version's kind (008 Machine)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmImages = 317,
        // 028 KVM provider: a datacenter of a client
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Physical_client = 276,
        // Another version's kind (008 Scenario)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMServerGroup = 318,
        // Another version's kinds (008 Node)
        Unset = Unknown,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagerGroup = 319,
        // another version's group of a manager's machines (008 Node): this version's Datacenter, as the VM builders make it
        MachineGroup = Datacenter,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LanConnectGroup = 321,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WANConnectGroup = 322,
        // Another version's name of Unknown (the shell).
        Unspecified = Unknown,
        // Other versions' names used by the providers (021/033/045/054).
        DATA_CENTER = Datacenter,
        // 030 placement: a virtual physical group
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Virtual = 413,
        // 053 RoleUtility: another version's resource groups
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManualType = 711,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SubSystemType = 712,
        // Another version's group of a manager's VM servers (042 PreprocessResourceEvent, 053 GetVirtualManagerByVMServerMachineId):
        // this version's Datacenter, as the VM builders make it.
        VM = Datacenter,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BasicDatacenter = 1516,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ComputeServerCluster = 1517,
        DATACENTER = Datacenter,
        // 022 parts: other versions' spellings of members above
        DataCenter = Datacenter,
        // 053 server set: names of another version that the connector's operations read
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Network = 1476,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BusinessGroup = 1449,
        CHASSIS = Chassis,
        // another version's group of a manager's VM servers (053's Virtual tree): this version's Datacenter
        ESXiHostGroup = Datacenter,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExecuteGroup = 1451,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Execution = 1452,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogicGroup = 1453,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrivatePool = 1454,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PublicPool = 1455,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PublicPoolRoot = 1456,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RESOURCE_VIEW = 1457,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Raid = 1458,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourcePool = 1459,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VIRTUAL_VIEW = 1460,
        // a smart group (053 lists, exports and deletes the smart groups under a place by it)
        WorkArea = SmartGroup,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Management = 1719,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Platform = 1720,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cluster = 2962,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Folder = 2963,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagementServer = 2964,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NORMAL_DATACENTER = 2965,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PMServer = 2966,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Region = 2967,
    }

    
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyActionCondition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PolicyActionCondition : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERIAL_PREVIOUS_ENDS_NORMALLY = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERIAL_PREVIOUS_ENDS_ABNORMALLY = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRE_REGISTRATION_ENDS = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERIAL_WHENEVER_PREVIOUS_ENDS = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PARALLEL = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERIAL_PRE_REGISTRATION_ENDS_NORMALLY = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERIAL_PRE_REGISTRATION_ENDS_ABNORMALLY = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PARALLEL_PREVIOUS_ENDS_NORMALLY = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERIAL_ALWAYS = 8,

        // Conditions of another version that the job processor (027 JobProceesor) reads.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 351,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pending = 352,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Parallel = 353,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WaitCompletedOrFail = 354,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContinuedOnError = 355,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WaitSuspend = 356,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WaitCompletedAfterRelease = 357,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReleaseJobID = 358,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReleaseForFail = 359,
        // 053 UniversalConnectorServer: another version's condition of the VM server connect orders
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Synchronization = 768,
        // 053 UniversalConnector: another version's condition of the backup/restore orders
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Restore = 769,
        // 053 server set: names of another version that the connector's operations read
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BeforeExecution = 1646,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CompleteStatus = 1647,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Continue = 1648,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Done = 1649,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EvaluateOnceWhenAgentIsNormal = 1650,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InternalOperation = 1651,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Nothing = 1652,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 1653,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Always = 1661,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Anytime = 1662,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DoNotCare = 1663,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FREE = 1664,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failure = 1665,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GROUP_OPERATION = 1666,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Immediate = 1667,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IndicationReceived = 1668,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NO_CONDITION = 1669,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Normal = 1670,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnComplete = 1671,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnResult = 1672,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        POLICY = 1673,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Safe = 1674,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Standby = 1675,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyncAbnormalEnd = 1676,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SyncProcessingState = 1677,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnlimitedTimes = 1678,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmServerBooting = 1679,
    }

    
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyActionType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PolicyActionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dummy = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ActionSequence = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Escalation = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Notice = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 5,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        System = 6,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Machine = 7,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyEventCompositType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PolicyEventCompositType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WITHOUT = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        COMPOUND = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PLURAL = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        InFixTime = 3,

        // No composition set, another version's value (027 PolicyUtility).
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNDEFINED = 376,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Chronological = 937,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoEvent = 938,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OrEvent = 939,
    }


    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyParametersType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PolicyParametersType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        String = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Int = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Bool = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        EditableString = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enum = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FromEvent = 6,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Boolean = Bool,
        // Another version's type (042 ResourceEventAnalyzer): the parameter names a model of the event's target;
        // a data member, as a stored parameter of this type goes out in the connector's policy replies
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Modelobject = 437,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PolicyType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogicalGroup = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmsManager = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Logical = LogicalGroup,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Virtualization = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Custom = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmServer = 5,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProductOperator = 465,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="PoolRange", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PoolRange : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroupAndShared = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroupOnly = 1,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PortConnection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PortConnection : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unused = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Server = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Device = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 3,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PortType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PortType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lan = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cpu = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Management = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        General = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Virtual = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FibreChannel = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        iSCSI = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualFabricInterface = 8,
        // Other versions' names used by the network providers (029).
        CPU = Cpu,
        LAN = Lan,
        MANAGEMENT = Management,
        UNKNOWN = Unknown,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Managed = 361,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NIC = 362,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ethernet = 620,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Uplink = 1145,
        // Other versions' names used by the NetvisorPro provider (029). A LAN end point is a LAN port.
        Port = Lan,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PowerStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PowerStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Off = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        On = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Suspend = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OFF = Off,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ON = On,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Suspended = Suspend,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PoweredOn = On,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerOff = Off,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = On,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Run = Running,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerOn = PoweredOn,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stand_by = 4,
        // 028 KVM provider: other spellings of On, Off and Suspend; a pending power state
        on = On,
        suspended = Suspend,
        PowerSuspended = Suspend,
        POWER_OFF = Off,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PENDING = 305,
        // Other versions' names used by the ESMPRO provider (026).
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotApplicable = 436,
        // 030 placement: another spelling of Off
        PoweredOff = Off,
        Operating = On,
        // 022 power control units: another spelling of Suspend
        SUSPEND = Suspend,
        // 040 ReportManager: another spelling of Off
        Stop = Off,
        // 030 placement: other spellings of On and Off
        Active = On,
        Inactive = Off,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        ACPI_power_state_S0_working = On,
        ACPI_power_state_S5_G2__soft_off = Off,
        FINE = On,
        NoSupport = NotApplicable,
        Normal = On,
        NotAvailable = NotApplicable,
        POWER_ON = On,
        Power_On = On,
        Poweroff = Off,
        Poweron = On,
        STOP = Off,
        SWITCH_OFF = Off,
        Start = On,
        Stopped = Off,
        off = Off,
        poweredOn = On,
        suspend = Suspend,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Initializing = 936,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Invalid = 937,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Powering = 938,
        // 022 parts: other versions' spellings of members above
        Up = On,
        POWERED_OFF = PoweredOff,
        // 035 PIM: another spelling of Off; a power state not set yet
        Down = Off,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotUse = 1187,
        // 050 SMI-S provider: a machine being reset (it keeps running)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reset = 1421,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="PreviousPoolStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PreviousPoolStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Shared = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Group = 2,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeactivatedServer = 848,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NOT_SET = 849,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Register = 850,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Running = 851,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunningPool = 852,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PrivateVlanType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PrivateVlanType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Community = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Isolated = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Promiscuous = 3,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 539,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CLONE = 1431,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRIMARY = 1432,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SECONDARY = 1433,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfileRequest", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ProfileRequest : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Add = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Remove = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Modify = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disconnect = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rename = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Masking = 6,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Copy = 7,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Expand = 8,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Connect = 9,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Detach = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Create = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Destroy = 12,
        // 028 KVM provider: other names of Create and Remove
        CREATE = Create,
        // Other versions' names used by the providers (021/033/045/054).
        ADD = Add,
        Delete = Remove,
        DELETE = Remove,
        Make = Create,
        // Other versions' names used by the network providers (029).
        CreateNew = Create,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateOrCreateNew = 613,
        // 030 placement: a storage profile that must be met
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Require = 412,
        // 050 SeldaTor provider: a storage profile to assign (Add) or to release (Remove)
        ELEMENTABLE = Add,
        UNELEMENTABLE = Remove,
        // 030 placement: another spelling of Create
        Created = Create,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AddBackup = 1236,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 1237,
        Change = Modify,
        Creation = Create,
        Default = None,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disabled = 1238,
        Disconnection = Disconnect,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        External = 1239,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExternalDual = 1240,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExternalNetworkBackup = 1241,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InternalNetworkBackup = 1242,
        MODIFY = Modify,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NOT_Use = 1243,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Neoptune_Frozen_Replica = 1244,
        NoOperation = None,
        Not_Request = None,
        Nothing = None,
        REGIST = Add,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReRegist = 1245,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Recover = 1246,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RemoveByBackup = 1247,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Specify = 1248,
        TRY_CREATE = Create,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TRY_UPDATE = 1249,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TRY_UPDATE_OR_CREATE = 1250,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Take_Over = 1251,
        UNREGIST = Remove,
        Unchanged = None,
        Unknown = None,
        Update = Modify,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateAlways = 1252,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateFileName = 1253,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UseOriginal = 1254,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UseTheSame = 1255,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ASSIGN_FORMANUAL_DISK_VOLUME = 867,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Assign = 868,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FirewallEdit = 869,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FirewallRemove = 870,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Import = 871,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoChange = 872,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RELEASE_FORMANUAL_DISK_VOLUME = 873,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Release = 874,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnSet = 875,
        // 060 web connector: a network profile that only states the NIC as it is (no request)
        State = None,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Configure = 1934,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enable = 1935,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogicalResource = 1936,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Set = 1937,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unconfigure = 1938,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Validate = 1939,
        
        // 050 Clarix provider: another spelling of Remove
        Del = Remove,
        // 050 SMI-S provider: other spellings of Add and Remove
        ALLOCATE = Add,
        UNALLOCATE = Remove,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfileSource", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ProfileSource : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Host = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Model = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Group = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Scenario = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        NamedMachineProfile = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Machine = 6,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        NamedHostProfile = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Default = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Definition = 9,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Definition_DefinitionProfileId = 10,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Engine = 11,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExecutableScenario = 12,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        General = 13,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Group_ModelProfileId = 14,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IndividualServer = 15,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NamedMachine = 16,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 17,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OwnerServerGroup = 18,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalAgentGroup = 19,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Resource_ModelProfileId = 20,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunningServerGroup = 21,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Server = 22,
        // a host's own parts (007 reads a host's profile under it; the shell and 053 SetMachineProfile name it Host)
        ServerDefinition = Host,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceGroup = 24,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServiceTemplate = 25,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Standalone = 26,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TenantAdmin = 27,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UsingScenario = 28,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Window = 29,
        // 053 server set: names of another version that the connector's operations read
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GROUP = Group,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERVER_DEFINITION = ServerDefinition,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GROUP_DEFINITION = 218,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HostRegistration = 219,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID = 220,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Registration = 221,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Resource = 222,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerGroup = 223,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerGroupForCloud = 224,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerGroupVm = 225,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerModelInfo = 226,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserCreated = 227,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Folder = 741,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HostDefinition = 743,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HostProfile = 744,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Import = 747,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineAttribute = 748,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineProfile = 749,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagedResource = 750,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagementFunction = 751,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OsImage = 752,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Physical = 753,
        // a named host profile (053 GetHostProfile tags a named profile's parts with it)
        Profile = NamedHostProfile,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ScenarioAttribute = 756,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SelectedResource = 757,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerDefinitionAttribute = 758,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerGroupCommonAttribute = 760,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerGroupServerAttribute = 761,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemImage = 763,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ucon = 764,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMServerGroup = 765,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Virtual = 766,
        
        // 060's GroupLogic (another version): a group's own profile and a VM model's setting.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ComputerSystem = 629,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMModelSetting = 630,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AutoPoolTemplate = 928,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Container = 929,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HardwareProfileRepairCost = 930,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OwnServer = 931,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OwnerModelGroup = 932,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OwnerServerDefinition = 933,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunningModelGroup = 934,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunningServerDefinition = 935,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        User = 936,
    }

    [System.Flags()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfileVlanType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ProfileVlanType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Port = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MacAddress = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Protocol = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IpSubnet = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vlan = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Trunk = 32,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Private = 64,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Community = 65536,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Isolated = 131072,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Promiscuous = 262144,
        // Other versions' names used by the network providers (029). (new bits 0x80, 0x100)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CnCOSS_SWB_VLAN = 128,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TNAS_VLAN = 256,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values on free bits
        NONE = None,
        PORT = Port,
        PRIVATE = Private,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRIVATE_ALL = 512,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRIVATE_COMMUNITY = 1024,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRIVATE_ISOLATED = 2048,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRIVATE_PROMISCUOUS = 4096,
        TRUNK = Trunk,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PVlanCommunity = 0x00002000, // free bit 13
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PVlanIsolated = 0x00004000, // free bit 14
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PVlanPromiscuous = 0x00008000, // free bit 15
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Primary = 0x00080000, // free bit 19
        [System.Runtime.Serialization.EnumMemberAttribute()]
        QinQ = 0x00100000, // free bit 20
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Secondary = 0x00200000, // free bit 21
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tagging = 0x00400000, // free bit 22
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TaggingVlanId = 0x00800000, // free bit 23
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TaggingVlanRange = 0x01000000, // free bit 24
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Untagging = 0x02000000, // free bit 25
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VLAN_TYPE_NORMAL = 0x04000000, // free bit 26
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VlanNo = 0x08000000, // free bit 27
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VlanTrunk = 0x10000000, // free bit 28
        // Other versions' names used by the NetvisorPro provider (029).
        PortBase = Port,
        ProtocolBase = Protocol,
    }

    [System.Flags()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProtocolStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ProtocolStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsDefault = 1,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Active = 0x2,  // free bit 1
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inactive = 0x4,  // free bit 2
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ProtocolType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ProtocolType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tcp = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Udp = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Icmp = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 4,

        // Other versions' spellings, and the protocols the firewall rules name.
        
        None = Unknown,
        
        TCP = Tcp,
        
        UDP = Udp,
        
        ICMP = Icmp,
        
        ALL = All,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IGMP = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MULTI_PROTOCOL = 6,
        // Another version's name of Unknown (the shell).
        NotConfigured = Unknown,
    }
    
    [System.Flags()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum RequestStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Requested = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rejected = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Approved = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Processing = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aborted = 64,

        // Request states of another version (027 Collector's clean-up of hosts), free bits.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EDITING = 4096,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CLEARING = 8192,
        // Install states of another version (005 LoopProcess), free bits.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Waiting = 16384,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoOperation = 32768,
        // 022 parts: other versions' spellings of members above
        completed = Completed,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        COMPLETE_OK = 0x00000080, // free bit 7
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fault = 0x00000100, // free bit 8
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InProcess = 0x00000200, // free bit 9
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MOVE_SET_COMPLETED = 0x00000400, // free bit 10
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MOVE_SET_FAILED = 0x00000800, // free bit 11
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MOVE_SET_MOVING = 0x00010000, // free bit 16
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationalTransition = 0x00020000, // free bit 17
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationalTransitionFailed = 0x00040000, // free bit 18
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationalTransitionSucceed = 0x00080000, // free bit 19
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RUNNING = 0x00100000, // free bit 20
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemRequest = 0x00200000, // free bit 21
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMMaking = 0x00400000, // free bit 22
    }

    
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum RequestType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Create = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reconstruct = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Revert = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApplyProfile = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Snapshot = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Backup = 6,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Extend = 7,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Startup = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reboot = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Suspend = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Shutdown = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerOn = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerOff = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reset = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerCycle = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dump = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LedTurnOn = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LedTurnOff = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AcpiShutdown = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Assign = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Release = 21,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Replace = 22,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reconfigure = 23,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChangeGroup = 24,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Deploy = 25,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        MoveVM = 26,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failover = 27,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        OptimizedPlacement = 28,
        // Another version's spelling (008 DeploymentUtl)
        ReplaceLogicalServer = Replace,

        // Request of another version: a job whose action states no request (002 Job.RequestStatus).
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Busy = 457,
        // A suspended and resumed provisioning job, another version's request (005 LoopProcess).
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Provision = 458,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JobExecChangePowerState = 892,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReplaceCancel = 701,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModelGroupRelease = 702,
    }


    
    [System.Runtime.Serialization.DataContractAttribute(Name="ResourcePoolType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ResourcePoolType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Shared = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dedicated = 1,
        // Another version's name of a pool private to a tenant (the shell's -private profiles, the connector's tenant
        // checks): this version's Dedicated, which the console stores and offers.
        Tenant = Dedicated,
        // Another version's name of the shared (public) pool (the shell's profile create).
        ResourcePool = Shared,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Common = 466,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Extended = 467,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Private = 468,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Special = 469,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SubPool = 470,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unspecified = 471,
        // 061 web console: another name of Unspecified, which 053's CreateNamedMachineProfile gives a profile of no pool
        None = Unspecified,
    }
}

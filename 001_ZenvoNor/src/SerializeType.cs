using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;
namespace ZenvoNor {
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="RoleType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum RoleType {
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        ForAll = 1,
        
        [EnumMemberAttribute()]
        ForSystem = 2,
        
        [EnumMemberAttribute()]
        ForResource = 4,
        
        [EnumMemberAttribute()]
        Administrator = 8,
        
        [EnumMemberAttribute()]
        Operator = 16,
        
        [EnumMemberAttribute()]
        Observer = 32,
        
        [EnumMemberAttribute()]
        NoAuthority = 64,
        
        [EnumMemberAttribute()]
        UserSetting = 128,
        
        [EnumMemberAttribute()]
        Particular = 256,
        [EnumMemberAttribute()]
        Resource = 512,
        [EnumMemberAttribute()]
        System = 1024,
        [EnumMemberAttribute()]
        ServerOperator = 2048,
        // 053 RoleUtility: another version's roles, on the free bits 12-14
        [EnumMemberAttribute()]
        SupervisorRole = 4096,
        [EnumMemberAttribute()]
        PowerUserRole = 8192,
        [EnumMemberAttribute()]
        GeneralRole = 16384,
        // 053 server set: names of another version that the connector's operations read
        [EnumMemberAttribute()]
        ADMIN = ForAll, // with SYSTEM_ADMIN, RESOURCE_ADMIN the roles' scopes (053 EnumerateRole, EnumeratePrivilege)
        [EnumMemberAttribute()]
        Admin = Administrator,
        [EnumMemberAttribute()]
        None = Unknown,
        [EnumMemberAttribute()]
        Operation = Operator,
        [EnumMemberAttribute()]
        View = Observer,
        [EnumMemberAttribute()]
        Monitor = Observer,
        [EnumMemberAttribute()]
        ACCESS_NO_LIMIT = 0x60000000, // unused combination of high bits
        [EnumMemberAttribute()]
        AllForAdmin = ForAll | Administrator,
        [EnumMemberAttribute()]
        AllPermission = 131072, // free bit 17
        [EnumMemberAttribute()]
        DMS_WRITE = 262144, // free bit 18
        [EnumMemberAttribute()]
        EXTERNAL = 524288, // free bit 19
        [EnumMemberAttribute()]
        Element = 1048576, // free bit 20
        [EnumMemberAttribute()]
        INTERNAL = 2097152, // free bit 21
        [EnumMemberAttribute()]
        Implicit = 4194304, // free bit 22
        [EnumMemberAttribute()]
        MachineMgrView = 8388608, // free bit 23
        [EnumMemberAttribute()]
        MappingSettingGroup = 16777216, // free bit 24
        [EnumMemberAttribute()]
        MappingSettingResourcePool = 33554432, // free bit 25
        [EnumMemberAttribute()]
        MappingSettingSystem = 67108864, // free bit 26
        [EnumMemberAttribute()]
        MonitorEdit = 134217728, // free bit 27
        [EnumMemberAttribute()]
        ResourcePermission = 268435456, // free bit 28
        [EnumMemberAttribute()]
        SystemEnv = 536870912, // free bit 29
        [EnumMemberAttribute()]
        SystemOperate = 1073741824, // free bit 30
        [EnumMemberAttribute()]
        SystemPermission = 0x30000, // unused combination of high bits
        [EnumMemberAttribute()]
        SystemTarget = 0x50000, // unused combination of high bits
        [EnumMemberAttribute()]
        SYSTEM_ADMIN = ForSystem,
        [EnumMemberAttribute()]
        RESOURCE_ADMIN = ForResource,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApiConnectionRole = 0x8000,  // free bit 15
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TOPOLOGY_INFORMATION = 0x10000,  // free bit 16
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ServerGroupType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ServerGroupType {
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        Category = 1,
        
        [EnumMemberAttribute()]
        General = 2,
        
        [EnumMemberAttribute()]
        Physical = 3,
        
        [EnumMemberAttribute()]
        VM = 4,
        
        [EnumMemberAttribute()]
        VMServer = 5,
        [EnumMemberAttribute()]
        Address = 6,
        [EnumMemberAttribute()]
        BareMetal = 7,
        [EnumMemberAttribute()]
        Enterprise = 8,
        [EnumMemberAttribute()]
        Folder = 9,
        [EnumMemberAttribute()]
        Model = 10,
        [EnumMemberAttribute()]
        Navigator = 11,
        [EnumMemberAttribute()]
        NetworkSlotFolder = 12,
        [EnumMemberAttribute()]
        None = 13,
        [EnumMemberAttribute()]
        Normal = 14,
        [EnumMemberAttribute()]
        Operate = 15,
        [EnumMemberAttribute()]
        PhysicalNetwork = 16,
        [EnumMemberAttribute()]
        Pool = 17,
        [EnumMemberAttribute()]
        Resource = 18,
        [EnumMemberAttribute()]
        ResourceDomain = 19,
        [EnumMemberAttribute()]
        ResourcePool = 20,
        [EnumMemberAttribute()]
        Root = 21,
        [EnumMemberAttribute()]
        Server = 22,
        [EnumMemberAttribute()]
        ServerFolder = 23,
        [EnumMemberAttribute()]
        ServerModel = 24,
        [EnumMemberAttribute()]
        Service = 25,
        [EnumMemberAttribute()]
        ServiceTemplate = 26,
        [EnumMemberAttribute()]
        TenantSub = 27,
        [EnumMemberAttribute()]
        Virtual = 28,
        [EnumMemberAttribute()]
        VirtualMachine = 29,
        [EnumMemberAttribute()]
        VirtualMachineSetting = 30,
        [EnumMemberAttribute()]
        VirtualNetwork = 31,
        [EnumMemberAttribute()]
        VirtualSwitch = 32,
        [EnumMemberAttribute()]
        VmHostFolder = 33,
        [EnumMemberAttribute()]
        VmHttpLoadBalancer = 34,
        [EnumMemberAttribute()]
        VmMirror = 35,
        [EnumMemberAttribute()]
        VmModel = 36,
        [EnumMemberAttribute()]
        VmServerModel = 37,
        [EnumMemberAttribute()]
        Standard = 1900,
        [EnumMemberAttribute()]
        LogicalGroup = 1901,
        [EnumMemberAttribute()]
        ServerFarm = 1902,
        [EnumMemberAttribute()]
        ServerPool = 1903,
        [EnumMemberAttribute()]
        VirtualGroup = 1904,
        [EnumMemberAttribute()]
        Network = 38,
        [EnumMemberAttribute()]
        Storage = 39,
        [EnumMemberAttribute()]
        Job = 40,
        [EnumMemberAttribute()]
        Group = 41,
        [EnumMemberAttribute()]
        RunningGroup = 42,
        [EnumMemberAttribute()]
        ServerGroup = 43,
        // Another version's spelling (008 Node): not set
        Unset = Unknown,
        // 036 VM builders: a floating VM's pool group under another name; a VM server's group of that version
        [EnumMember()]
        FloatingPool = Pool,
        [EnumMember()]
        CaltetixVMServer14 = 643,
        // A group with virtual machines, another version's type (002 Escalation).
        [EnumMemberAttribute()]
        GroupWithVirtual = 483,
        // Another version's name of the group type of a host's node: host nodes come back with Unknown (the shell).
        ServerDefinition = Unknown,
        // 030 placement: other spellings of VMServer, Category and Pool; groups of that version
        VMS = VMServer,
        VmsGroup = VMServer,
        GROUP = Category,
        VMPool = Pool,
        [EnumMemberAttribute()]
        Global = 741,
        [EnumMemberAttribute()]
        VMTemplate = 742,
        [EnumMemberAttribute()]
        OperationTemplate = 743,
        [EnumMemberAttribute()]
        CpuCompatibilityGroup = 744,
        // 053 MachineUtility: another version's group kinds
        [EnumMemberAttribute()]
        Composite = 851,
        [EnumMemberAttribute()]
        Host = 852,
        // 053 RoleUtility: another version's category and resource groups
        [EnumMemberAttribute()]
        ServerType = 853,
        [EnumMemberAttribute()]
        ResourceType = 854,
        // A cluster and its template group, another version's types (042 PreprocessResourceEvent).
        [EnumMemberAttribute()]
        CLUSTER = 484,
        [EnumMemberAttribute()]
        CLUSTERTEMPLATE = 485,
        // 035 alive monitoring: other names of Physical and VMServer
        PhysicalServer = Physical,
        ManagementServer = VMServer,
        // 053 UniversalConnectorServer: other names of this version's models (Physical, VM, VMServer); another version's tenant, OVF/definition-format model and placement (Specify) groups
        PhysicalModel = Physical,
        VirtualMachineModel = VM,
        VirtualMachineServerModel = VMServer,
        [EnumMemberAttribute()]
        Tenant = 1187,
        [EnumMemberAttribute()]
        OvfModel = 1188,
        [EnumMemberAttribute()]
        ModelDefinitionFormat = 1189,
        [EnumMemberAttribute()]
        Specify = 1190,
        // 040 ReportManager: another spelling of the physical machine model group
        PM = Physical,
        // 022 parts: other versions' spellings of members above
        VMHost = VMServer,
        VIRTUAL_MACHINE = VirtualMachine,
        VM_SERVER = VMServer,
        VmServer = VMServer,

        // 030 placement: other spellings of the VM and VM server groups and of the unset type; the guest OS group of another version
        VmGroup = VM,
        VmsManager = VMServer,
        Unassigned = Unknown,
        [EnumMemberAttribute()]
        VmGuestOSGroup = 1457,
        // 053 server set: names of another version that the connector's operations read
        [EnumMemberAttribute()]
        VMModel = VmModel,
        [EnumMemberAttribute()]
        VMServerModel = VmServerModel,
        [EnumMemberAttribute()]
        Vm = VM,
        [EnumMemberAttribute()]
        CarryOverGroup = 1744,
        [EnumMemberAttribute()]
        Cloud = 1745,
        [EnumMemberAttribute()]
        CloudOrganization = 1746,
        [EnumMemberAttribute()]
        Common = 1747,
        [EnumMemberAttribute()]
        CustomGroup = 1748,
        [EnumMemberAttribute()]
        GeneralGroup = 1749,
        [EnumMemberAttribute()]
        GuestVmModel = 1750,
        [EnumMemberAttribute()]
        HardwareGroup = 1751,
        [EnumMemberAttribute()]
        HostGroup = 1752,
        [EnumMemberAttribute()]
        ModelGroup = 1753,
        [EnumMemberAttribute()]
        Mold = 1754,
        [EnumMemberAttribute()]
        OperatingGroup = 1755,
        [EnumMemberAttribute()]
        Package = 1756,
        [EnumMemberAttribute()]
        PoolGroup = 1757,
        [EnumMemberAttribute()]
        PortalView = 1758,
        [EnumMemberAttribute()]
        Profile = 1759,
        [EnumMemberAttribute()]
        Repository = 1760,
        [EnumMemberAttribute()]
        RestrictionGroup = 1761,
        [EnumMemberAttribute()]
        RootVmHostModel = 1762,
        [EnumMemberAttribute()]
        ScalingUpGroup = 1763,
        [EnumMemberAttribute()]
        SystemGroup = 1764,
        [EnumMemberAttribute()]
        TemplateGroup = 1765,
        [EnumMemberAttribute()]
        VmGuestGroup = 1767,
        [EnumMemberAttribute()]
        VmHardAssigned = 1768,
        [EnumMemberAttribute()]
        VmModelGroup = 1769,
        [EnumMemberAttribute()]
        VmOnlineModelGroup = 1770,
        [EnumMemberAttribute()]
        VmPoolGroup = 1771,

        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ActualEnvironment = 1373,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Adm = 1374,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllOtherOrUnknown = 1375,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Blade = 1376,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CLUSTER_GROUP = 1377,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CONTAINER = 1378,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClusterModelGroup = 1379,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Definition = 1382,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DesignSheetGroup = 1383,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EXECUTION_GROUP = 1384,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GeneralPurpose = 1386,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HostDefinition = 1387,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ideal = 1388,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InstanceGroup = 1389,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        JOB_GROUP = 1390,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LibraryGroup = 1391,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Location = 1392,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ModellingModel = 1394,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Null = 1395,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        POOL_BLOCKSERVER = 1397,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PhysicalIO = 1398,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerSavingModel = 1399,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrimeStorage = 1400,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Provision = 1401,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProxyServer = 1402,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RESOURCE_CHASSIS = 1403,
        RESOURCE_POOL = ResourcePool,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RUNNINGTEMPLATE = 1404,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceGroup = 1405,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceHolder = 1406,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERVICE_START_AND_STOP_CLUSTER = 1407,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SUPPORT = 1408,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerGroupUnderTemplate = 1409,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerGroupUnderVirtualMachine = 1410,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SharedPool = 1411,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sub = 1412,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SubGroup = 1413,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Type = 1415,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMGuestGroup = 1416,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMServerGroup = 1417,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachineServer = 1418,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualPoolGroup = 1419,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmHost = 1421,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        v = 1422,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Destination = 1916,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GuestSource = 1917,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HostSource = 1918,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Source = 1919,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CategoryGroup = 2427,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CodeProfile = 2428,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NormalGroup = 2429,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ExecutableModel = 2900,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MasterModel = 2901,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReservedModel = 2902,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMwareESX = 2903,
        // 053 server: another version's members the connector's operations read (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TenantGroup = Tenant,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TenantRootGroup = 3565,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualTenant = 3566,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Execute = 3567,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Basic = 3802,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HardwareResourceGroup = 3803,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrimaryGroup = 3804,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RevVMModel = 3805,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RevVMmsModel = 3806,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateGroup = 3807,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualServerGroup = 3808,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmMoveMachine = 3809,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Work = 3810,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkGroup = 3811,
    }

    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ServerGroupSubType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ServerGroupSubType {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        Organization = 1,
        
        [EnumMemberAttribute()]
        Department = 2,
        
        [EnumMemberAttribute()]
        Section = 3,
        
        [EnumMemberAttribute()]
        Container = 4,
        
        [EnumMemberAttribute()]
        DefaultModel = 4,
        [EnumMemberAttribute()]
        Normal = 5,
        [EnumMemberAttribute()]
        ResourcePool = 6,
        // Another version's name of a tenant's group (the shell's -tenant makes this version's Organization)
        Tenant = Organization,
        [EnumMemberAttribute()]
        VmModel = 8,
        [EnumMemberAttribute()]
        NoLicense_Unlimited = 10,
        [EnumMemberAttribute()]
        NoLicense_Limited = 11,
        [EnumMemberAttribute()]
        EvaluationVersion = 12,
        [EnumMemberAttribute()]
        VmServerOne = 9,
        // Another version's sub types (008 ServerGroup)
        [EnumMemberAttribute()]
        Choice = 412,
        [EnumMemberAttribute()]
        Revision = 413,
        // 053 ResourcePoolUtility: another version's kind, the groups under measurement
        [EnumMemberAttribute()]
        MeasureArrt = 961,
        // 040 ReportManager: another version's top category holding virtual machine groups
        [EnumMemberAttribute()]
        VMGroup = 1523,
        // 053 server set: names of another version that the connector's operations read
        [EnumMemberAttribute()]
        OnlineViewGroup = 1775,
        [EnumMemberAttribute()]
        Root = 1776,
        [EnumMemberAttribute()]
        SP = 1777,
        [EnumMemberAttribute()]
        ScopeGroup = 1778,
        [EnumMemberAttribute()]
        ServiceProfile = 1779,
        [EnumMemberAttribute()]
        Sub = 1780,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dynamic = 1543,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IscsiBootGroup = 1544,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Model = 1545,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Server = 2199,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ResourceType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ResourceType {
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        Other = 1,
        
        [EnumMemberAttribute()]
        ComputerSystem = 2,
        
        [EnumMemberAttribute()]
        Processor = 3,
        
        [EnumMemberAttribute()]
        Memory = 4,
        
        [EnumMemberAttribute()]
        IdeController = 5,
        
        [EnumMemberAttribute()]
        ParallelScsiHba = 6,
        
        [EnumMemberAttribute()]
        FcHba = 7,
        
        [EnumMemberAttribute()]
        iScsiHba = 8,
        
        [EnumMemberAttribute()]
        IbHca = 9,
        
        [EnumMemberAttribute()]
        EthernetAdapter = 10,
        
        [EnumMemberAttribute()]
        OtherNetworkAdapter = 11,
        
        [EnumMemberAttribute()]
        IoSlot = 12,
        
        [EnumMemberAttribute()]
        IoDevice = 13,
        
        [EnumMemberAttribute()]
        FloppyDrive = 14,
        
        [EnumMemberAttribute()]
        CdDrive = 15,
        
        [EnumMemberAttribute()]
        DvdDrive = 16,
        
        [EnumMemberAttribute()]
        DiskDrive = 17,
        
        [EnumMemberAttribute()]
        TapeDrive = 18,
        
        [EnumMemberAttribute()]
        StorageExtent = 19,
        
        [EnumMemberAttribute()]
        Otherstoragedevice = 20,
        
        [EnumMemberAttribute()]
        SerialPort = 21,
        
        [EnumMemberAttribute()]
        ParallelPort = 22,
        
        [EnumMemberAttribute()]
        UsbController = 23,
        
        [EnumMemberAttribute()]
        GraphicsController = 24,
        
        [EnumMemberAttribute()]
        Ieee1394Controller = 25,
        
        [EnumMemberAttribute()]
        PartitionableUnit = 26,
        
        [EnumMemberAttribute()]
        BasePartitionableUnit = 27,
        
        [EnumMemberAttribute()]
        Power = 28,
        
        [EnumMemberAttribute()]
        CoolingCapacity = 29,
        
        [EnumMemberAttribute()]
        EthernetSwitchPort = 30,
        
        [EnumMemberAttribute()]
        LogicalDisk = 31,
        
        [EnumMemberAttribute()]
        StorageVolume = 32,
        
        [EnumMemberAttribute()]
        EthernetConnection = 33,
        
        [EnumMemberAttribute()]
        DmtfReserved = 34,
        
        [EnumMemberAttribute()]
        VendorReserved = 35,
        
        [EnumMemberAttribute()]
        Capacity = 36,
        
        [EnumMemberAttribute()]
        Vcpu = 37,
        
        [EnumMemberAttribute()]
        CustomSetting = 38,
        [EnumMemberAttribute()]
        VCpu = Vcpu,
        [EnumMemberAttribute()]
        VirtualMachine = 39,
        [EnumMemberAttribute()]
        DatastoreSize = 40,
        [EnumMemberAttribute()]
        AllocationUnits = 41,
        [EnumMemberAttribute()]
        Cost = 42,
        [EnumMemberAttribute()]
        Disk = 43,
        [EnumMemberAttribute()]
        DiskForInternal = 44,
        [EnumMemberAttribute()]
        GuestMemory = 45,
        [EnumMemberAttribute()]
        Machine = 46,
        [EnumMemberAttribute()]
        MachineNumber = 47,
        [EnumMemberAttribute()]
        MachineProfile = 48,
        [EnumMemberAttribute()]
        MaxCpuQuantity = 49,
        [EnumMemberAttribute()]
        Network = 50,
        [EnumMemberAttribute()]
        PhysicalDisk = 51,
        [EnumMemberAttribute()]
        RDMLun = 52,
        [EnumMemberAttribute()]
        Storage = 53,
        [EnumMemberAttribute()]
        VirtualCpu = Vcpu,
        // 036 ResourceUtility: the datastore and LUN pools under other names; a CPU clock pool and a storage capacity of their own
        [EnumMember()]
        DATASTORE = DatastoreSize,
        [EnumMember()]
        StorageLimit = DatastoreSize,
        [EnumMember()]
        StorageLun = AllocationUnits,
        [EnumMember()]
        ProcessorClockGhz = 553,
        [EnumMember()]
        StorageCapacity = 554,
        // 028 KVM provider: other spellings of CdDrive and DvdDrive
        [EnumMember()]
        CDDrive = CdDrive,
        [EnumMember()]
        DVDDrive = DvdDrive,
        [EnumMemberAttribute()]
        // 030 placement: other spellings of Processor, VirtualMachine and EthernetAdapter
        Cpu = Processor,
        VM = VirtualMachine,
        Nic = EthernetAdapter,
        // 030 resource pool monitor: physical vCPUs, the capacity of a computer system, the default and
        // the logical pool of that version; the default thresholds stand under Unknown (key 0), where the
        // shell's resourcepool show-monitor-setting reads them
        [EnumMemberAttribute()]
        PhysicalVCpu = 655,
        [EnumMemberAttribute()]
        ComputerSystemCapacity = 656,
        Default = Unknown,
        [EnumMemberAttribute()]
        LogicalPool = 658,
        // 040 ReportManager: other spellings of the datastore size and the vCPU count pools
        Datastore = DatastoreSize,
        CpuCount = Vcpu,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [EnumMemberAttribute()]
        DISK_VOLUME = 1538,
        [EnumMemberAttribute()]
        VmServer = 1539,
        // 053 server set: names of another version that the connector's operations read
        [EnumMemberAttribute()]
        SoftwareProductLicenseCount = 1472,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        NIC = Nic,
        // 053 server: another version's members the connector's operations read (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MMCpu = 2387,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MMMemory = 2388,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MMLun = 2389,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MMResourcePool = 2390,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DVD = 2266,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkInterface = 2267,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetworkProfile = 2268,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StorageProfile = 2269,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vm = VM,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="TargetScope", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum TargetScope {
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        Universally = 1,
        
        [EnumMemberAttribute()]
        Any = 2,
        
        [EnumMemberAttribute()]
        Manager = 3,
        
        [EnumMemberAttribute()]
        DataCenter = 4,
        
        [EnumMemberAttribute()]
        SharedStorage = 5,
        
        [EnumMemberAttribute()]
        Host = 6,
        
        [EnumMemberAttribute()]
        LocalStorage = 7,
        // 028 KVM provider: a template that no host may take, or only its actual one
        [EnumMember()]
        Disallowed = 207,
        [EnumMember()]
        ActualOnly = 208,
        // Another version's scopes (008 Scenario)
        [EnumMemberAttribute()]
        All = 807,
        [EnumMemberAttribute()]
        VMServer = 808,
        [EnumMemberAttribute()]
        PhysicalServer = 809,
        [EnumMemberAttribute()]
        SpareServer = 810,
        [EnumMemberAttribute()]
        SameDCServer = 811,
        [EnumMemberAttribute()]
        SharedDatastore = 812,
        // 030 placement: other spellings of the scopes
        InSameManager = Manager,
        InSameDatacenter = DataCenter,
        OnlySameHost = Host,
        OnlyHostsHaveSameStoarge = SharedStorage,
        OnlySameStorage = LocalStorage,
        // 053 MachineUtility: another version's scope
        [EnumMemberAttribute()]
        Plural = 1013,
        // 030 placement: other spellings of DataCenter and Host
        Datacenter = DataCenter,
        VmHost = Host,
        // 030 placement: other spellings of the manager scope; the cluster scope of another version
        Vms = Manager,
        VmsGroup = Manager,
        [EnumMemberAttribute()]
        Cluster = 1391,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [EnumMemberAttribute()]
        AllScopes = 1643,
        [EnumMemberAttribute()]
        ClusterVolume = 1644,
        [EnumMemberAttribute()]
        External = 1645,
        [EnumMemberAttribute()]
        Node = 1646,
        [EnumMemberAttribute()]
        System = 1647,
        [EnumMemberAttribute()]
        Template = 1648,
        [EnumMemberAttribute()]
        VirtualDisk = 1649,
        [EnumMemberAttribute()]
        VirtualDiskForUsable = 1650,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroupTarget = 1733,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = Unknown,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AllDestinations = 2200,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Standalone = 2201,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ScaleInMode", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ScaleInMode {
        
        [EnumMemberAttribute()]
        Force = 0,
        
        [EnumMemberAttribute()]
        Weak = 1,
        
        [EnumMemberAttribute()]
        Normal = 2,
        // Another version's mode (008 ServerGroup): scale-in off
        [EnumMemberAttribute()]
        None = 218,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoShutdown = 582,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Shutdown = 583,
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ScenarioType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum ScenarioType {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        DeploymentManager = 1,
        
        [EnumMemberAttribute()]
        Template = 2,
        
        [EnumMemberAttribute()]
        Script = 4,
        
        [EnumMemberAttribute()]
        LocalScript = 8,
        
        [EnumMemberAttribute()]
        DeployFile = 16,
        
        [EnumMemberAttribute()]
        BackupImage = 32,
        
        [EnumMemberAttribute()]
        IncludeOSImage = 128,
        
        [EnumMemberAttribute()]
        HW = 256,
        
        [EnumMemberAttribute()]
        Install = 512,
        
        [EnumMemberAttribute()]
        Update = 1024,
        
        [EnumMemberAttribute()]
        Application = 2048,
        
        [EnumMemberAttribute()]
        Backup = 4096,
        
        [EnumMemberAttribute()]
        Restore = 8192,
        
        [EnumMemberAttribute()]
        Analyze = 16384,
        
        [EnumMemberAttribute()]
        VMScenario = 65536,

        [EnumMemberAttribute()]
        HardwareProfileClone = 262144,
            
        [EnumMemberAttribute()]
        LinkedClone = 524288,
            
        [EnumMemberAttribute()]
        FullClone = 1048576,
        [EnumMemberAttribute()]
        Executable = 2097152,
        [EnumMemberAttribute()]
        Preset = 4194304,
        [EnumMemberAttribute()]
        Image = 0x3000000,  // unused combination of bits 25 and 24 (bit 21 is Executable)
        [EnumMemberAttribute()]
        ManagedScenario = 0x5000000,  // unused combination of bits 26 and 24 (bit 22 is Preset)
        [EnumMemberAttribute()]
        AddOn = 8388608,
        [EnumMemberAttribute()]
        AddOn_FLMSingle = 16777216,
        [EnumMemberAttribute()]
        AddOn_EventTriggerRelatedFamily = 33554432,
        [EnumMemberAttribute()]
        AddOn_ClusterRelatedFamily = 67108864,
        [EnumMemberAttribute()]
        LimitedOS = 0x9000000,  // unused combination of bits 27 and 24 (bit 27 is Manager)
        [EnumMemberAttribute()]
        Agent = 268435456,
        [EnumMemberAttribute()]
        VMManager = 536870912,
        [EnumMemberAttribute()]
        ThinServer = 1073741824,
        [EnumMemberAttribute()]
        SPServer = -2147483648,
        // Another version's type (008 Scenario), on a free bit
        [EnumMemberAttribute()]
        Node = 64,
        // Another version's spellings (008 DeploymentUtl)
        IsDPM = DeploymentManager,
        IsBackup = Backup,
        IsRestore = Restore,
        IsDeployFiletOrScript = DeployFile,
        OSScenario = IncludeOSImage,
        UpdateApp = Update,
        UpdateAppOnly = Application,
        // Another version's spellings (008 DeploymentUtl)
        BackupScenario = Backup,
        RestoreScenario = Restore,
        // 036 VM builders: the hardware-profile and differential (linked) clone under other names; a disk clone on the free bit 17
        [EnumMember()]
        HWProfileClone = HardwareProfileClone,
        [EnumMember()]
        DiffClone = LinkedClone,
        [EnumMember()]
        DiskClone = 131072,
        // 036 VM builders: a template moved to its datastore (Glassy), on the free bit 15; Scenario
        // (what a normal template is not) is another name of VMScenario
        [EnumMember()]
        Glassy = 32768,
        [EnumMember()]
        Scenario = VMScenario,
        // 036 OperationFactory: backup/restore and external (script) scenarios under other names and as combinations; a VM scenario is marked by VMScenario alone
        [EnumMember()]
        BackupMachine = Backup,
        [EnumMember()]
        RestoreMachine = Restore,
        [EnumMember()]
        BackupRestore = Backup | Restore,
        [EnumMember()]
        ExternalScenarioLocal = LocalScript,
        [EnumMember()]
        ExternalScenario = Script | LocalScript,
        [EnumMember()]
        Virtualization = VMScenario,
        [EnumMember()]
        Operating = VMScenario,
        // 028 KVM provider: a delta clone is the linked (differential) clone; a KVM linked clone is a combination that no other member has
        [EnumMember()]
        System_DeltaClone = LinkedClone,
        [EnumMember()]
        System_KvmLinkedClone = HardwareProfileClone | Executable,
        // 030 placement: VirtualMachine is VMScenario; a manager's scenario on the free bit 27
        VirtualMachine = VMScenario,
        [EnumMemberAttribute()]
        Manager = 134217728,
        VM = VMScenario,
        // 053 ActionLog: another version's service, user (application), image-file and file scenarios, on combinations that no member has
        Service = DeploymentManager | Install,
        User = DeploymentManager | Update,
        ImageFile = DeploymentManager | BackupImage,
        File = DeploymentManager | DeployFile,
        // 030 placement: other spellings of the VM scenario and of the hardware profile clone (the VM tools query template)
        Vm = VMScenario,
        VmToolsQuery = HardwareProfileClone,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values (no bit is left: combinations that no other member has)
        Apply = DeploymentManager | Template,
        ClusterConfig = DeploymentManager | Script,
        CreatingVM = VMScenario,
        DEPLOY_FILE = DeployFile,
        DIFF_CLONE_MACHINE = DiffClone,
        Deploy = DeploymentManager | LocalScript,
        [EnumMemberAttribute()]
        GENERATION_2 = DeploymentManager | Node,
        MasterVM = DeploymentManager | IncludeOSImage,
        Server = DeploymentManager | HW,
        UsableDiskCloning = DiskClone,
        Work = DeploymentManager | Application,
        XenVirtualMachine = VMScenario,
        // 062 Xen: a template that clones the VM's disk images (VDIs)
        VDI_CLONE = DiskClone,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        NormalVM = VMScenario,
        // 053 server set: names of another version that the connector's operations read
        [EnumMemberAttribute()]
        UpdateApplication = Update,
        [EnumMemberAttribute()]
        ApplicationInstallation = 0x30000, // unused combination of high bits
        [EnumMemberAttribute()]
        Capture = 0x50000, // unused combination of high bits
        [EnumMemberAttribute()]
        Separate = 0x90000, // unused combination of high bits
        [EnumMemberAttribute()]
        Vm_Capture = 0x110000, // unused combination of high bits
        // 053 server set: names of another version that the connector's operations read
        [EnumMemberAttribute()]
        ApplicationImage = Application,
        [EnumMemberAttribute()]
        UpdateImage = Update,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApplicationPatch = 0x60000000,  // unused combination of bits 30 and 29
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BackupBase = 0x50000000,  // unused combination of bits 30 and 28
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BackupSoftware = 0x48000000,  // unused combination of bits 30 and 27
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Baremetal = 0x44000000,  // unused combination of bits 30 and 26
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DISK = 0x42000000,  // unused combination of bits 30 and 25
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DISK_DEVICE_CLONING = 0x41000000,  // unused combination of bits 30 and 24
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeployOsCollection = 0x40800000,  // unused combination of bits 30 and 23
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeployOsDiff = 0x40400000,  // unused combination of bits 30 and 22
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeployOsDiskTemplate = 0x40200000,  // unused combination of bits 30 and 21
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeployOsImage = 0x40100000,  // unused combination of bits 30 and 20
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeployOsPatch = 0x40080000,  // unused combination of bits 30 and 19
        // Another version's name of a template's disk (053's template images and a datastore's templates): this version's Template.
        DirectoryDisk = Template,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LUN = 0x40020000,  // unused combination of bits 30 and 17
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MigrationScenario = 0x40010000,  // unused combination of bits 30 and 16
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonDifference = 0x30000000,  // unused combination of bits 29 and 28
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Payload = 0x28000000,  // unused combination of bits 29 and 27
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestoreSoftware = 0x24000000,  // unused combination of bits 29 and 26
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Snapshot = 0x21000000,  // unused combination of bits 29 and 24
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Software = 0x20800000,  // unused combination of bits 29 and 23
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareDelivery = 0x20400000,  // unused combination of bits 29 and 22
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareForAdmin = 0x20200000,  // unused combination of bits 29 and 21
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareInstall = 0x20100000,  // unused combination of bits 29 and 20
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Solution = 0x20080000,  // unused combination of bits 29 and 19
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StorageInstall = 0x20040000,  // unused combination of bits 29 and 18
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Suspend = 0x20020000,  // unused combination of bits 29 and 17
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemBackup = 0x20010000,  // unused combination of bits 29 and 16
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        fixReplica = 0x18000000,  // unused combination of bits 28 and 27
        [System.Runtime.Serialization.EnumMemberAttribute()]
        imageAndTemplate = 0x14000000,  // unused combination of bits 28 and 26
        [System.Runtime.Serialization.EnumMemberAttribute()]
        imageCreate = 0x12000000,  // unused combination of bits 28 and 25
        template = Template,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        templateOnly = 0x11000000,  // unused combination of bits 28 and 24
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsScript = Script,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsHardware = HW,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsInstall = Install,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsUpdate = Update,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsApplication = Application,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsOperatingSystem = IncludeOSImage,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsProbe = Analyze,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsNonVendorBackupImage = Backup,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsVendorBackupImage = BackupImage,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperatingSystem = IncludeOSImage,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FileDeployment = DeployFile,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemRestoration = Restore,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DetectHardwareInformation = HW,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoftwareConfiguration = 0x0C000000, // unused combination
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PreBuild = 0x0B000000, // unused combination
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Generic = 0x06000000, // unused combination
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidValue = 0x0D000000, // unused combination
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IsApplicationData = 0x0A000000, // unused combination
        // 022 parts: other versions' spellings of members above
        HwProfileClone = HWProfileClone,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Any_Install = 0x22000000, // unused combination (bits 25 and 29)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BootRecordTL = 0x10800000, // unused combination (bits 23 and 28)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Component = 0x10400000, // unused combination (bits 22 and 28)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DPM = 0x10200000, // unused combination (bits 21 and 28)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeployOS = 0x10100000, // unused combination (bits 20 and 28)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeploySetupImage = 0x10080000, // unused combination (bits 19 and 28)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ImageOfVmServer = 0x10040000, // unused combination (bits 18 and 28)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KVM = 0x10020000, // unused combination (bits 17 and 28)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MasterSet = 0x10010000, // unused combination (bits 16 and 28)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Net = 0x08800000, // unused combination (bits 23 and 27)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetDynamic = 0x08400000, // unused combination (bits 22 and 27)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetMMA = 0x08200000, // unused combination (bits 21 and 27)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NetMMS = 0x08100000, // unused combination (bits 20 and 27)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Patch = 0x08080000, // unused combination (bits 19 and 27)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RestoreDPM = 0x08040000, // unused combination (bits 18 and 27)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerHardwareParameterSetting = 0x08020000, // unused combination (bits 17 and 27)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemDispatch = 0x08010000, // unused combination (bits 16 and 27)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualAppliance = 0x04800000, // unused combination (bits 23 and 26)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualMachineDataProtection = 0x04400000, // unused combination (bits 22 and 26)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XenServer = 0x04200000, // unused combination (bits 21 and 26)
        // 024 Hyper-V: a template whose virtual machines are reconstructed from a full copy of the replica disk
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonPersistentVM = 0x70000000,  // unused combination of bits 30, 29 and 28
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ScenarioRelationType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ScenarioRelationType {
        
        [EnumMemberAttribute()]
        ScenarioToTarget = 0,
        
        [EnumMemberAttribute()]
        ImageToTarget = 1,
        [EnumMemberAttribute()]
        WaitExecution = 2,
        // Another version's names of a software's relation to its target (007 Scenario.Relate writes Priority, 008's
        // group software Normal): this version's ScenarioToTarget, which the console's software tabs take.
        Priority = ScenarioToTarget,
        // Another version's relations (008 Scenario)
        Normal = ScenarioToTarget,
        [EnumMemberAttribute()]
        Installed = 246,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BeforeEntry = 821,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Exclusive = 822,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ServiceStartupType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ServiceStartupType {
        
        [EnumMemberAttribute()]
        Disabled = 0,
        
        [EnumMemberAttribute()]
        Manual = 1,
        
        [EnumMemberAttribute()]
        Auto = 2,
        
        [EnumMemberAttribute()]
        DelayedAuto = 3,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [EnumMemberAttribute()]
        Automatic = 543,
        [EnumMemberAttribute()]
        AutomaticDelayStart = 544,
        [EnumMemberAttribute()]
        Disable = 545,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="SessionType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum SessionType {
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        NoSetting = 1,
        
        [EnumMemberAttribute()]
        Cookie = 2,
        
        [EnumMemberAttribute()]
        Ssl = 3,
        
        [EnumMemberAttribute()]
        Sticky = 4,
        
        [EnumMemberAttribute()]
        SingleIp = 5,
        
        [EnumMemberAttribute()]
        RangeIp = 6,
        
        [EnumMemberAttribute()]
        Url = 7,
        
        [EnumMemberAttribute()]
        ClientType = 8,
        
        // Other versions' names of the members above (load balancer providers).
        None = Unknown,
        Single = NoSetting,
        NONE = NoSetting,
        ClientIp = SingleIp,
        SourceIP = SingleIp,
        SCH_IP = SingleIp,
        ClientNetwork = RangeIp,
        SCH_NETMASK = RangeIp,
        TerminalType = ClientType,
        ClientContent = ClientType,
        
        [EnumMemberAttribute()]
        SCH_SH = 9,
        // Other versions' names used by the providers (021/033/045/054).
        SourceIpAddress = SingleIp,
        UrlPath = Url,
        HttpContent = ClientType,
        Off = NoSetting,
        [EnumMemberAttribute()]
        Http = 312,
        [EnumMemberAttribute()]
        PcpSao = 313,
        [EnumMemberAttribute()]
        Port = 314,
        [EnumMemberAttribute()]
        Source = 315,
        [EnumMemberAttribute()]
        UpDataPreserve = 316,
        [EnumMemberAttribute()]
        UpDataPreserveVlan = 317,
        // Other versions' names used by the NetvisorPro provider (029).
        [EnumMemberAttribute()]
        Nat = 2903,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="SoftwareType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum SoftwareType {
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        OperatingSystem = 1,
        
        [EnumMemberAttribute()]
        Application = 2,
        
        [EnumMemberAttribute()]
        Patch = 3,
        
        [EnumMemberAttribute()]
        Bios = 4,
        // The KVM provider's name (028) of OperatingSystem.
        OS = OperatingSystem,
        // 036 VM builders: another name of Unknown
        [EnumMember()]
        Undefined = Unknown,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [EnumMemberAttribute()]
        MachineStatic = 477,
        [EnumMemberAttribute()]
        Module = 478,
        [EnumMemberAttribute()]
        OperationSystem = 479,
        [EnumMemberAttribute()]
        OsType = 480,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        [EnumMember()]
        HotFix = 980,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="SnapshotType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum SnapshotType {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        Snapshot = 2,
        
        [EnumMemberAttribute()]
        VMware = 1048576,
        
        [EnumMemberAttribute()]
        Xen = 2097152,
        
        [EnumMemberAttribute()]
        HyperV = 4194304,
        
        [EnumMemberAttribute()]
        Kvm = 8388608,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values on free bits
        [EnumMemberAttribute()]
        InVirtualPlatform = 1,
        [EnumMemberAttribute()]
        RecoveryPoint = 4,
        [EnumMemberAttribute()]
        VM = 8,
        [EnumMemberAttribute()]
        XenVirtualMachine = 16,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="TargetNodeType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum TargetNodeType {
        
        [EnumMemberAttribute()]
        Machine = 0,
        
        [EnumMemberAttribute()]
        Group = 1,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="TargetRange", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum TargetRange {
        
        [EnumMemberAttribute()]
        DefaultRange = 0,
        
        [EnumMemberAttribute()]
        All = 1,
        
        [EnumMemberAttribute()]
        Recognized = 2,
        
        [EnumMemberAttribute()]
        Instracted = 3,
        
        [EnumMemberAttribute()]
        None = 4,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 631,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Current = 632,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GuestOS = 633,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Management = 634,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Middleware = 635,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Registed = 636,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Specification = 637,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="SummaryStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum SummaryStatus {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        Normal = 1,
        
        [EnumMemberAttribute()]
        Error = 2,
        
        [EnumMemberAttribute()]
        Warning = 4,
        
        [EnumMemberAttribute()]
        Maintenance = 8,
        
        [EnumMemberAttribute()]
        Execute = 16,
        
        [EnumMemberAttribute()]
        Pool = 32,
        
        [EnumMemberAttribute()]
        Discovered = 64,
        [EnumMemberAttribute()]
        Critical = 128,
        [EnumMemberAttribute()]
        Failure = 256,
        [EnumMemberAttribute()]
        NA = 512,
        [EnumMemberAttribute()]
        NotRunning = 1024,
        [EnumMemberAttribute()]
        UnManaged = 2048,
        [EnumMemberAttribute()]
        Unmanaged = UnManaged,
        // 053 UniversalConnectorServer: another spelling of Execute; every status (a search of all machines), a combination no member has
        Executing = Execute,
        All = Normal | Error | Warning | Maintenance | Execute | Pool | Discovered | Critical | Failure | NA | NotRunning | UnManaged,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="StorageCapabilityType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum StorageCapabilityType {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        Rdm = 2,
        
        [EnumMemberAttribute()]
        VmPlacement = 4,
        
        [EnumMemberAttribute()]
        IsoImagePlacement = 8,
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="StorageType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum StorageType {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        SystemDisk = 1,
        
        [EnumMemberAttribute()]
        ExtendedDisk = 2,
        
        [EnumMemberAttribute()]
        Datastore = 3,
        
        [EnumMemberAttribute()]
        Ld = 4,
        
        [EnumMemberAttribute()]
        OpticalDrive = 5,
        [EnumMemberAttribute()]
        Disk = 6,
        [EnumMemberAttribute()]
        Lun = 7,
        [EnumMemberAttribute()]
        Rdm = 8,

        // Other spellings of SystemDisk and ExtendedDisk (031's OVF import).
        System = SystemDisk,
        Expanded = ExtendedDisk,
        // 028 KVM provider: other names of OpticalDrive, ExtendedDisk, Disk and SystemDisk; an NFS store
        [EnumMember()]
        CDRom = OpticalDrive,
        [EnumMember()]
        CompactDisk = OpticalDrive,
        [EnumMember()]
        Extended = ExtendedDisk,
        [EnumMember()]
        HardDisk = Disk,
        [EnumMember()]
        SYSTEM = SystemDisk,
        [EnumMember()]
        NFS = 309,
        // 030 placement: another spelling of SystemDisk
        Primary = SystemDisk,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        CDDVD = OpticalDrive,
        CdRom = OpticalDrive,
        CdromDevice = OpticalDrive,
        DiskDevice = Disk,
        EXTEND_DISK = ExtendedDisk,
        [EnumMemberAttribute()]
        Extend = 998,
        [EnumMemberAttribute()]
        Isohybrid = 999,
        [EnumMemberAttribute()]
        Local = 1000,
        OPTICAL_DRIVE = OpticalDrive,
        [EnumMemberAttribute()]
        Persistent = 1001,
        [EnumMemberAttribute()]
        SAN = 1002,
        SYSTEM_DISK = SystemDisk,
        [EnumMemberAttribute()]
        Shared = 1003,
        Virtual = Disk,
        VirtualDisk = Disk,
        vm_System = SystemDisk,
        vm_User = ExtendedDisk,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        CommonStorage = Datastore,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Basic = 477,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Root = 478,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PARTITION = 1270,
        // 022 parts: other versions' spellings of members above
        HARDDISK = HardDisk,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DATA_CENTER_SHARED = 2036,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Floppy = 2037,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GENERAL = 2038,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HBA = 2039,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="StorageTopologyNodeType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum StorageTopologyNodeType {
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        DiskArray = 1,
        
        [EnumMemberAttribute()]
        StoragePool = 2,
        
        [EnumMemberAttribute()]
        DiskVolume = 3,
        
        [EnumMemberAttribute()]
        PhysicalMachine = 4,
        
        [EnumMemberAttribute()]
        VirtualMachine = 5,
        
        [EnumMemberAttribute()]
        VirtualMachineServer = 6,
        // 053 server set: names of another version that the connector's operations read
        [EnumMemberAttribute()]
        Array = DiskArray,
        [EnumMemberAttribute()]
        Pool = StoragePool,
        [EnumMemberAttribute()]
        None = Unknown,
        [EnumMemberAttribute()]
        VMHost = VirtualMachineServer,
        [EnumMemberAttribute()]
        TopMachine = 164,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="StorageCapability", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum StorageCapability {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        IOPS = 1,
        
        [EnumMemberAttribute()]
        Replication = 2,
        
        [EnumMemberAttribute()]
        ThinProvisioning = 4,
        // Other versions' names used by the storage providers (050). (new bit 0x8)
        Iops = IOPS,
        [EnumMemberAttribute()]
        DiskArrayIopsCollector = 8,
        // 050 SeldaTor provider: its names of the IOPS (QoS, performance guarantee) capability
        StorageQoS = IOPS,
        IopsPerformance = IOPS,
        QOS = IOPS,
        PerformanceGuarantee = IOPS,
        // 040 ReportManager: another version's name of the IOPS (quality of service) capability
        QualityOfService = IOPS,
        // 053 server: another version's names (the IOPS tuning capability respells IOPS; the array control capability on free bit 4)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IopsConfiguration = IOPS,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CAPABILITY_SBOD_IOPSTUNING = IOPS,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CONTROL = 0x10,
        // 050 SMI-S provider: its names of the IOPS (bandwidth, I/O performance) control capability
        BandwidthControl = IOPS,
        IO_PERFORMANCE_CONTROL = IOPS,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="StoragePoolType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum StoragePoolType {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        Basic = 1,
        
        [EnumMemberAttribute()]
        Dynamic = 2,
        
        [EnumMemberAttribute()]
        Thin = 3,
        
        [EnumMemberAttribute()]
        Hybrid = 4,
        
        // 050 NetApp provider: an aggregate, a pool of its own kind
        [EnumMemberAttribute()]
        SINGLE = 587,
        
        // 050 SeldaTor and SMI-S providers: THIN_PROVISIONING is Thin; a pool that is not thin
        [EnumMemberAttribute()]
        THIN_PROVISIONING = Thin,
        [EnumMemberAttribute()]
        Thick = 588,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hda = 827,
        // 050 Clarix provider: a thin pool and its LUNs (THINLUN) are Thin; a RAID group and its LUNs (CLPL) are pools that are not thin, as the SMI-S provider's RAIDGROUP
        ThinPool = Thin,
        THINLUN = Thin,
        RaidGroup = Thick,
        CLPL = Thick,
        // 050 SMI-S provider: THIN_POOL and BestEffort (a pool that allocates on use) are Thin, RAIDGROUP a pool that is not thin
        THIN_POOL = Thin,
        BestEffort = Thin,
        RAIDGROUP = Thick,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="StatisticalMethod", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum StatisticalMethod {
        
        [EnumMemberAttribute()]
        Maximum = 0,
        
        [EnumMemberAttribute()]
        Average = 2,
        
        [EnumMemberAttribute()]
        Minimum = 4,
        
        [EnumMemberAttribute()]
        Summation = 6,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="StatusType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum StatusType {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        PowerStatus = 1,
        
        [EnumMemberAttribute()]
        RunningStatus = 2,
        
        [EnumMemberAttribute()]
        OperatingSystemStatus = 4,
        
        [EnumMemberAttribute()]
        HardwareStatus = 8,
        
        [EnumMemberAttribute()]
        ExecuteStatus = 16,
        
        [EnumMemberAttribute()]
        MaintenanceStatus = 32,
        
        [EnumMemberAttribute()]
        ManagedStatus = 64,
        
        [EnumMemberAttribute()]
        DedicatedStatus = 128,
        
        [EnumMemberAttribute()]
        EventPolicyStatus = 256,
        
        [EnumMemberAttribute()]
        PreviousPoolStatus = 512,
        
        [EnumMemberAttribute()]
        SummaryStatus = 1024,
        
        [EnumMemberAttribute()]
        Reserved11 = 2048,
        
        [EnumMemberAttribute()]
        Reserved12 = 4096,
        
        [EnumMemberAttribute()]
        Reserved13 = 8192,
        
        [EnumMemberAttribute()]
        Reserved14 = 16384,
        
        [EnumMemberAttribute()]
        Reserved15 = 32768,
        [EnumMemberAttribute()]
        Execute = ExecuteStatus,
        [EnumMemberAttribute()]
        Hardware = HardwareStatus,
        // 053 server set: names of another version that the connector's operations read
        [EnumMemberAttribute()]
        ErrorEnd = 0x400000, // free bit 22
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EventFailureEnd = 0x40000,  // free bit 18
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EventPrepared = 0x80000,  // free bit 19
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EventReady = 0x100000,  // free bit 20
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NORMAL = 0x200000,  // free bit 21
        Normal = NORMAL,
        // 061 web console: another name of SummaryStatus
        Summary = SummaryStatus,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Change = 0x00800000, // free bit 23
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed = 0x01000000, // free bit 24
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EXECUTING_STATUS = 0x02000000, // free bit 25
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 0x04000000, // free bit 26
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Fault = 0x08000000, // free bit 27
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MACHINE_DEPLOY = 0x10000000, // free bit 28
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Modify = 0x20000000, // free bit 29
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MoveComplete = 0x40000000, // free bit 30
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PropertyUpdate_ExecuteStatus = 0x60000000, // unused combination (bits 29 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Recovered = 0x50000000, // unused combination (bits 28 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SetReadyStatus = 0x48000000, // unused combination (bits 27 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UPDATE = 0x44000000, // unused combination (bits 26 and 30)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Update = UPDATE,
        // 061 MachineDetailAction.ashx: another version's name of ExecuteStatus (the status whose error is an aborted job; its sibling pages pass ExecuteStatus in the same branch)
        JobExecutionAbort = ExecuteStatus,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="SensorStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum SensorStatus {
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        Normal = 1,
        
        [EnumMemberAttribute()]
        Warning = 2,
        
        [EnumMemberAttribute()]
        Critical = 3,

        // 007 SensorStatus condition (another version's name)
        Error = Critical,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WarningOrCritical = 374,
        // 035 PIM: another version's spellings
        OK = Normal,
        DEGRADED = Warning,
        FAILED = Critical,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Faulted = 876,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Invalid = 877,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="SelState", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum SelState {

        [EnumMemberAttribute()]
        NORMAL = 0,

        [EnumMemberAttribute()]
        WARNING = 1,

        [EnumMemberAttribute()]
        CRITICAL = 2,
        // 035 PIM: other spellings
        Normal = NORMAL,
        Warning = WARNING,
        Critical = CRITICAL,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ScenarioPolicy", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum ScenarioPolicy {
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        UseBelongingDataStore = 1,
        // 028 KVM provider: a template kept equal to its source, on a free bit
        [EnumMember()]
        Equal = 2,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values on free bits
        [EnumMemberAttribute()]
        ChangeToManagedAndReference = 4,
        [EnumMemberAttribute()]
        Default = 8,
        [EnumMemberAttribute()]
        Managed = 16,
        [EnumMemberAttribute()]
        None = 32,
        // 009 (DPM providers): another version's members (aliases are other spellings of the built ones)
        [EnumMember()]
        AddModeEdit = 64, // free bit 6
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ScenarioPoint", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ScenarioPoint {
        
        [EnumMemberAttribute()]
        PreOnlineMachine = 0,
        
        [EnumMemberAttribute()]
        PreOnlineServerDef = 1,
        
        [EnumMemberAttribute()]
        OnlineGroup = 2,
        
        [EnumMemberAttribute()]
        DefaultOnlineServerDef = 3,
        
        [EnumMemberAttribute()]
        PostOnlineServerDef = 4,
        
        [EnumMemberAttribute()]
        PostOnlineMachine = 5,
        
        [EnumMemberAttribute()]
        PreOfflineMachine = 6,
        
        [EnumMemberAttribute()]
        PreOfflineServerDef = 7,
        
        [EnumMemberAttribute()]
        OfflineGroup = 8,
        
        [EnumMemberAttribute()]
        DefaultOfflineServerDef = 9,
        
        [EnumMemberAttribute()]
        PostOfflineServerDef = 10,
        
        [EnumMemberAttribute()]
        PostOfflineMachine = 11,
        
        [EnumMemberAttribute()]
        AfterShutdown = 12,
        
        [EnumMemberAttribute()]
        OnCreateReplicaVM = 13,
        
        [EnumMemberAttribute()]
        OnBackupImage = 14,
        
        [EnumMemberAttribute()]
        OnRestoreImage = 15,
        
        [EnumMemberAttribute()]
        OnApplyConfiguration = 16,
        
        [EnumMemberAttribute()]
        OnReleaseConfiguration = 17,
        
        [EnumMemberAttribute()]
        OnlineAtReplace = 18,
        
        [EnumMemberAttribute()]
        OnlineAtAssign = 19,
        
        [EnumMemberAttribute()]
        AfterDiskRecognized = 20,
        
        [EnumMemberAttribute()]
        Startup = 21,
        [EnumMemberAttribute()]
        None = -1,
        [EnumMemberAttribute()]
        After = 22,
        [EnumMemberAttribute()]
        BackupAfter = 23,
        [EnumMemberAttribute()]
        RestoreAfter = 24,
        // Another version's points (008 Scenario)
        [EnumMemberAttribute()]
        runAfterPublish = 525,
        [EnumMemberAttribute()]
        onServer = 526,
        // Another version's spellings (008 DeploymentUtl): physical server = machine, logical server = server definition
        OnPhysicalServerPre = PreOnlineMachine,
        OnLogicalServerPre = PreOnlineServerDef,
        OnGroup = OnlineGroup,
        OnLogicalServerMain = DefaultOnlineServerDef,
        OnLogicalServerPost = PostOnlineServerDef,
        OnPhysicalServerPost = PostOnlineMachine,
        OffPhysicalServerPre = PreOfflineMachine,
        OffLogicalServerPre = PreOfflineServerDef,
        OffGroup = OfflineGroup,
        OffLogicalServerMain = DefaultOfflineServerDef,
        OffLogicalServerPost = PostOfflineServerDef,
        OffPhysicalServerPost = PostOfflineMachine,
        Replace = OnlineAtReplace,
        Assign = OnlineAtAssign,
        // 053 MachineUtility: another version's operation points
        [EnumMemberAttribute()]
        Create = 731,
        [EnumMemberAttribute()]
        Configuration = 732,
        [EnumMemberAttribute()]
        Deploy = 733,
        [EnumMemberAttribute()]
        Move = 734,
        [EnumMemberAttribute()]
        Clone = 735,
        [EnumMemberAttribute()]
        Decommission = 736,
        // 022 power control units: another version's points (scenarios run after the OS came on, after a reboot)
        [EnumMemberAttribute()]
        AfterOsOn = 1181,
        [EnumMemberAttribute()]
        RebootComplete = 1182,
        // 053 server set: names of another version that the connector's operations read
        [EnumMemberAttribute()]
        Backup = 1078,
        [EnumMemberAttribute()]
        Joint = 1079,
        [EnumMemberAttribute()]
        Online = 1080,
        [EnumMemberAttribute()]
        OperatingScenario = 1081,
        [EnumMemberAttribute()]
        Restore = 1082,
        [EnumMemberAttribute()]
        Separate = 1083,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Always = 1521,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BackRestorePoint = 1522,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Before = 1523,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BeforeBackup = 1524,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BeforeRestore = 1525,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Release = 1527,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = 1528,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Group = 1816,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hardware = 1817,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Os = 1818,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Property = 1819,
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="TALTANORSupportFeatures", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum TALTANORSupportFeatures {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        PowerOn = 1,
        
        [EnumMemberAttribute()]
        PowerOff = 2,
        
        [EnumMemberAttribute()]
        Reset = 4,
        
        [EnumMemberAttribute()]
        PowerCycle = 8,
        
        [EnumMemberAttribute()]
        Startup = 16,
        
        [EnumMemberAttribute()]
        Shutdown = 32,
        
        [EnumMemberAttribute()]
        Reboot = 64,
        
        [EnumMemberAttribute()]
        Suspend = 128,
        
        [EnumMemberAttribute()]
        AcpiShutdown = 256,
        
        [EnumMemberAttribute()]
        LED = 512,
        
        [EnumMemberAttribute()]
        Dump = 1024,
        
        [EnumMemberAttribute()]
        InvestigateMachine = 2048,
        
        [EnumMemberAttribute()]
        RefreshMachine = 4096,
        
        [EnumMemberAttribute()]
        SensorConstruct = 8192,
        
        [EnumMemberAttribute()]
        Reserved14 = 16384,
        
        [EnumMemberAttribute()]
        Reserved15 = 32768,
        
        [EnumMemberAttribute()]
        Reserved16 = 65536,
        
        [EnumMemberAttribute()]
        Reserved17 = 131072,
        
        [EnumMemberAttribute()]
        Reserved18 = 262144,
        
        [EnumMemberAttribute()]
        Reserved19 = 524288,
        
        [EnumMemberAttribute()]
        Reserved20 = 1048576,
        
        [EnumMemberAttribute()]
        FunctionMask = 2097151,
        
        [EnumMemberAttribute()]
        ESMPRO = 2097152,
        
        [EnumMemberAttribute()]
        OOBManagement = 4194304,
        
        [EnumMemberAttribute()]
        DPM = 8388608,
        
        [EnumMemberAttribute()]
        VM = 16777216,
        
        [EnumMemberAttribute()]
        Reserved25 = 33554432,
        
        [EnumMemberAttribute()]
        Reserved26 = 67108864,
        
        [EnumMemberAttribute()]
        Reserved27 = 134217728,
        
        [EnumMemberAttribute()]
        ComponentMask = 266338304,
        
        [EnumMemberAttribute()]
        PhysicalMachine = 268435456,
        
        [EnumMemberAttribute()]
        LogicalMachine = 536870912,
        
        [EnumMemberAttribute()]
        VirtualMachine = 1073741824,
        
        [EnumMemberAttribute()]
        Reserved31 = -2147483648,
        
        [EnumMemberAttribute()]
        MachineTypeMask = -268435456,
        
        // Other versions' names: spellings of the members above, and operations (components)
        // that take the reserved bits kept for them.
        
        ACPIShutdown = AcpiShutdown,
        
        SENSOR_CONSTRUCT = SensorConstruct,
        
        LED_ON = LED,
        
        InvestigateRequest = Reserved14,
        
        GetPowerInfo = Reserved15,
        
        CANCEL_LED_ON = Reserved16,
        
        UPDATE_STOPPED_MACHINE_STATUS = Reserved17,
        
        ResetRequest = Reserved18,
        
        UpdatePowerAndOsStatus = Reserved19,
        
        ShutdownRequest = Reserved20,
        
        SensorAbsent = Reserved25,
        // 036 OperationFactory: the mask below the four machine-type bits, and the machine types under other names (a DP server on the free type bit)
        [EnumMember()]
        FourBitLimitMask = FunctionMask | ComponentMask,
        [EnumMember()]
        Enable = None,
        [EnumMember()]
        TypeNormal = PhysicalMachine,
        [EnumMember()]
        TypeVirtual = VirtualMachine,
        [EnumMember()]
        TypeDp = Reserved31,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        POWEROFF = PowerOff,
        POWERON = PowerOn,
        REBOOT = Reboot,
        // the connector's machine power operations (053 UniversalConnectorServer.ProfilesPlacementAndNetworks) under the modes PowerControlToMachine takes
        RebootMachine = REBOOT,
        SUSPEND = Suspend,
        ShutdownMachine = POWEROFF,
        StartupMachine = POWERON,
        SuspendMachine = SUSPEND,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="RunningStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum RunningStatus {
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        Off = 1,
        
        [EnumMemberAttribute()]
        On = 2,
        [EnumMemberAttribute()]
        Available = 3,
        [EnumMemberAttribute()]
        Draining = 4,
        [EnumMemberAttribute()]
        Normal = 5,
        [EnumMemberAttribute()]
        NotRunning = 6,
        // Another version's name of a running machine (007's Machine DAO stores it): this version's On, which the readers test.
        Running = On,

        // 007 RunningStatus condition (another version's name)
        Normalized = Normal,
        // 036 VM builders: a VM starting up
        [EnumMember()]
        Starting = 165,
        // Other versions' names used by the ESMPRO provider (026).
        [EnumMemberAttribute()]
        Registered = 358,
        // 035 PIM: another spelling of Running
        Started = Running,
        // Another version's spelling (041 CustomObjectManagement)
        RUNNING = Running,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        ACTIVE = 1061,
        [EnumMemberAttribute()]
        Avaliable = 1062,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Activated = 600,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Alive = 601,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IDLE = 602,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Operating = 603,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Operation = 604,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ready = 605,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Register = 606,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stop = 607,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopped = 608,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Stopping = 609,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        started = 610,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Active = ACTIVE,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Operational = 1504,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StandBy = 1505,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="RestrictionType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum RestrictionType {
        
        [EnumMemberAttribute()]
        Unknown = 0,
        
        [EnumMemberAttribute()]
        Pinned = 1,
        
        [EnumMemberAttribute()]
        Refused = 2,
        
        [EnumMemberAttribute()]
        Equal = 3,
        
        [EnumMemberAttribute()]
        NotEqual = 4,
        
        [EnumMemberAttribute()]
        Hold = 5,
        // 030 placement: other spellings of the types; the slot, single, group and different-disk rules
        // of physical placement
        PIN = Pinned,
        Pin = Pinned,
        Refuse = Refused,
        EQ = Equal,
        NE = NotEqual,
        HOLD = Hold,
        [EnumMemberAttribute()]
        SLOT = 405,
        [EnumMemberAttribute()]
        Single = 406,
        [EnumMemberAttribute()]
        Group = 407,
        [EnumMemberAttribute()]
        DifferentDisk = 408,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="RestrictionGroupType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum RestrictionGroupType {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        VM = 1,
        
        [EnumMemberAttribute()]
        VMS = 2,
        // Another version's names (the shell).
        VirtualMachine = VM,
        Server = VMS,
        // 030 placement: a rule group of any kind, and an independent group
        [EnumMemberAttribute()]
        ANY = 303,
        [EnumMemberAttribute()]
        Independent = 304,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = 783,
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="RestrictionFlag", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [FlagsAttribute()]
    public enum RestrictionFlag {
        
        [EnumMemberAttribute()]
        None = 0,
        
        [EnumMemberAttribute()]
        Force = 1,
        
        [EnumMemberAttribute()]
        Weak = 2,
        
        [EnumMemberAttribute()]
        Ignore = 4,
        
        [EnumMemberAttribute()]
        TargetIsGroup = 16777216,
        
        [EnumMemberAttribute()]
        SourceIsGroup = 33554432,
        // 030 placement: other spellings of the flags; a dependency rule and a rule on a physical
        // location that does not exist yet take the free bits 3 and 4
        NONE = None,
        FORCE = Force,
        Hard = Force,
        WEAK = Weak,
        IGNORE = Ignore,
        TARGET_GROUP = TargetIsGroup,
        Target = TargetIsGroup,
        SOURCE_GROUP = SourceIsGroup,
        Source = SourceIsGroup,
        SourceTarget = SourceIsGroup | TargetIsGroup,
        [EnumMemberAttribute()]
        Dependency = 8,
        [EnumMemberAttribute()]
        NonExistentPhysicalLocation = 16,
        [EnumMemberAttribute()]
        FullMask = Force | Weak | Ignore | Dependency | NonExistentPhysicalLocation | TargetIsGroup | SourceIsGroup,
    }
}

namespace ZenvoNor
{
    /// <summary>
    /// None = 0 is what an unset link type reads as.
    /// </summary>
    public enum IntegratedTopologyLinkType
    {
        None = 0,
        Node = 1,
        Order = 2
    };
    /// <summary>
    /// Explicit codes 0 to 36. Reserved5 to Reserved10 occupy 31 to 36 after Firewall = 30, so any
    /// new kind goes after 36.
    /// </summary>
    public enum IntegratedTopologyNodeType
    {
        None = 0,
        OperationTop = 1,
        Tenant = 2,
        Category = 3,
        OperationGroup = 4,
        Model = 5,
        PhysicalMachine = 6,
        VirtualMachine = 7,
        VirtualMachineServer = 8,
        LogicalMachine = 9,
        DiskArray = 10,
        StoragePool = 11,
        DiskVolume = 12,
        DevicePort = 13,
        PhysicalSwitch = 14,
        PhysicalLoadBalancer = 15,
        SoftwareLoadBalancer = 16,
        Router = 17,
        VirtualSwitch = 18,
        LogicalNetwork = 19,
        CustomObject = 20,
        CustomSwitch = 21,
        CustomDiskArray = 22,
        CustomOther = 23,
        FCSwitch = 24,
        UPS = 25,
        EMCard = 26,
        Rack = 27,
        NIC = 28,
        HBA = 29,
        Firewall = 30,
        Reserved5 = 31,
        Reserved6 = 32,
        Reserved7 = 33,
        Reserved8 = 34,
        Reserved9 = 35,
        Reserved10 = 36,
        IOModuleNetworkDevice = 37,
        ManagementModuleNetworkDevice = 38,
        NetworkDevice = 39,
        OtherDevice = 40,
        RouterLnbt = 41,
        Server = 42,
        // 007 DiskArray: the custom topology object of a disk array (GetDeviceCustomObjectData reads it as DiskArray)
        StorageDevice = DiskArray,
        Switch = 44,
        ChatsBoard = 37,
        FCCableBundle = 38,
        LANCableBundle = 39,
        WANCableBundle = 40,
        SANCableBundle = 41,
        ServerCableBundle = 42,
        Machine = 43,
        ManagerModeMachine = 44,
        MaintenanceModeMachine = 45,
        ResourcePool = 46,
        Chassis = 47,
        VirtualFolder = 48,
        LparGroup = 49,
        // Another version's spellings (041 CustomObjectManagement)
        Unknown = None,
        Ups = UPS,
        Emcard = EMCard,
    };
}

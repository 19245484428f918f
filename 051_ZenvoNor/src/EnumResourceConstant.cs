using System;

namespace ZenvoNor
{
    /// <summary>
    /// Values are explicit up to Vmx = 4.
    /// </summary>
    public enum MachineConfigrationType
    {
       Unknown = 0, // 不明
       Xml = 1,// Xml
       Path = 2,// Path
       Ovf = 3, // OVF
       Vmx = 4,// VMX
       /// <summary>
       /// Implicitly 5, following Vmx = 4.
       /// </summary>
       Txt, // TXT
       // The KVM provider's domain configuration (028).
       OS = 6,
    }

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Models.Single.LunStatus.Generated.cs
    /// <summary>
    /// None = 0 is an unset status, distinct from Clean = 1.
    /// </summary>
    public enum LunStatus
    {
        None = 0,
        Clean = 1,
        InUse = 2,
        Dirty = 3
    }
#endif

    /// <summary>
    /// The value is not the RAID level: Raid0 = 1, Raid1 = 2 and Raid5 = 3, so never use it as the
    /// level number.
    /// </summary>
    public enum RaidType
    {
        Unknown = 0,
        Raid0 = 1,
        Raid1 = 2,
        Raid5 = 3
    }

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// GroupAndShared = 0 is the default.
    /// </summary>
    public enum PoolRange
    {
        GroupAndShared = 0,
        GroupOnly = 1
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// Shared = 0 is the default.
    /// </summary>
    public enum ResourcePoolType
    {
        Shared = 0,
        Dedicated = 1
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    /// <summary>
    /// Explicit codes from None = 0 up to Detach = 10.
    /// </summary>
    public enum ProfileRequest
    {
        None = 0,
        Add = 1,
        Remove = 2,
        Modify = 3,
        Disconnect = 4,
        Rename = 5,
        Masking = 6,
        Copy = 7,
        Expand = 8,
        Connect = 9,
        Detach = 10
    }
#endif

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/SerializeType.cs
    /// <summary>
    /// Explicit, contiguous codes from 0 to 38.
    /// </summary>
    public enum ResourceType
    {
        Unknown = 0,
        Other = 1,
        ComputerSystem = 2,
        Processor = 3,
        Memory = 4,
        IdeController = 5,
        ParallelScsiHba = 6,
        FcHba = 7,
        iScsiHba = 8,
        IbHca = 9,
        EthernetAdapter = 10,
        OtherNetworkAdapter = 11,
        IoSlot = 12,
        IoDevice = 13,
        FloppyDrive = 14,
        CdDrive = 15,
        DvdDrive = 16,
        DiskDrive = 17,
        TapeDrive = 18,
        StorageExtent = 19,
        Otherstoragedevice = 20,
        SerialPort = 21,
        ParallelPort = 22,
        UsbController = 23,
        GraphicsController = 24,
        Ieee1394Controller = 25,
        PartitionableUnit = 26,
        BasePartitionableUnit = 27,
        Power = 28,
        CoolingCapacity = 29,
        EthernetSwitchPort = 30,
        LogicalDisk = 31,
        StorageVolume = 32,
        EthernetConnection = 33,
        DmtfReserved = 34,
        VendorReserved = 35,
        Capacity = 36,
        Vcpu = 37,
        CustomSetting = 38
    }
#endif
}

namespace ZenvoNor;

using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum HardwarePartsStatusName
{

    [EnumMember()]
    Other,

    [EnumMember()]
    Temperature,

    [EnumMember()]
    Voltage,

    [EnumMember()]
    Current,

    [EnumMember()]
    Fan,

    [EnumMember()]
    PhysicalSecurity_ChassisIntrusion,

    [EnumMember()]
    PlatformSecurityViolationAttempt,

    [EnumMember()]
    Processor,

    [EnumMember()]
    PowerSupply,

    [EnumMember()]
    PowerUnit,

    [EnumMember()]
    CoolingDevice,

    [EnumMember()]
    OtherUnitsBasedSensor,

    [EnumMember()]
    Memory,

    [EnumMember()]
    DriveSlot_Bay,

    [EnumMember()]
    POSTMemoryResize,

    [EnumMember()]
    POSTError,

    [EnumMember()]
    EventLogging,

    [EnumMember()]
    Watchdog1,

    [EnumMember()]
    SystemEvent,

    [EnumMember()]
    CriticalInterrupt,

    [EnumMember()]
    ButtonSwitch,

    [EnumMember()]
    ModuleBoard_Missing,

    [EnumMember()]
    Microcontroller_Coprocessor,

    [EnumMember()]
    AddinCard,

    [EnumMember()]
    Chassis,

    [EnumMember()]
    ChipSet,

    [EnumMember()]
    OtherFRU,

    [EnumMember()]
    CableInterconnect,

    [EnumMember()]
    Terminator,

    [EnumMember()]
    SystemBootInitiated,

    [EnumMember()]
    BootError,

    [EnumMember()]
    OSBoot,

    [EnumMember()]
    OSCriticalStop,

    [EnumMember()]
    SlotConnector,

    [EnumMember()]
    SystemACPIPowerState,

    [EnumMember()]
    WatchdogTimer,

    [EnumMember()]
    PlatformAlert,

    [EnumMember()]
    EntityPresenceInformation,

    [EnumMember()]
    Monitor_ASIC_IC,

    [EnumMember()]
    LAN,

    [EnumMember()]
    ManagementSubsystemHealth,

    [EnumMember()]
    Battery,

    [EnumMember()]
    Session,

    [EnumMember()]
    VersionChange,

    [EnumMember()]
    FRUState,

    [EnumMember()]
    OEMSensor,

    [EnumMember()]
    ClusterLan,

    [EnumMember()]
    ClusterNode,

    [EnumMember()]
    ConnectionState,

    [EnumMember()]
    Cpu,

    [EnumMember()]
    CpuUsage,

    [EnumMember()]
    CpuDegeneracy,

    [EnumMember()]
    CpuLoad,

    [EnumMember()]
    DeadOrAlive,

    [EnumMember()]
    Disk,

    [EnumMember()]
    DiskRecovery,

    [EnumMember()]
    DiskReplace,

    [EnumMember()]
    HeartbeatState,

    [EnumMember()]
    MemoryUsage,

    [EnumMember()]
    MemoryDegeneration,

    [EnumMember()]
    NetworkConnectivity,

    [EnumMember()]
    NetworkInterface,

    [EnumMember()]
    Node,

    [EnumMember()]
    PowerState,

    [EnumMember()]
    Resources_VM,

    [EnumMember()]
    StoragePathConnectivity,

    [EnumMember()]
    PingState,

    [EnumMember()]
    PortConnectivity,

    [EnumMember()]
    AliveMonitoringState,

    [EnumMember()]
    OSStatus,

    [EnumMember()]
    DiskAccess,

    [EnumMember()]
    URU_PhysicalDevice,

    [EnumMember()]
    URU_LogicalDrive,

    [EnumMember()]
    URU_RaidController,

    [EnumMember()]
    URU_Battery,

    [EnumMember()]
    URU_Enclosure,

    [EnumMember()]
    VMServer,

    [EnumMember()]
    RmcpPingState,

    [EnumMember()]
    IpmiState,

    [EnumMember()]
    BmcAliveMonitoringState
}

namespace ZenvoNor;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum MaintenanceStatus
{

    [EnumMember()]
    Unknown,

    [EnumMember()]
    Off,

    [EnumMember()]
    On,
    // another version's spellings: 007's machine and network device DAOs write them, every
    // reader compares On/Off
    Maintenanced = On,
    OutOfMaintenance = Off,
    UnderManagement = Off,
    // 030 placement: other spellings of On (in maintenance) and Off
    Maintenance = On,
    InMaintenance = On,
    // 035 PIM: another spelling of On (in maintenance)
    IN = On,
    MaintenanceNow = On,
    NotMaintenance = Off,
    // 030 placement: maintenance reserved for a machine
    [EnumMember()]
    Reserved = 406,
        // 030 placement: another spelling of On
        IN_MAINTENANCE = On,
        // 030 placement: operations inhibited (another version)
        [EnumMember()]
        Inhibition = 813,
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    CriticalMaintenanceNow = 684,
    MAINTENANCE = Maintenance,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    None = 685,
    // the connector's SetMaintenanceMode reads Normal where 001's callers send Off
    Normal = Off,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Resetting = 687,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Setting = 688,
    // 022 parts: members of another version
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NORMAL = Normal,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Set = 1503,
}

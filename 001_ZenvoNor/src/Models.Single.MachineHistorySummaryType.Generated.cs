namespace ZenvoNor;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum MachineHistorySummaryType
{

    [EnumMember()]
    None,

    [EnumMember()]
    Machine,

    [EnumMember()]
    AllHistory,

    [EnumMember()]
    MachineProfile,
    [EnumMember()]
    Records,
    [EnumMember()]
    Profile = 5,
    [EnumMember()]
    Unknown = 6,
}

namespace ZenvoNor;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum MachineStatusMode
{

    [EnumMember()]
    Modify,

    [EnumMember()]
    Replace,
    // 022 parts: members of another version
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DisableMaintenance = 150,
}

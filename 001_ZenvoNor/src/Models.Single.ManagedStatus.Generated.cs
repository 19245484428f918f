namespace ZenvoNor;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum ManagedStatus
{

    [EnumMember()]
    Unknown,

    [EnumMember()]
    Discovered,

    [EnumMember()]
    Managed,
    [EnumMember()]
    Registered = Managed,
    [EnumMember()]
    Free = 3,
    [EnumMember()]
    NA = 4,
    [EnumMember()]
    NotManaged = 5,
    [EnumMember()]
    UnManaged = 6,
    [EnumMember()]
    VirtualUnmanaged = 7,
    [EnumMember()]
    PhysicalMachine = 8,
    // Another version's name of Unknown: the shell's show machine filter for every status.
    All = Unknown,
}

namespace ZenvoNor;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum LoadBalanceType
{

    [EnumMember()]
    Unknown,

    [EnumMember()]
    RoundRobin,

    [EnumMember()]
    LeastConnection,

    [EnumMember()]
    Weight,

    [EnumMember()]
    ResponseTime,
    [EnumMember()]
    WeightLeastConnection = 5,
    None = Unknown,
    WRR = Weight
}

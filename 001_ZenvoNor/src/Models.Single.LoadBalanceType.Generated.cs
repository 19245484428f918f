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
    WRR = Weight,
    // Other versions' names used by the providers (021/033/045/054).
    RR = RoundRobin,
    LC = LeastConnection,
    Weighted = Weight,
    [EnumMember()]
    CpuLoad = 386,
    // Other versions' names used by the network providers (029).
    WeightedRoundRobin = Weight,
    // Other versions' names used by the NetvisorPro provider (029).
    LeastConnections = LeastConnection,
    WeightedLeastConnections = WeightLeastConnection,
    WEIGHTED_ROUNDROBIN = Weight,
    WeightBalance = Weight,
}

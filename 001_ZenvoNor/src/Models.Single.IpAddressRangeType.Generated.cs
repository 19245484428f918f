namespace ZenvoNor;

using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.Flags()]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum IpAddressRangeType
{

    [EnumMember()]
    None = 0,

    [EnumMember()]
    Enable = 1,

    [EnumMember()]
    Monitoring = 4,
    [EnumMember()]
    Disable = 2,
}

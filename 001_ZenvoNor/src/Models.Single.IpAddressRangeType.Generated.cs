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
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Ipv4 = 0x8,  // free bit 3
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Unknown = 0x10,  // free bit 4
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Wellknown = 0x20,  // free bit 5
}

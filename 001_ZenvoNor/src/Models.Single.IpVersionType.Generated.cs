namespace ZenvoNor;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum IpVersionType
{

    [EnumMember()]
    IPv4,

    [EnumMember()]
    IPv6,
    [EnumMember()]
    None = -1,
    // Another version's spellings (the shell's ShowUtility).
    Ipv4 = IPv4,
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    V6 = 795,
    // 022 parts: other versions' spellings of members above
    IPV4 = IPv4,
}

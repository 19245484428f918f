namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfileVlanType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    public enum ProfileVlanType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Port = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MacAddress = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Protocol = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IpSubnet = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vlan = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Trunk = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Private = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Community = 65536,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Isolated = 131072,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Promiscuous = 262144,
    }
}

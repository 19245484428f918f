namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ProtocolType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ProtocolType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tcp = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Udp = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Icmp = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 4,
    }
}

namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PrivateVlanType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PrivateVlanType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Community = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Isolated = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Promiscuous = 3,
    }
}

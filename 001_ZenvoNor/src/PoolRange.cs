namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PoolRange", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PoolRange
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroupAndShared = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroupOnly = 1,
    }
}

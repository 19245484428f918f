namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyEventCompositType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum PolicyEventCompositType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WITHOUT = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        COMPOUND = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PLURAL = 2,
    }
}

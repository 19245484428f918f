namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyActionType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PolicyActionType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dummy = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ActionSequence = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Escalation = 3,
    }
}

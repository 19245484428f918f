namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ResourcePoolType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ResourcePoolType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Shared = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dedicated = 1,
    }
}

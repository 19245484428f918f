namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyParametersType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PolicyParametersType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        String = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Int = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Bool = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EditableString = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Enum = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        FromEvent = 6,
    }
}

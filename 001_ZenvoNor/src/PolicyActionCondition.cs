namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyActionCondition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum PolicyActionCondition
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERIAL_PREVIOUS_ENDS_NORMALLY = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERIAL_PREVIOUS_ENDS_ABNORMALLY = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PRE_REGISTRATION_ENDS = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERIAL_WHENEVER_PREVIOUS_ENDS = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PARALLEL = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERIAL_PRE_REGISTRATION_ENDS_NORMALLY = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERIAL_PRE_REGISTRATION_ENDS_ABNORMALLY = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PARALLEL_PREVIOUS_ENDS_NORMALLY = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERIAL_ALWAYS = 8,
    }
}

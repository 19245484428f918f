namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PartsType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PartsType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Processor = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Memory = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Nic = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hba = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Emezzanine = 5,
    }
}

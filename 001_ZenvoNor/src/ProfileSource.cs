namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfileSource", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ProfileSource
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Host = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Model = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Group = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Scenario = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NamedMachineProfile = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Machine = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NamedHostProfile = 7,
    }
}

namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PartsGroupType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum PartsGroupType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        General = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cell = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ior = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CpuBlade = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IoBlade = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SwitchModule = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PeripheralBlade = 7,
    }
}

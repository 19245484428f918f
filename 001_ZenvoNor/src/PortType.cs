namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PortType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PortType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lan = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cpu = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Management = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        General = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Virtual = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FibreChannel = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        iSCSI = 7,
    }
}

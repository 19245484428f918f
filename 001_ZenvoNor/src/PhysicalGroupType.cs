namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PhysicalGroupType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PhysicalGroupType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Chassis = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rack = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Datacenter = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceGroup = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserSetting = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SmartGroup = 6,
    }
}

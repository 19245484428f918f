namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PortConnection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PortConnection
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unused = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Server = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Device = 2,
    }
}

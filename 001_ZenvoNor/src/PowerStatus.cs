namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PowerStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum PowerStatus
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Off = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        On = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Suspend = 3,
    }
}

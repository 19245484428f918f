namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OverlayVlanType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum OverlayVlanType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vxlan = 1,
    }
}

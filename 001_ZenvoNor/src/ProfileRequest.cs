namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfileRequest", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ProfileRequest
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Add = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Remove = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Modify = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disconnect = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rename = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Masking = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Copy = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Expand = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Connect = 9,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Detach = 10,
    }
}

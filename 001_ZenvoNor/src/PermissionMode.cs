namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="PermissionMode", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    public enum PermissionMode
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Execute = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Write = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Read = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Modify = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FullControl = 16,
    }
}

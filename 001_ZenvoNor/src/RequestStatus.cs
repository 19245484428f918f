namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    public enum RequestStatus
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Requested = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rejected = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Approved = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Processing = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Completed = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aborted = 64,
    }
}

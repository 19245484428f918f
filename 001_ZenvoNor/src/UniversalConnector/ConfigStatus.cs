namespace ZenvoNor.UniversalConnector
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "ConfigStatus", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ConfigStatus
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Indispensable = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unestablished = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Established = 3,
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.v20131013
{
    /// <summary>
    /// Response body of the HostSearchResult enumeration.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "HostSearchResultList", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20131013")]
    public class HostSearchResultList : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public HostSearchResults Hosts { get; set; }
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.v20120304
{
    /// <summary>
    /// Response body of the LogicalNetwork enumeration.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "LogicalNetworkList", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20120304")]
    public class LogicalNetworkList : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public LogicalNetworks LogicalNetworks { get; set; }
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.v20140410
{
    /// <summary>
    /// Response body of the DeployHistory enumeration.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "DeployHistoryList", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20140410")]
    public class DeployHistoryList : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public DeployHistories DeployHistories { get; set; }
    }
}

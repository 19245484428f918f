namespace ZenvoNor.WebConnector.Models.Responses.v20121020
{
    /// <summary>
    /// Response body of the HostSystem enumeration.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "HostSystemList", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20121020")]
    public class HostSystemList : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public HostSystemDetails HostSystems { get; set; }
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.v20160708
{
    /// <summary>
    /// Response body of the Subsystem enumeration.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "SubsystemList", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20160708")]
    public class SubsystemList : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public Subsystems Subsystems { get; set; }
    }
}

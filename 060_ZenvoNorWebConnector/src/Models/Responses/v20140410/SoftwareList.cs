namespace ZenvoNor.WebConnector.Models.Responses.v20140410
{
    /// <summary>
    /// Response body of the Software enumeration.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "SoftwareList", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20140410")]
    public class SoftwareList : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public Softwares Softwares { get; set; }
    }
}

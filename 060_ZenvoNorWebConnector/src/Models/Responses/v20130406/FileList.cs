namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
    /// <summary>
    /// Response body of the File enumeration.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "FileList", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406")]
    public class FileList : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string FileID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public Files Files { get; set; }
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
    /// <summary>
    /// Response body of the DiskVolume enumeration.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "DiskVolumeList", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406")]
    public class DiskVolumeList : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public DiskVolumes DiskVolumes { get; set; }
    }
}

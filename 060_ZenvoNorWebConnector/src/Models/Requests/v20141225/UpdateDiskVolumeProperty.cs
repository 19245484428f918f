namespace ZenvoNor.WebConnector.Models.Requests.v20141225
{
    /// <summary>
    /// ディスクボリュームのプロパティ更新要求
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "UpdateDiskVolumeProperty", Namespace = "ZenvoNor.WebConnector.Models.Requests.v20141225")]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class UpdateDiskVolumeProperty : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        // The tags to store (the shell's -tag; the GET answers them as Tags); left out, they stay as they are.
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Tags { get; set; }
    }
}

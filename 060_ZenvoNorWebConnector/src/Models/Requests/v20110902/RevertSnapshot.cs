namespace ZenvoNor.WebConnector.Models.Requests.v20110902
{
    /// <summary>
    /// Job実行要求データ構造(Snapshot復元)
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "RevertSnapshot", Namespace = "ZenvoNor.WebConnector.Models.Requests.v20110902")]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class RevertSnapshot : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Host { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string Snapshot { get; set; }
    }
}

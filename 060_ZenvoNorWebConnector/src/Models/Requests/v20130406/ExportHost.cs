namespace ZenvoNor.WebConnector.Models.Requests.v20130406
{
    /// <summary>
    /// Job実行要求データ構造(Hostエクスポート)
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ExportHost", Namespace = "ZenvoNor.WebConnector.Models.Requests.v20130406")]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ExportHost : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Host { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string Type { get; set; }
    }
}

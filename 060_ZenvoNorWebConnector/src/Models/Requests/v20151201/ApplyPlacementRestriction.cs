namespace ZenvoNor.WebConnector.Models.Requests.v20151201
{
    /// <summary>
    /// Job実行要求データ構造(配置制約の適用)
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ApplyPlacementRestriction", Namespace = "ZenvoNor.WebConnector.Models.Requests.v20151201")]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ApplyPlacementRestriction : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Group { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string Host { get; set; }
    }
}

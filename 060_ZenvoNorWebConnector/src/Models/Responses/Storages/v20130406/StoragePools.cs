namespace ZenvoNor.WebConnector.Models.Responses.v20130406 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="StoragePools", Namespace="ZenvoNor.WebConnector.Models.Responses.v20130406" +
        "", ItemName="StoragePool")]
    public partial class StoragePools : System.Collections.Generic.List<ZenvoNor.WebConnector.Models.Responses.v20130406.StoragePool> {
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.Storages.v20141225 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="DiskVolumes", Namespace="ZenvoNor.WebConnector.Models.Responses.Storages.v20141225" +
        "", ItemName="DiskVolume")]
    public partial class DiskVolumes : System.Collections.Generic.List<ZenvoNor.WebConnector.Models.Responses.Storages.v20141225.DiskVolume> {
    }
}

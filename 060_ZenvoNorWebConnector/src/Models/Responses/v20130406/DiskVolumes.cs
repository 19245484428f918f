namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "DiskVolumes", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406", ItemName = "DiskVolume")]
    public class DiskVolumes : System.Collections.Generic.List<DiskVolume>
    {
    }
}

namespace ZenvoNor.WebConnector.Models.Requests.v20141225
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "Resources", Namespace = "ZenvoNor.WebConnector.Models.Requests.v20141225", ItemName = "Resource")]
    public class Resources : System.Collections.Generic.List<ZenvoNor.WebConnector.Models.Responses.v20110902.Resource>
    {
    }
}

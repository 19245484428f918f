namespace ZenvoNor.WebConnector.Models.Responses.v20110902
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "Resources", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20110902", ItemName = "Resource")]
    public class Resources : System.Collections.Generic.List<Resource>
    {
    }
}

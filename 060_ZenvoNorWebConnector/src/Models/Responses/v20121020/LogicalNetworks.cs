namespace ZenvoNor.WebConnector.Models.Responses.v20121020
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "LogicalNetworks", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20121020", ItemName = "LogicalNetwork")]
    public class LogicalNetworks : System.Collections.Generic.List<LogicalNetwork>
    {
    }
}

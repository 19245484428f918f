namespace ZenvoNor.WebConnector.Models.Responses.v20110902
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "Jobs", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20110902", ItemName = "Job")]
    public class Jobs : System.Collections.Generic.List<Job>
    {
    }
}

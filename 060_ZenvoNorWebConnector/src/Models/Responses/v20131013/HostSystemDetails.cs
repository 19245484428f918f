namespace ZenvoNor.WebConnector.Models.Responses.v20131013
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "HostSystemDetails", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20131013", ItemName = "HostSystemDetail")]
    public class HostSystemDetails : System.Collections.Generic.List<HostSystemDetail>
    {
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.v20141225
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "ResourcePoolCompounds", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20141225", ItemName = "ResourcePoolCompound")]
    public class ResourcePoolCompounds : System.Collections.Generic.List<ResourcePoolCompound>
    {
    }
}

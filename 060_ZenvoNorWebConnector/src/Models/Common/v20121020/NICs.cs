namespace ZenvoNor.WebConnector.Models.Common.v20121020
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "NICs", Namespace = "ZenvoNor.WebConnector.Models.Common.v20121020", ItemName = "NIC")]
    public class NICs : System.Collections.Generic.List<NIC>
    {
    }
}

namespace ZenvoNor.WebConnector.Models.Responses.v20130406 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="Firewalls", Namespace="ZenvoNor.WebConnector.Models.Responses.v20130406" +
        "", ItemName="Firewall")]
    public partial class Firewalls : System.Collections.Generic.List<ZenvoNor.WebConnector.Models.Responses.v20130406.Firewall> {
    }
}

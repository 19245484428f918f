#pragma warning disable 1591

namespace ZenvoNor.WebConnector.Models.Responses.v20140410 {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="LogicalNetworks", Namespace="ZenvoNor.WebConnector.Models.Responses.v20140410" +
        "", ItemName="LogicalNetwork")]
    public class LogicalNetworks : System.Collections.Generic.List<LogicalNetwork> {
    }
}

#pragma warning restore 1591

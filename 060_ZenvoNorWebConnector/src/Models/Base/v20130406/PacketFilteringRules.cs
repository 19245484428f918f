#pragma warning disable 1591

namespace ZenvoNor.WebConnector.Models.Common.v20130406 {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="PacketFilteringRules", Namespace="ZenvoNor.WebConnector.Models.Common.v20130406" +
        "", ItemName="PacketFilteringRule")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class PacketFilteringRules : System.Collections.Generic.List<PacketFilteringRule> {
    }
}

#pragma warning restore 1591

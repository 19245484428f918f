namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="VirtualNetworkDefinitionCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="VirtualNetworkDefinition")]
    public class VirtualNetworkDefinitionCollection : System.Collections.Generic.List<VirtualNetworkDefinition> {
    }
}

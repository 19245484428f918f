namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ResourcePoolCompoundCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="ResourcePoolCompound")]
    public class ResourcePoolCompoundCollection : System.Collections.Generic.List<ResourcePoolCompound> {
    }
}

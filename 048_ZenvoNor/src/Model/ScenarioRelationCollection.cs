namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ScenarioRelationCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="ScenarioRelation")]
    public class ScenarioRelationCollection : System.Collections.Generic.List<ScenarioRelation> {
    }
}

namespace ZenvoNor.Model {
    using System.Collections.Generic;

    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "PhysicalGroupCollection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName = "PhysicalGroup")]
    public class PhysicalGroupCollection : List<PhysicalGroup> {
    }
}

namespace ZenvoNor.Model {
    using System.Collections.Generic;

    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "IpAddressDefinitionCollection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName = "IpAddressDefinition")]
    public class IpAddressDefinitionCollection : List<IpAddressDefinition> {
    }
}

namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="DevicePortCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="DevicePort")]
    public class DevicePortCollection : System.Collections.Generic.List<DevicePort> {
    }
}

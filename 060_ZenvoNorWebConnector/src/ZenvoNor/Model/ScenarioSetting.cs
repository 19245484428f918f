using ZenvoNor;

namespace ZenvoNor.Model {

    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ScenarioSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class ScenarioSetting : System.Runtime.Serialization.IExtensibleDataObject {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ScenarioPoint ScenarioPoint { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Scenario[] Scenarios { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ProfileSource Source { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid SourceId { get; set; }
    }
}

namespace ZenvoNor.Model {

    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.Serialization.DataContractAttribute(Name = "SmartGroupDetail", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class SmartGroupDetail : System.Runtime.Serialization.IExtensibleDataObject {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public SmartGroupCondition Condition { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public PhysicalGroup Group { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ParentPath { get; set; }
    }
}

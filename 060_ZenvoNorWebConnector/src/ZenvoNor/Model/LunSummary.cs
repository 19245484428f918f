namespace ZenvoNor.Model {

    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.Serialization.DataContractAttribute(Name = "LunSummary", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class LunSummary : System.Runtime.Serialization.IExtensibleDataObject {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Capacity { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CurrentlyConsumed { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LunCount { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long LunSize { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LunTag { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Reserved { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Used { get; set; }
    }
}

using ZenvoNor;

namespace ZenvoNor.Model {

    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.Serialization.DataContractAttribute(Name = "Snapshot", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class Snapshot : System.Runtime.Serialization.IExtensibleDataObject {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CreateTime { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Current { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Path { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Size { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SnapshotId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.SnapshotType Type { get; set; }
    }
}

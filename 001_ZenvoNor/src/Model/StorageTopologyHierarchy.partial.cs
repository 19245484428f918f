namespace ZenvoNor.Model
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "StorageTopologyHierarchy", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    public class StorageTopologyHierarchy : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;
        
        private StorageTopologyHierarchy[] NestedNodeListField;
        
        private StorageTopology NodeDataField;
        
        private NodeStatus NodeStatusField;
        
        private StorageTopologyNodeType NodeTypeField;
        
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [DataMember]
        public StorageTopologyHierarchy[] NestedNodeList
        {
            get { return this.NestedNodeListField; }
            set { this.NestedNodeListField = value; }
        }
        
        [DataMember]
        public StorageTopology NodeData
        {
            get { return this.NodeDataField; }
            set { this.NodeDataField = value; }
        }
        
        [DataMember]
        public NodeStatus NodeStatus
        {
            get { return this.NodeStatusField; }
            set { this.NodeStatusField = value; }
        }
        
        [DataMember]
        public StorageTopologyNodeType NodeType
        {
            get { return this.NodeTypeField; }
            set { this.NodeTypeField = value; }
        }
    }
}

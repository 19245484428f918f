namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="IntegratedTopologyNode", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Univers" +
        "alConnector")]
    public partial class IntegratedTopologyNode : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.UniversalConnector.IntegratedTopologyNode[] ChildNodesField;
        
        private string DescriptionField;
        
        private ZenvoNor.Model.EventHistory[] EventHistoriesField;
        
        private System.Guid IdentifierField;
        
        private string NameField;
        
        private ZenvoNor.UniversalConnector.NodeStatus NodeStatusField;
        
        private ZenvoNor.UniversalConnector.NodeType NodeTypeField;
        
        private bool TargetInfluenceField;
        
        private ZenvoNor.UniversalConnector.IntegratedTopologyNodeType TopologyNodeTypeField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.IntegratedTopologyNode[] ChildNodes {
            get {
                return this.ChildNodesField;
            }
            set {
                this.ChildNodesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.EventHistory[] EventHistories {
            get {
                return this.EventHistoriesField;
            }
            set {
                this.EventHistoriesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.NodeStatus NodeStatus {
            get {
                return this.NodeStatusField;
            }
            set {
                this.NodeStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.NodeType NodeType {
            get {
                return this.NodeTypeField;
            }
            set {
                this.NodeTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TargetInfluence {
            get {
                return this.TargetInfluenceField;
            }
            set {
                this.TargetInfluenceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.IntegratedTopologyNodeType TopologyNodeType {
            get {
                return this.TopologyNodeTypeField;
            }
            set {
                this.TopologyNodeTypeField = value;
            }
        }
    }
}

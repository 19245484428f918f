namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PopupTopology", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public partial class PopupTopology : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.UniversalConnector.PopupTopologyData[] DatasField;
        
        private string NameField;
        
        private ZenvoNor.UniversalConnector.NodeStatus NodeStatusField;
        
        private ZenvoNor.UniversalConnector.NodeType NodeTypeField;
        
        private string StatusReasonField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.PopupTopologyData[] Datas {
            get {
                return this.DatasField;
            }
            set {
                this.DatasField = value;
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
        public string StatusReason {
            get {
                return this.StatusReasonField;
            }
            set {
                this.StatusReasonField = value;
            }
        }
    }
}

namespace ZenvoNor.Model {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualNetworkDefinition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class VirtualNetworkDefinition : ModelBase {
        
        private string descriptionField;
        
        private System.Guid identifierField;
        
        private int nicIndexField;
        
        private System.Guid parentIdField;
        
        private string virtualNetworkNameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.identifierField;
            }
            set {
                this.identifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NicIndex {
            get {
                return this.nicIndexField;
            }
            set {
                this.nicIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.parentIdField;
            }
            set {
                this.parentIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VirtualNetworkName {
            get {
                return this.virtualNetworkNameField;
            }
            set {
                this.virtualNetworkNameField = value;
            }
        }
    }
}

namespace ZenvoNor.Model {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicySetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class PolicySetting : ModelBase {
        
        private string actionOrderDescriptionField;
        
        private string descriptionField;
        
        private string eventIdField;
        
        private System.Guid identifierField;
        
        private bool invalidFlagField;
        
        private System.Guid policyIdField;
        
        private string providerIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ActionOrderDescription {
            get {
                return this.actionOrderDescriptionField;
            }
            set {
                this.actionOrderDescriptionField = value;
            }
        }
        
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
        public string EventId {
            get {
                return this.eventIdField;
            }
            set {
                this.eventIdField = value;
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
        public bool InvalidFlag {
            get {
                return this.invalidFlagField;
            }
            set {
                this.invalidFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PolicyId {
            get {
                return this.policyIdField;
            }
            set {
                this.policyIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProviderId {
            get {
                return this.providerIdField;
            }
            set {
                this.providerIdField = value;
            }
        }
    }
}

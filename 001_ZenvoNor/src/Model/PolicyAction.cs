namespace ZenvoNor.Model {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyAction", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class PolicyAction : ModelBase {
        
        private string actionField;
        
        private int actionIndexField;
        
        private string conditionField;
        
        private string conditionLabelField;
        
        private string descriptionField;
        
        private System.Guid identifierField;
        
        private System.Guid policySettingIdField;
        
        private PolicyActionType typeField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ActionIndex {
            get {
                return this.actionIndexField;
            }
            set {
                this.actionIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Condition {
            get {
                return this.conditionField;
            }
            set {
                this.conditionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConditionLabel {
            get {
                return this.conditionLabelField;
            }
            set {
                this.conditionLabelField = value;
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
        public System.Guid Identifier {
            get {
                return this.identifierField;
            }
            set {
                this.identifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PolicySettingId {
            get {
                return this.policySettingIdField;
            }
            set {
                this.policySettingIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PolicyActionType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
}

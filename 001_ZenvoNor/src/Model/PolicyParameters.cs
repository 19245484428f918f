namespace ZenvoNor.Model {
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyParameters", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class PolicyParameters : ModelBase {
        
        private string descriptionField;
        
        private System.Guid identifierField;
        
        private string parameterField;
        
        private int parameterIndexField;
        
        private System.Guid policyActionIdField;
        
        private int subIndexField;
        
        private PolicyParametersType typeField;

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
        public string Parameter {
            get {
                return this.parameterField;
            }
            set {
                this.parameterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ParameterIndex {
            get {
                return this.parameterIndexField;
            }
            set {
                this.parameterIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid PolicyActionId {
            get {
                return this.policyActionIdField;
            }
            set {
                this.policyActionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SubIndex {
            get {
                return this.subIndexField;
            }
            set {
                this.subIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PolicyParametersType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
}

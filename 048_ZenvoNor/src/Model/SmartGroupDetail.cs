namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SmartGroupDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class SmartGroupDetail : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private SmartGroupCondition ConditionField;
        
        private PhysicalGroup GroupField;
        
        private string ParentPathField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SmartGroupCondition Condition {
            get {
                return this.ConditionField;
            }
            set {
                this.ConditionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PhysicalGroup Group {
            get {
                return this.GroupField;
            }
            set {
                this.GroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ParentPath {
            get {
                return this.ParentPathField;
            }
            set {
                this.ParentPathField = value;
            }
        }
    }
}

namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScenarioSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class ScenarioSetting : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.ScenarioPoint ScenarioPointField;
        
        private Scenario[] ScenariosField;
        
        private ZenvoNor.ProfileSource SourceField;
        
        private System.Guid SourceIdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ScenarioPoint ScenarioPoint {
            get {
                return this.ScenarioPointField;
            }
            set {
                this.ScenarioPointField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Scenario[] Scenarios {
            get {
                return this.ScenariosField;
            }
            set {
                this.ScenariosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ProfileSource Source {
            get {
                return this.SourceField;
            }
            set {
                this.SourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid SourceId {
            get {
                return this.SourceIdField;
            }
            set {
                this.SourceIdField = value;
            }
        }
    }
}

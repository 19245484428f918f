namespace ZenvoNor.WebConnector.Models.Responses.v20140410 {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeployHistory", Namespace="ZenvoNor.WebConnector.Models.Responses.v20140410")]
    public class DeployHistory : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private string TypeField;
        
        private string DeploymentManagerField;
        
        private string DeployTimeField;
        
        private int GenerationField;
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.HostDesignator HostField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
        public string Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string DeploymentManager {
            get {
                return this.DeploymentManagerField;
            }
            set {
                this.DeploymentManagerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string DeployTime {
            get {
                return this.DeployTimeField;
            }
            set {
                this.DeployTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public int Generation {
            get {
                return this.GenerationField;
            }
            set {
                this.GenerationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public ZenvoNor.WebConnector.Models.Common.v20131013.HostDesignator Host {
            get {
                return this.HostField;
            }
            set {
                this.HostField = value;
            }
        }
    }
}

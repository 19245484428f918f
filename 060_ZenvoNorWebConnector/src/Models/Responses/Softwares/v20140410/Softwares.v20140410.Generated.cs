namespace ZenvoNor.WebConnector.Models.Responses.Softwares.v20140410 {
    /// <summary>
    /// List of Template detail information
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="Templates", Namespace="ZenvoNor.WebConnector.Models.Responses.Softwares.v20140410", ItemName="Template")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Templates : System.Collections.Generic.List<TemplateDetail> {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Software", Namespace="ZenvoNor.WebConnector.Models.Responses.Softwares.v20140410")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Software : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private string TypeField;
        
        private string DeploymentManagerField;
        
        private Packages PackagesField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Software name
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        /// <summary>
        /// Software type [“Image” or “Snapshot”]
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        /// <summary>
        /// Name of image/machine where it will run
        /// </summary>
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
        public Packages Packages {
            get {
                return this.PackagesField;
            }
            set {
                this.PackagesField = value;
            }
        }
    }
    
    /// <summary>
    /// Software deploy history information
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DeployHistory", Namespace="ZenvoNor.WebConnector.Models.Responses.Softwares.v20140410")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DeployHistory : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private string TypeField;
        
        private string DeploymentManagerField;
        
        private string DeployTimeField;
        
        private int GenerationField;
        
        private ZenvoNor.WebConnector.Models.Base.v20131013.HostDesignators HostField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Software name 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        /// <summary>
        /// Software type
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        /// <summary>
        /// Name of image/machine where it is run
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string DeploymentManager {
            get {
                return this.DeploymentManagerField;
            }
            set {
                this.DeploymentManagerField = value;
            }
        }
        
        /// <summary>
        /// Software deploy time
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string DeployTime {
            get {
                return this.DeployTimeField;
            }
            set {
                this.DeployTimeField = value;
            }
        }
        
        /// <summary>
        /// Snapshot generation 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public int Generation {
            get {
                return this.GenerationField;
            }
            set {
                this.GenerationField = value;
            }
        }
        
        /// <summary>
        /// Targeted host information
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public ZenvoNor.WebConnector.Models.Base.v20131013.HostDesignators Host {
            get {
                return this.HostField;
            }
            set {
                this.HostField = value;
            }
        }
    }
}

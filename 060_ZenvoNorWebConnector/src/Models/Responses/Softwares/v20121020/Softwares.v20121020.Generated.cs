namespace ZenvoNor.WebConnector.Models.Responses.Softwares.v20121020 {
    /// <summary>
    /// Template(Software) detail information
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="TemplateDetailBase", Namespace="ZenvoNor.WebConnector.Models.Responses.Softwares.v20121020")]
    [System.Runtime.Serialization.KnownType(typeof(TemplateDetail))]
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.WebConnector.Models.Responses.Softwares.v20140410.TemplateDetail))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class TemplateDetailBase : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private int CostField;
        
        private string MasterVMField;
        
        private string ImageField;
        
        private string HostSystemField;
        
        private string MasterVMPasswordField;
        
        private bool EnableVMModeField;
        
        private string CreateTimeField;
        
        private ZenvoNor.WebConnector.Models.Base.v20121020.TemplateHostProfile HostProfileField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Template(Software) name 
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
        /// Template(Software) cost
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int Cost {
            get {
                return this.CostField;
            }
            set {
                this.CostField = value;
            }
        }
        
        /// <summary>
        /// Template(Software) information used on an image
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string MasterVM {
            get {
                return this.MasterVMField;
            }
            set {
                this.MasterVMField = value;
            }
        }
        
        /// <summary>
        /// Image name 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string Image {
            get {
                return this.ImageField;
            }
            set {
                this.ImageField = value;
            }
        }
        
        /// <summary>
        /// Targeted host name
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string HostSystem {
            get {
                return this.HostSystemField;
            }
            set {
                this.HostSystemField = value;
            }
        }
        
        /// <summary>
        /// Master-VM authentication password for Template(Software)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string MasterVMPassword {
            get {
                return this.MasterVMPasswordField;
            }
            set {
                this.MasterVMPasswordField = value;
            }
        }
        
        /// <summary>
        /// Whether the Software is under MasterVM mode
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public bool EnableVMMode {
            get {
                return this.EnableVMModeField;
            }
            set {
                this.EnableVMModeField = value;
            }
        }
        
        /// <summary>
        /// Configurtion item creation date
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public string CreateTime {
            get {
                return this.CreateTimeField;
            }
            set {
                this.CreateTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public ZenvoNor.WebConnector.Models.Base.v20121020.TemplateHostProfile HostProfile {
            get {
                return this.HostProfileField;
            }
            set {
                this.HostProfileField = value;
            }
        }
    }
    
    /// <summary>
    /// List of Template detail information
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="Templates", Namespace="ZenvoNor.WebConnector.Models.Responses.Softwares.v20121020", ItemName="Template")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Templates : System.Collections.Generic.List<TemplateDetail> {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="TemplateDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.Softwares.v20121020")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class TemplateDetail : TemplateDetailBase {
        
        private ZenvoNor.WebConnector.Models.Base.MachineProfile MachineProfileField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.MachineProfile MachineProfile {
            get {
                return this.MachineProfileField;
            }
            set {
                this.MachineProfileField = value;
            }
        }
    }
}

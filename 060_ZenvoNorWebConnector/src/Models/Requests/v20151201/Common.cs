namespace ZenvoNor.WebConnector.Models.Requests.v20151201 {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CreateHost", Namespace="ZenvoNor.WebConnector.Models.Requests.v20151201")]
    public class CreateHost : ZenvoNor.WebConnector.Models.Requests.v20141225.CreateHost {
        
        private ZenvoNor.WebConnector.Models.Common.v20151201.DeploySoftwareSettings SoftwaresField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20151201.DeploySoftwareSettings Softwares {
            get {
                return this.SoftwaresField;
            }
            set {
                this.SoftwaresField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ImportHost", Namespace="ZenvoNor.WebConnector.Models.Requests.v20151201")]
    public class ImportHost : ZenvoNor.WebConnector.Models.Requests.v20141225.ImportHost {
        
        private ZenvoNor.WebConnector.Models.Common.v20151201.DeploySoftwareSettings SoftwaresField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20151201.DeploySoftwareSettings Softwares {
            get {
                return this.SoftwaresField;
            }
            set {
                this.SoftwaresField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreatePlacementRestriction", Namespace="ZenvoNor.WebConnector.Models.Requests.v20151201")]
    public class UpdateOrCreatePlacementRestriction : object, System.Runtime.Serialization.IExtensibleDataObject {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string GroupField;

        private string TypeField;

        private string SourceField;

        private string SourceTypeField;

        private string TargetField;

        private string TargetTypeField;

        private System.Nullable<int> PriorityField;

        private System.Nullable<bool> ForceField;

        private System.Nullable<bool> WeakField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Group {
            get {
                return this.GroupField;
            }
            set {
                this.GroupField = value;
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
        public string Source {
            get {
                return this.SourceField;
            }
            set {
                this.SourceField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string SourceType {
            get {
                return this.SourceTypeField;
            }
            set {
                this.SourceTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string Target {
            get {
                return this.TargetField;
            }
            set {
                this.TargetField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string TargetType {
            get {
                return this.TargetTypeField;
            }
            set {
                this.TargetTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public System.Nullable<int> Priority {
            get {
                return this.PriorityField;
            }
            set {
                this.PriorityField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public System.Nullable<bool> Force {
            get {
                return this.ForceField;
            }
            set {
                this.ForceField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public System.Nullable<bool> Weak {
            get {
                return this.WeakField;
            }
            set {
                this.WeakField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateRestrictionGroup", Namespace="ZenvoNor.WebConnector.Models.Requests.v20151201")]
    public class UpdateOrCreateRestrictionGroup : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private string GroupField;

        private ZenvoNor.WebConnector.Models.Base.StringCollection HostsField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string Group {
            get {
                return this.GroupField;
            }
            set {
                this.GroupField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Hosts {
            get {
                return this.HostsField;
            }
            set {
                this.HostsField = value;
            }
        }
    }
}

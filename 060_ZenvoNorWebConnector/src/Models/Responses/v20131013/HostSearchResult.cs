namespace ZenvoNor.WebConnector.Models.Responses.v20131013 {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HostSearchResult", Namespace="ZenvoNor.WebConnector.Models.Responses.v20131013")]
    public class HostSearchResult : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string UUIDField;
        
        private string PathField;
        
        private string VirtualViewPathField;
        
        private string ResourceViewPathField;
        
        private string OperatingSystemField;
        
        private string StatusField;
        
        private string ExecuteStatusField;
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.HostDesignator HostSystemField;
        
        private string DatastoreField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UUID {
            get {
                return this.UUIDField;
            }
            set {
                this.UUIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string Path {
            get {
                return this.PathField;
            }
            set {
                this.PathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string VirtualViewPath {
            get {
                return this.VirtualViewPathField;
            }
            set {
                this.VirtualViewPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string ResourceViewPath {
            get {
                return this.ResourceViewPathField;
            }
            set {
                this.ResourceViewPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string OperatingSystem {
            get {
                return this.OperatingSystemField;
            }
            set {
                this.OperatingSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public string ExecuteStatus {
            get {
                return this.ExecuteStatusField;
            }
            set {
                this.ExecuteStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public ZenvoNor.WebConnector.Models.Common.v20131013.HostDesignator HostSystem {
            get {
                return this.HostSystemField;
            }
            set {
                this.HostSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public string Datastore {
            get {
                return this.DatastoreField;
            }
            set {
                this.DatastoreField = value;
            }
        }
    }
}

namespace ZenvoNor.WebConnector.Models.Requests.v20130406 {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ImportHostBase", Namespace="ZenvoNor.WebConnector.Models.Requests.v20130406")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Requests.v20151201.ImportHost))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Requests.v20141225.ImportHost))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Requests.v20140410.ImportHost))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ImportHost))]
    public partial class ImportHostBase : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string TypeField;
        
        private string FileIDField;
        
        private string GroupField;
        
        private string HostNameField;
        
        private string VMNameField;
        
        private string ResourcePoolField;
        
        private string HostSystemField;
        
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
        public string Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string FileID {
            get {
                return this.FileIDField;
            }
            set {
                this.FileIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string Group {
            get {
                return this.GroupField;
            }
            set {
                this.GroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string HostName {
            get {
                return this.HostNameField;
            }
            set {
                this.HostNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string VMName {
            get {
                return this.VMNameField;
            }
            set {
                this.VMNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string ResourcePool {
            get {
                return this.ResourcePoolField;
            }
            set {
                this.ResourcePoolField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public string HostSystem {
            get {
                return this.HostSystemField;
            }
            set {
                this.HostSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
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

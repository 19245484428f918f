namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DatastoreDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public partial class DatastoreDetail : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.Model.DiskPartition DatastoreField;
        
        private ZenvoNor.Model.DatastoreSetting DatastoreSettingField;
        
        private string LocationField;
        
        private int NumTemplateCountField;
        
        private string TagField;
        
        private int VMCountField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.DiskPartition Datastore {
            get {
                return this.DatastoreField;
            }
            set {
                this.DatastoreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.DatastoreSetting DatastoreSetting {
            get {
                return this.DatastoreSettingField;
            }
            set {
                this.DatastoreSettingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Location {
            get {
                return this.LocationField;
            }
            set {
                this.LocationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumTemplateCount {
            get {
                return this.NumTemplateCountField;
            }
            set {
                this.NumTemplateCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Tag {
            get {
                return this.TagField;
            }
            set {
                this.TagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VMCount {
            get {
                return this.VMCountField;
            }
            set {
                this.VMCountField = value;
            }
        }
    }
}

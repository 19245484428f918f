namespace ZenvoNor.WebConnector.Models.Responses.Storages.v20130406 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DiskArray", Namespace="ZenvoNor.WebConnector.Models.Responses.Storages.v20130406")]
    public partial class DiskArray : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private string SerialNumberField;
        
        private string TypeField;
        
        private long LimitSizeField;
        
        private long AllocatedSizeField;
        
        private long PhysicalCapacityField;
        
        private long ConsumedSizeField;
        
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
        public string SerialNumber {
            get {
                return this.SerialNumberField;
            }
            set {
                this.SerialNumberField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public long LimitSize {
            get {
                return this.LimitSizeField;
            }
            set {
                this.LimitSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public long AllocatedSize {
            get {
                return this.AllocatedSizeField;
            }
            set {
                this.AllocatedSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public long PhysicalCapacity {
            get {
                return this.PhysicalCapacityField;
            }
            set {
                this.PhysicalCapacityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public long ConsumedSize {
            get {
                return this.ConsumedSizeField;
            }
            set {
                this.ConsumedSizeField = value;
            }
        }
    }
}

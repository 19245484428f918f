namespace ZenvoNor.WebConnector.Models.Responses.Storages.v20130406 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="StoragePool", Namespace="ZenvoNor.WebConnector.Models.Responses.Storages.v20130406")]
    public partial class StoragePool : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private string PoolTypeField;
        
        private string DiskTypeField;
        
        private string RAIDField;
        
        private long LimitSizeField;
        
        private long AllocatedSizeField;
        
        private long PhysicalCapacityField;
        
        private long ConsumedSizeField;
        
        private int DiskVolumeCountField;
        
        private ZenvoNor.WebConnector.Models.Base.StringCollection TagsField;
        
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
        public string PoolType {
            get {
                return this.PoolTypeField;
            }
            set {
                this.PoolTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string DiskType {
            get {
                return this.DiskTypeField;
            }
            set {
                this.DiskTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string RAID {
            get {
                return this.RAIDField;
            }
            set {
                this.RAIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public long LimitSize {
            get {
                return this.LimitSizeField;
            }
            set {
                this.LimitSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public long AllocatedSize {
            get {
                return this.AllocatedSizeField;
            }
            set {
                this.AllocatedSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public long PhysicalCapacity {
            get {
                return this.PhysicalCapacityField;
            }
            set {
                this.PhysicalCapacityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public long ConsumedSize {
            get {
                return this.ConsumedSizeField;
            }
            set {
                this.ConsumedSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public int DiskVolumeCount {
            get {
                return this.DiskVolumeCountField;
            }
            set {
                this.DiskVolumeCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Tags {
            get {
                return this.TagsField;
            }
            set {
                this.TagsField = value;
            }
        }
    }
}

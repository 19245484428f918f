namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LunSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class LunSetting : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AllocationUnitsField;
        
        private string DeviceNameField;
        
        private string DiskArrayNameField;
        
        private System.Guid DiskPartitionIdField;
        
        private ZenvoNor.DiskType DiskTypeField;
        
        private ZenvoNor.LunStatus LunStatusField;
        
        private string NameField;
        
        private System.Guid ServerGroupIdField;
        
        private int SizeField;
        
        private string TagNameField;
        
        private string TenantNameField;
        
        private string UniqueIdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AllocationUnits {
            get {
                return this.AllocationUnitsField;
            }
            set {
                this.AllocationUnitsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeviceName {
            get {
                return this.DeviceNameField;
            }
            set {
                this.DeviceNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DiskArrayName {
            get {
                return this.DiskArrayNameField;
            }
            set {
                this.DiskArrayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DiskPartitionId {
            get {
                return this.DiskPartitionIdField;
            }
            set {
                this.DiskPartitionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.DiskType DiskType {
            get {
                return this.DiskTypeField;
            }
            set {
                this.DiskTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.LunStatus LunStatus {
            get {
                return this.LunStatusField;
            }
            set {
                this.LunStatusField = value;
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
        public System.Guid ServerGroupId {
            get {
                return this.ServerGroupIdField;
            }
            set {
                this.ServerGroupIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Size {
            get {
                return this.SizeField;
            }
            set {
                this.SizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TagName {
            get {
                return this.TagNameField;
            }
            set {
                this.TagNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantName {
            get {
                return this.TenantNameField;
            }
            set {
                this.TenantNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UniqueId {
            get {
                return this.UniqueIdField;
            }
            set {
                this.UniqueIdField = value;
            }
        }
    }
}

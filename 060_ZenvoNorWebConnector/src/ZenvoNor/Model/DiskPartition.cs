namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DiskPartition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class DiskPartition : ModelBase {
        private int CapacityField;
        
        private string DefaultDirectoryField;
        
        private string DescriptionField;
        
        private int DesiredMaxField;
        
        private string DeviceFilePathField;
        
        private System.Guid DiskVolumeIdField;
        
        private ZenvoNor.FileSystemType FileSystemField;
        
        private System.Guid IdentifierField;
        
        private bool IsoAvailableField;
        
        private ZenvoNor.LunStatus LunStatusField;
        
        private string MountPointField;
        
        private string NameField;
        
        private int NumberField;
        
        private bool RdmAvailableField;
        
        private string RemoteHostNameField;
        
        private int SizeField;
        
        private ZenvoNor.DiskType TypeField;
        
        private int UsageField;
        
        private bool VmAvailableField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Capacity {
            get {
                return this.CapacityField;
            }
            set {
                this.CapacityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultDirectory {
            get {
                return this.DefaultDirectoryField;
            }
            set {
                this.DefaultDirectoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DesiredMax {
            get {
                return this.DesiredMaxField;
            }
            set {
                this.DesiredMaxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeviceFilePath {
            get {
                return this.DeviceFilePathField;
            }
            set {
                this.DeviceFilePathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DiskVolumeId {
            get {
                return this.DiskVolumeIdField;
            }
            set {
                this.DiskVolumeIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.FileSystemType FileSystem {
            get {
                return this.FileSystemField;
            }
            set {
                this.FileSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsoAvailable {
            get {
                return this.IsoAvailableField;
            }
            set {
                this.IsoAvailableField = value;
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
        public string MountPoint {
            get {
                return this.MountPointField;
            }
            set {
                this.MountPointField = value;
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
        public int Number {
            get {
                return this.NumberField;
            }
            set {
                this.NumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RdmAvailable {
            get {
                return this.RdmAvailableField;
            }
            set {
                this.RdmAvailableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RemoteHostName {
            get {
                return this.RemoteHostNameField;
            }
            set {
                this.RemoteHostNameField = value;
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
        public ZenvoNor.DiskType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Usage {
            get {
                return this.UsageField;
            }
            set {
                this.UsageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool VmAvailable {
            get {
                return this.VmAvailableField;
            }
            set {
                this.VmAvailableField = value;
            }
        }
    }
}

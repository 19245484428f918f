namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StorageProfile", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class StorageProfile : ModelBase {
        private string AddressField;
        
        private string AllocationUnitsField;
        
        private int BusNumberField;
        
        private ZenvoNor.StorageCapabilityType CapabilityTypeField;
        
        private string ConditionField;
        
        private long ConsumedSizeField;
        
        private System.Guid ControllerIdField;
        
        private ZenvoNor.ControllerType ControllerTypeField;
        
        private string DescriptionField;
        
        private string DeviceNameField;
        
        private string DevicePathField;
        
        private System.Guid DiskPartitionIdField;
        
        private string DiskStandardTypeField;
        
        private ZenvoNor.DiskType DiskTypeField;
        
        private string ExtendedAddressField;
        
        private ZenvoNor.FileSystemType FileSystemTypeField;
        
        private System.Guid IdentifierField;
        
        private int IndexIdField;
        
        private int LimitField;
        
        private string LocationField;
        
        private string MountPointField;
        
        private string NameField;
        
        private int NumberField;
        
        private System.Guid ParentIdField;
        
        private string PhysicalNameField;
        
        private long PhysicalSizeField;
        
        private string PoolIdField;
        
        private ZenvoNor.StoragePoolType PoolTypeField;
        
        private int PositionField;
        
        private string RaidTypeField;
        
        private string RemoteHostNameField;
        
        private ZenvoNor.ProfileRequest RequestField;
        
        private int ReservationField;
        
        private System.Guid ResourceAllocationBaseIdField;
        
        private string ResourceSubTypeField;
        
        private ZenvoNor.ResourceType ResourceTypeField;
        
        private string SerialNumberField;
        
        private int SizeField;
        
        private ZenvoNor.ProfileSource SourceField;
        
        private string SourceNameField;
        
        private string TagField;
        
        private System.Guid TargetGuidField;
        
        private ZenvoNor.StorageType TypeField;
        
        private string UniqueIdField;
        
        private int UsageField;
        
        private System.Guid VMDiskPartitionIdField;
        
        private int VirtualQuantityField;
        
        private int WeightField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address {
            get {
                return this.AddressField;
            }
            set {
                this.AddressField = value;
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
        public int BusNumber {
            get {
                return this.BusNumberField;
            }
            set {
                this.BusNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.StorageCapabilityType CapabilityType {
            get {
                return this.CapabilityTypeField;
            }
            set {
                this.CapabilityTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Condition {
            get {
                return this.ConditionField;
            }
            set {
                this.ConditionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ConsumedSize {
            get {
                return this.ConsumedSizeField;
            }
            set {
                this.ConsumedSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ControllerId {
            get {
                return this.ControllerIdField;
            }
            set {
                this.ControllerIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ControllerType ControllerType {
            get {
                return this.ControllerTypeField;
            }
            set {
                this.ControllerTypeField = value;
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
        public string DeviceName {
            get {
                return this.DeviceNameField;
            }
            set {
                this.DeviceNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DevicePath {
            get {
                return this.DevicePathField;
            }
            set {
                this.DevicePathField = value;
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
        public string DiskStandardType {
            get {
                return this.DiskStandardTypeField;
            }
            set {
                this.DiskStandardTypeField = value;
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
        public string ExtendedAddress {
            get {
                return this.ExtendedAddressField;
            }
            set {
                this.ExtendedAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.FileSystemType FileSystemType {
            get {
                return this.FileSystemTypeField;
            }
            set {
                this.FileSystemTypeField = value;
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
        public int IndexId {
            get {
                return this.IndexIdField;
            }
            set {
                this.IndexIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Limit {
            get {
                return this.LimitField;
            }
            set {
                this.LimitField = value;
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
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                this.ParentIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PhysicalName {
            get {
                return this.PhysicalNameField;
            }
            set {
                this.PhysicalNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long PhysicalSize {
            get {
                return this.PhysicalSizeField;
            }
            set {
                this.PhysicalSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PoolId {
            get {
                return this.PoolIdField;
            }
            set {
                this.PoolIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.StoragePoolType PoolType {
            get {
                return this.PoolTypeField;
            }
            set {
                this.PoolTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Position {
            get {
                return this.PositionField;
            }
            set {
                this.PositionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RaidType {
            get {
                return this.RaidTypeField;
            }
            set {
                this.RaidTypeField = value;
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
        public ZenvoNor.ProfileRequest Request {
            get {
                return this.RequestField;
            }
            set {
                this.RequestField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Reservation {
            get {
                return this.ReservationField;
            }
            set {
                this.ReservationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ResourceAllocationBaseId {
            get {
                return this.ResourceAllocationBaseIdField;
            }
            set {
                this.ResourceAllocationBaseIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResourceSubType {
            get {
                return this.ResourceSubTypeField;
            }
            set {
                this.ResourceSubTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ResourceType ResourceType {
            get {
                return this.ResourceTypeField;
            }
            set {
                this.ResourceTypeField = value;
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
        public int Size {
            get {
                return this.SizeField;
            }
            set {
                this.SizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ProfileSource Source {
            get {
                return this.SourceField;
            }
            set {
                this.SourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceName {
            get {
                return this.SourceNameField;
            }
            set {
                this.SourceNameField = value;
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
        public System.Guid TargetGuid {
            get {
                return this.TargetGuidField;
            }
            set {
                this.TargetGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.StorageType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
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
        public System.Guid VMDiskPartitionId {
            get {
                return this.VMDiskPartitionIdField;
            }
            set {
                this.VMDiskPartitionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VirtualQuantity {
            get {
                return this.VirtualQuantityField;
            }
            set {
                this.VirtualQuantityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Weight {
            get {
                return this.WeightField;
            }
            set {
                this.WeightField = value;
            }
        }
    }
}

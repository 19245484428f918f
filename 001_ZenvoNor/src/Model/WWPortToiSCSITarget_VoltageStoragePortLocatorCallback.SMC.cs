namespace ZenvoNor.Model
{
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DiskPartition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class DiskPartition : ModelBase {
        
        private int CapacityField;
        
        private string DefaultDirectoryField;
        
        private string DescriptionField;
        
        private int DesiredMaxField;
        
        private string DeviceFilePathField;
        
        private System.Guid DiskVolumeIdField;
        
        private FileSystemType FileSystemField;
        
        private System.Guid IdentifierField;
        
        private bool IsoAvailableField;
        
        private LunStatus LunStatusField;
        
        private string MountPointField;
        
        private string NameField;
        
        private int NumberField;
        
        private bool RdmAvailableField;
        
        private string RemoteHostNameField;
        
        private int SizeField;
        
        private DiskType TypeField;
        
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
        public FileSystemType FileSystem {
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
        public LunStatus LunStatus {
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
        public DiskType Type {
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
    
    [System.Runtime.Serialization.DataContractAttribute(Name="DatastoreSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DatastoreSetting : ModelBase {
        
        private bool CandidateFlagField;
        
        private string DescriptionField;
        
        private DiskPartition DiskPartitionField;
        
        private System.Guid IdentifierField;
        
        private string NameField;
        
        private int PriorityField;
        
        private ProfileSource SourceField;
        
        private System.Guid TargetIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CandidateFlag {
            get {
                return this.CandidateFlagField;
            }
            set {
                this.CandidateFlagField = value;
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
        public DiskPartition DiskPartition {
            get {
                return this.DiskPartitionField;
            }
            set {
                this.DiskPartitionField = value;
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
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Priority {
            get {
                return this.PriorityField;
            }
            set {
                this.PriorityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ProfileSource Source {
            get {
                return this.SourceField;
            }
            set {
                this.SourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid TargetId {
            get {
                return this.TargetIdField;
            }
            set {
                this.TargetIdField = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="StorageProfile", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class StorageProfile : ModelBase {
        
        private string AddressField;
        
        private string AllocationUnitsField;
        
        private int BusNumberField;
        
        private StorageCapabilityType CapabilityTypeField;
        
        private string ConditionField;
        
        private long ConsumedSizeField;
        
        private System.Guid ControllerIdField;
        
        private ControllerType ControllerTypeField;
        
        private string DescriptionField;
        
        private string DeviceNameField;
        
        private string DevicePathField;
        
        private System.Guid DiskPartitionIdField;
        
        private string DiskStandardTypeField;
        
        private DiskType DiskTypeField;
        
        private string ExtendedAddressField;
        
        private FileSystemType FileSystemTypeField;
        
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
        
        private StoragePoolType PoolTypeField;
        
        private int PositionField;
        
        private string RaidTypeField;
        
        private string RemoteHostNameField;
        
        private ProfileRequest RequestField;
        
        private int ReservationField;
        
        private System.Guid ResourceAllocationBaseIdField;
        
        private string ResourceSubTypeField;
        
        private ResourceType ResourceTypeField;
        
        private string SerialNumberField;
        
        private int SizeField;
        
        private ProfileSource SourceField;
        
        private string SourceNameField;
        
        private string TagField;
        
        private System.Guid TargetGuidField;
        
        private StorageType TypeField;
        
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
        public StorageCapabilityType CapabilityType {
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
        public ControllerType ControllerType {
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
        public DiskType DiskType {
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
        public FileSystemType FileSystemType {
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
        public StoragePoolType PoolType {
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
        public ProfileRequest Request {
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
        public ResourceType ResourceType {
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
        public ProfileSource Source {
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
        public StorageType Type {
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
    
    [System.Runtime.Serialization.DataContractAttribute(Name="DiskVolume", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DiskVolumeDetail))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DiskVolume : ModelBase {
        
        private long ConsumedSizeField;
        
        private string DescriptionField;
        
        private System.Guid DiskArrayIdField;
        
        private System.Guid DiskControllerIdField;
        
        private string ExtendedUniqueIdField;
        
        private HardwareStatus HardwareStatusField;
        
        private System.Guid IdentifierField;
        
        private long LimitField;
        
        private bool LimitReportField;
        
        private ManagedStatus ManagedStatusField;
        
        private ManagedSubStatus ManagedSubStatusField;
        
        private string NameField;
        
        private int NumberField;
        
        private long ReservationField;
        
        private bool SharedFlagField;
        
        private int SizeField;
        
        private System.Guid StoragePoolIdField;
        
        private string TagField;
        
        private DiskVolumeType TypeField;
        
        private string UniqueIdField;
        
        private int UsageField;
        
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
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DiskArrayId {
            get {
                return this.DiskArrayIdField;
            }
            set {
                this.DiskArrayIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DiskControllerId {
            get {
                return this.DiskControllerIdField;
            }
            set {
                this.DiskControllerIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExtendedUniqueId {
            get {
                return this.ExtendedUniqueIdField;
            }
            set {
                this.ExtendedUniqueIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public HardwareStatus HardwareStatus {
            get {
                return this.HardwareStatusField;
            }
            set {
                this.HardwareStatusField = value;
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
        public long Limit {
            get {
                return this.LimitField;
            }
            set {
                this.LimitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool LimitReport {
            get {
                return this.LimitReportField;
            }
            set {
                this.LimitReportField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ManagedStatus ManagedStatus {
            get {
                return this.ManagedStatusField;
            }
            set {
                this.ManagedStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ManagedSubStatus ManagedSubStatus {
            get {
                return this.ManagedSubStatusField;
            }
            set {
                this.ManagedSubStatusField = value;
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
        public long Reservation {
            get {
                return this.ReservationField;
            }
            set {
                this.ReservationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SharedFlag {
            get {
                return this.SharedFlagField;
            }
            set {
                this.SharedFlagField = value;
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
        public System.Guid StoragePoolId {
            get {
                return this.StoragePoolIdField;
            }
            set {
                this.StoragePoolIdField = value;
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
        public DiskVolumeType Type {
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
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="DiskVolumeDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DiskVolumeDetail : DiskVolume {
        
        private string DiskArrayNameField;
        
        private ProfileSource SourceField;
        
        private string StoragePoolNameField;
        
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
        public ProfileSource Source {
            get {
                return this.SourceField;
            }
            set {
                this.SourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StoragePoolName {
            get {
                return this.StoragePoolNameField;
            }
            set {
                this.StoragePoolNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="StoragePool", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class StoragePool : ModelBase {
        
        private int AllDiskVolumeCountField;
        
        private long ConsumedSizeField;
        
        private System.Guid DiskArrayIdField;
        
        private string DiskArrayNameField;
        
        private string DiskStandardTypeField;
        
        private int DiskVolumeCountField;
        
        private bool ExclusionStatusField;
        
        private HardwareStatus HardwareStatusField;
        
        private long IOPSGuideField;
        
        private System.Guid IdentifierField;
        
        private long LimitDefaultField;
        
        private bool LimitEnableField;
        
        private string NameField;
        
        private long PhysicalSizeField;
        
        private string PoolIdField;
        
        private string RaidTypeField;
        
        private int ReservationControlThresholdField;
        
        private long ReservationDefaultField;
        
        private bool ReservationEnableField;
        
        private long SizeField;
        
        private string TagField;
        
        private long TotalLimitField;
        
        private long TotalReservationField;
        
        private StoragePoolType TypeField;
        
        private long UsageField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AllDiskVolumeCount {
            get {
                return this.AllDiskVolumeCountField;
            }
            set {
                this.AllDiskVolumeCountField = value;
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
        public System.Guid DiskArrayId {
            get {
                return this.DiskArrayIdField;
            }
            set {
                this.DiskArrayIdField = value;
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
        public string DiskStandardType {
            get {
                return this.DiskStandardTypeField;
            }
            set {
                this.DiskStandardTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DiskVolumeCount {
            get {
                return this.DiskVolumeCountField;
            }
            set {
                this.DiskVolumeCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExclusionStatus {
            get {
                return this.ExclusionStatusField;
            }
            set {
                this.ExclusionStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public HardwareStatus HardwareStatus {
            get {
                return this.HardwareStatusField;
            }
            set {
                this.HardwareStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long IOPSGuide {
            get {
                return this.IOPSGuideField;
            }
            set {
                this.IOPSGuideField = value;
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
        public long LimitDefault {
            get {
                return this.LimitDefaultField;
            }
            set {
                this.LimitDefaultField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool LimitEnable {
            get {
                return this.LimitEnableField;
            }
            set {
                this.LimitEnableField = value;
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
        public string RaidType {
            get {
                return this.RaidTypeField;
            }
            set {
                this.RaidTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ReservationControlThreshold {
            get {
                return this.ReservationControlThresholdField;
            }
            set {
                this.ReservationControlThresholdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ReservationDefault {
            get {
                return this.ReservationDefaultField;
            }
            set {
                this.ReservationDefaultField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReservationEnable {
            get {
                return this.ReservationEnableField;
            }
            set {
                this.ReservationEnableField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Size {
            get {
                return this.SizeField;
            }
            set {
                this.SizeField = value;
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
        public long TotalLimit {
            get {
                return this.TotalLimitField;
            }
            set {
                this.TotalLimitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long TotalReservation {
            get {
                return this.TotalReservationField;
            }
            set {
                this.TotalReservationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StoragePoolType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Usage {
            get {
                return this.UsageField;
            }
            set {
                this.UsageField = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="LogicalDiskRelation", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.HostDiskInformation))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LogicalDiskRelation : ModelBase {
        
        private bool BootDeviceField;
        
        private int DiskIndexField;
        
        private System.Guid DiskPartitionIdField;
        
        private string HbaNumberField;
        
        private int LunField;
        
        private System.Guid ParentIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool BootDevice {
            get {
                return this.BootDeviceField;
            }
            set {
                this.BootDeviceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DiskIndex {
            get {
                return this.DiskIndexField;
            }
            set {
                this.DiskIndexField = value;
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
        public string HbaNumber {
            get {
                return this.HbaNumberField;
            }
            set {
                this.HbaNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Lun {
            get {
                return this.LunField;
            }
            set {
                this.LunField = value;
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
    }
}

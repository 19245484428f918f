namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StorageTopology", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public partial class StorageTopology : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid ArrayIdentifierField;
        
        private string ArrayNameField;
        
        private ZenvoNor.NodeStatus ArrayNodeStatusField;
        
        private System.Guid DatastoreIdentifierField;
        
        private string DatastoreNameField;
        
        private System.Guid MachineIdentifierField;
        
        private ZenvoNor.ManagedStatus MachineManagedStatusField;
        
        private ZenvoNor.ManagedSubStatus MachineManagedSubStatusField;
        
        private string MachineNameField;
        
        private ZenvoNor.MachineSubType MachineSubTypeField;
        
        private ZenvoNor.MachineType MachineTypeField;
        
        private ZenvoNor.DiskType PartitionTypeField;
        
        private string PoolIdField;
        
        private System.Guid PoolIdentifierField;
        
        private string PoolNameField;
        
        private System.Guid VmDiskIdentifierField;
        
        private string VmDiskNameField;
        
        private System.Guid VmIdentifierField;
        
        private ZenvoNor.MachineSubType VmMachineSubTypeField;
        
        private ZenvoNor.MachineType VmMachineTypeField;
        
        private ZenvoNor.ManagedStatus VmManagedStatusField;
        
        private ZenvoNor.ManagedSubStatus VmManagedSubStatusField;
        
        private string VmNameField;
        
        private System.Guid VolumeIdentifierField;
        
        private ZenvoNor.ManagedStatus VolumeManagedStatusField;
        
        private ZenvoNor.ManagedSubStatus VolumeManagedSubStatusField;
        
        private string VolumeNameField;
        
        private int VolumeNumberField;
        
        private ZenvoNor.DiskType VolumeTypeField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ArrayIdentifier {
            get {
                return this.ArrayIdentifierField;
            }
            set {
                this.ArrayIdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ArrayName {
            get {
                return this.ArrayNameField;
            }
            set {
                this.ArrayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.NodeStatus ArrayNodeStatus {
            get {
                return this.ArrayNodeStatusField;
            }
            set {
                this.ArrayNodeStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DatastoreIdentifier {
            get {
                return this.DatastoreIdentifierField;
            }
            set {
                this.DatastoreIdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatastoreName {
            get {
                return this.DatastoreNameField;
            }
            set {
                this.DatastoreNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineIdentifier {
            get {
                return this.MachineIdentifierField;
            }
            set {
                this.MachineIdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ManagedStatus MachineManagedStatus {
            get {
                return this.MachineManagedStatusField;
            }
            set {
                this.MachineManagedStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ManagedSubStatus MachineManagedSubStatus {
            get {
                return this.MachineManagedSubStatusField;
            }
            set {
                this.MachineManagedSubStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineName {
            get {
                return this.MachineNameField;
            }
            set {
                this.MachineNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.MachineSubType MachineSubType {
            get {
                return this.MachineSubTypeField;
            }
            set {
                this.MachineSubTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.MachineType MachineType {
            get {
                return this.MachineTypeField;
            }
            set {
                this.MachineTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.DiskType PartitionType {
            get {
                return this.PartitionTypeField;
            }
            set {
                this.PartitionTypeField = value;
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
        public System.Guid PoolIdentifier {
            get {
                return this.PoolIdentifierField;
            }
            set {
                this.PoolIdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PoolName {
            get {
                return this.PoolNameField;
            }
            set {
                this.PoolNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid VmDiskIdentifier {
            get {
                return this.VmDiskIdentifierField;
            }
            set {
                this.VmDiskIdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VmDiskName {
            get {
                return this.VmDiskNameField;
            }
            set {
                this.VmDiskNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid VmIdentifier {
            get {
                return this.VmIdentifierField;
            }
            set {
                this.VmIdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.MachineSubType VmMachineSubType {
            get {
                return this.VmMachineSubTypeField;
            }
            set {
                this.VmMachineSubTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.MachineType VmMachineType {
            get {
                return this.VmMachineTypeField;
            }
            set {
                this.VmMachineTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ManagedStatus VmManagedStatus {
            get {
                return this.VmManagedStatusField;
            }
            set {
                this.VmManagedStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ManagedSubStatus VmManagedSubStatus {
            get {
                return this.VmManagedSubStatusField;
            }
            set {
                this.VmManagedSubStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VmName {
            get {
                return this.VmNameField;
            }
            set {
                this.VmNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid VolumeIdentifier {
            get {
                return this.VolumeIdentifierField;
            }
            set {
                this.VolumeIdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ManagedStatus VolumeManagedStatus {
            get {
                return this.VolumeManagedStatusField;
            }
            set {
                this.VolumeManagedStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ManagedSubStatus VolumeManagedSubStatus {
            get {
                return this.VolumeManagedSubStatusField;
            }
            set {
                this.VolumeManagedSubStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VolumeName {
            get {
                return this.VolumeNameField;
            }
            set {
                this.VolumeNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VolumeNumber {
            get {
                return this.VolumeNumberField;
            }
            set {
                this.VolumeNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.DiskType VolumeType {
            get {
                return this.VolumeTypeField;
            }
            set {
                this.VolumeTypeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StorageTopologyHierarchy", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public partial class StorageTopologyHierarchy : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private StorageTopologyHierarchy[] NestedNodeListField;
        
        private StorageTopology NodeDataField;
        
        private ZenvoNor.NodeStatus NodeStatusField;
        
        private ZenvoNor.StorageTopologyNodeType NodeTypeField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StorageTopologyHierarchy[] NestedNodeList {
            get {
                return this.NestedNodeListField;
            }
            set {
                this.NestedNodeListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StorageTopology NodeData {
            get {
                return this.NodeDataField;
            }
            set {
                this.NodeDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.NodeStatus NodeStatus {
            get {
                return this.NodeStatusField;
            }
            set {
                this.NodeStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.StorageTopologyNodeType NodeType {
            get {
                return this.NodeTypeField;
            }
            set {
                this.NodeTypeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StoragePoolTagSummary", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public partial class StoragePoolTagSummary : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int AllDiskVolumeCountField;
        
        private long ConsumedSizeField;
        
        private DiskArray[] DiskArrayListField;
        
        private int DiskVolumeCountField;
        
        private long MaxVolumeSizeField;
        
        private long PhysicalSizeField;
        
        private long SizeField;
        
        private string TagNameField;
        
        private long UsageField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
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
        public DiskArray[] DiskArrayList {
            get {
                return this.DiskArrayListField;
            }
            set {
                this.DiskArrayListField = value;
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
        public long MaxVolumeSize {
            get {
                return this.MaxVolumeSizeField;
            }
            set {
                this.MaxVolumeSizeField = value;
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
        public long Size {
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
        public long Usage {
            get {
                return this.UsageField;
            }
            set {
                this.UsageField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="DiskVolumeCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="DiskVolume")]
    public class DiskVolumeCollection : System.Collections.Generic.List<DiskVolume> {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DirectoryContents", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public partial class DirectoryContents : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string BaseFullPathField;
        
        private string[] RelativeFilePathListField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BaseFullPath {
            get {
                return this.BaseFullPathField;
            }
            set {
                this.BaseFullPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] RelativeFilePathList {
            get {
                return this.RelativeFilePathListField;
            }
            set {
                this.RelativeFilePathListField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FileContents", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public partial class FileContents : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string ContentsField;
        
        private string FullPathField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Contents {
            get {
                return this.ContentsField;
            }
            set {
                this.ContentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FullPath {
            get {
                return this.FullPathField;
            }
            set {
                this.FullPathField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineSummary", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public partial class MachineSummary : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Net.IPAddress[] IPAddressesField;
        
        private MachineBasic MachineBasicField;
        
        private HardwareResource MemoryField;
        
        private PhysicalProcessor PhysicalCpuField;
        
        private QuickStats QuickStatsField;
        
        private Storage[] StoragesField;
        
        private HardwareResource VirtualCpuField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress[] IPAddresses {
            get {
                return this.IPAddressesField;
            }
            set {
                this.IPAddressesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MachineBasic MachineBasic {
            get {
                return this.MachineBasicField;
            }
            set {
                this.MachineBasicField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public HardwareResource Memory {
            get {
                return this.MemoryField;
            }
            set {
                this.MemoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PhysicalProcessor PhysicalCpu {
            get {
                return this.PhysicalCpuField;
            }
            set {
                this.PhysicalCpuField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public QuickStats QuickStats {
            get {
                return this.QuickStatsField;
            }
            set {
                this.QuickStatsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Storage[] Storages {
            get {
                return this.StoragesField;
            }
            set {
                this.StoragesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public HardwareResource VirtualCpu {
            get {
                return this.VirtualCpuField;
            }
            set {
                this.VirtualCpuField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineBasic", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public partial class MachineBasic : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.DateTime BootTimeField;
        
        private string FullyQualifiedDomainNameField;
        
        private string NameField;
        
        private ZenvoNor.OperatingSystemStatus OperatingSystemStatusField;
        
        private ZenvoNor.PowerStatus PowerStatusField;
        
        private System.TimeSpan UptimeField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime BootTime {
            get {
                return this.BootTimeField;
            }
            set {
                this.BootTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FullyQualifiedDomainName {
            get {
                return this.FullyQualifiedDomainNameField;
            }
            set {
                this.FullyQualifiedDomainNameField = value;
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
        public ZenvoNor.OperatingSystemStatus OperatingSystemStatus {
            get {
                return this.OperatingSystemStatusField;
            }
            set {
                this.OperatingSystemStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.PowerStatus PowerStatus {
            get {
                return this.PowerStatusField;
            }
            set {
                this.PowerStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.TimeSpan Uptime {
            get {
                return this.UptimeField;
            }
            set {
                this.UptimeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HardwareResource", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public partial class HardwareResource : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int LimitField;
        
        private int ReservationField;
        
        private int VirtualQuantityField;
        
        private int WeightField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
        public int Reservation {
            get {
                return this.ReservationField;
            }
            set {
                this.ReservationField = value;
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PhysicalProcessor", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public partial class PhysicalProcessor : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int CurrentClockSpeedField;
        
        private string FamilyField;
        
        private int MaxClockSpeedField;
        
        private int NumCoresField;
        
        private int NumLogicalProcessorsField;
        
        private int NumSocketsField;
        
        private int NumThreadsField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CurrentClockSpeed {
            get {
                return this.CurrentClockSpeedField;
            }
            set {
                this.CurrentClockSpeedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Family {
            get {
                return this.FamilyField;
            }
            set {
                this.FamilyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxClockSpeed {
            get {
                return this.MaxClockSpeedField;
            }
            set {
                this.MaxClockSpeedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumCores {
            get {
                return this.NumCoresField;
            }
            set {
                this.NumCoresField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumLogicalProcessors {
            get {
                return this.NumLogicalProcessorsField;
            }
            set {
                this.NumLogicalProcessorsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumSockets {
            get {
                return this.NumSocketsField;
            }
            set {
                this.NumSocketsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumThreads {
            get {
                return this.NumThreadsField;
            }
            set {
                this.NumThreadsField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="QuickStats", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public partial class QuickStats : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private float CpuUsageField;
        
        private float CpuUsageMHzField;
        
        private ZenvoNor.CpuUsageTarget CpuUsageTargetField;
        
        private float DiskTransferRateField;
        
        private System.DateTime GetTimeField;
        
        private float HostCpuUsageField;
        
        private float HostCpuUsageMHzField;
        
        private float HostMemoryUsageField;
        
        private float HostMemoryUsageMBField;
        
        private float MemoryUsageField;
        
        private float MemoryUsageMBField;
        
        private float NetworkTransferRateField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float CpuUsage {
            get {
                return this.CpuUsageField;
            }
            set {
                this.CpuUsageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float CpuUsageMHz {
            get {
                return this.CpuUsageMHzField;
            }
            set {
                this.CpuUsageMHzField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.CpuUsageTarget CpuUsageTarget {
            get {
                return this.CpuUsageTargetField;
            }
            set {
                this.CpuUsageTargetField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float DiskTransferRate {
            get {
                return this.DiskTransferRateField;
            }
            set {
                this.DiskTransferRateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime GetTime {
            get {
                return this.GetTimeField;
            }
            set {
                this.GetTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float HostCpuUsage {
            get {
                return this.HostCpuUsageField;
            }
            set {
                this.HostCpuUsageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float HostCpuUsageMHz {
            get {
                return this.HostCpuUsageMHzField;
            }
            set {
                this.HostCpuUsageMHzField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float HostMemoryUsage {
            get {
                return this.HostMemoryUsageField;
            }
            set {
                this.HostMemoryUsageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float HostMemoryUsageMB {
            get {
                return this.HostMemoryUsageMBField;
            }
            set {
                this.HostMemoryUsageMBField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float MemoryUsage {
            get {
                return this.MemoryUsageField;
            }
            set {
                this.MemoryUsageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float MemoryUsageMB {
            get {
                return this.MemoryUsageMBField;
            }
            set {
                this.MemoryUsageMBField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float NetworkTransferRate {
            get {
                return this.NetworkTransferRateField;
            }
            set {
                this.NetworkTransferRateField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Storage", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public partial class Storage : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.DiskType DiskTypeField;
        
        private string LocationField;
        
        private string NameField;
        
        private int NumDiffCloneTemplatesField;
        
        private int NumDiskCloneTemplatesField;
        
        private int NumFullCloneTemplatesField;
        
        private int NumHWProfileCloneTemplatesField;
        
        private int NumTotalTemplatesField;
        
        private int RunningVMCountField;
        
        private int SizeField;
        
        private float UsageField;
        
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
        public ZenvoNor.DiskType DiskType {
            get {
                return this.DiskTypeField;
            }
            set {
                this.DiskTypeField = value;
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
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumDiffCloneTemplates {
            get {
                return this.NumDiffCloneTemplatesField;
            }
            set {
                this.NumDiffCloneTemplatesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumDiskCloneTemplates {
            get {
                return this.NumDiskCloneTemplatesField;
            }
            set {
                this.NumDiskCloneTemplatesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumFullCloneTemplates {
            get {
                return this.NumFullCloneTemplatesField;
            }
            set {
                this.NumFullCloneTemplatesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumHWProfileCloneTemplates {
            get {
                return this.NumHWProfileCloneTemplatesField;
            }
            set {
                this.NumHWProfileCloneTemplatesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumTotalTemplates {
            get {
                return this.NumTotalTemplatesField;
            }
            set {
                this.NumTotalTemplatesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RunningVMCount {
            get {
                return this.RunningVMCountField;
            }
            set {
                this.RunningVMCountField = value;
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
        public float Usage {
            get {
                return this.UsageField;
            }
            set {
                this.UsageField = value;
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

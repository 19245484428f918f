namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="NetworkProfile", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class NetworkProfile : ModelBase {
        
        private bool ActiveStateField;
        
        private string AddressField;
        
        private string AllocationUnitsField;
        
        private long AverageBandwidthField;
        
        private ZenvoNor.BandControlType BandControlField;
        
        private long BurstSizeField;
        
        private string ConnectedDeviceField;
        
        private string DescriptionField;
        
        private string DeviceNameField;
        
        private int ExtendVlanIdField;
        
        private System.Guid IdentifierField;
        
        private int IndexIdField;
        
        private System.Net.IPAddress IpAddressField;
        
        private int LimitField;
        
        private ModelBase ModelBaseField;
        
        private string NameField;
        
        private System.Net.IPAddress NetmaskField;
        
        private System.Guid ParentIdField;
        
        private long PeakBandwidthField;
        
        private ZenvoNor.ProfileVlanType ProfileVlanTypeField;
        
        private ZenvoNor.ProfileRequest RequestField;
        
        private int ReservationField;
        
        private System.Guid ResourceAllocationBaseIdField;
        
        private string ResourceSubTypeField;
        
        private ZenvoNor.ResourceType ResourceTypeField;
        
        private ZenvoNor.ProfileSource SourceField;
        
        private string SourceNameField;
        
        private System.Guid TargetGuidField;
        
        private ZenvoNor.TeamingType TeamingTypeField;
        
        private ZenvoNor.TrafficShapingType TrafficShapingField;
        
        private TrafficShapingPolicy[] TrafficShapingPoliciesField;
        
        private ZenvoNor.NetworkType TypeField;
        
        private int VirtualQuantityField;
        
        private int VlanIdField;
        
        private int WeightField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ActiveState {
            get {
                return this.ActiveStateField;
            }
            set {
                this.ActiveStateField = value;
            }
        }
        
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
        public long AverageBandwidth {
            get {
                return this.AverageBandwidthField;
            }
            set {
                this.AverageBandwidthField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.BandControlType BandControl {
            get {
                return this.BandControlField;
            }
            set {
                this.BandControlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long BurstSize {
            get {
                return this.BurstSizeField;
            }
            set {
                this.BurstSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConnectedDevice {
            get {
                return this.ConnectedDeviceField;
            }
            set {
                this.ConnectedDeviceField = value;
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
        public int ExtendVlanId {
            get {
                return this.ExtendVlanIdField;
            }
            set {
                this.ExtendVlanIdField = value;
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
        public System.Net.IPAddress IpAddress {
            get {
                return this.IpAddressField;
            }
            set {
                this.IpAddressField = value;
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
        public ModelBase ModelBase {
            get {
                return this.ModelBaseField;
            }
            set {
                this.ModelBaseField = value;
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
        public System.Net.IPAddress Netmask {
            get {
                return this.NetmaskField;
            }
            set {
                this.NetmaskField = value;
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
        public long PeakBandwidth {
            get {
                return this.PeakBandwidthField;
            }
            set {
                this.PeakBandwidthField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ProfileVlanType ProfileVlanType {
            get {
                return this.ProfileVlanTypeField;
            }
            set {
                this.ProfileVlanTypeField = value;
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
        public System.Guid TargetGuid {
            get {
                return this.TargetGuidField;
            }
            set {
                this.TargetGuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.TeamingType TeamingType {
            get {
                return this.TeamingTypeField;
            }
            set {
                this.TeamingTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.TrafficShapingType TrafficShaping {
            get {
                return this.TrafficShapingField;
            }
            set {
                this.TrafficShapingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TrafficShapingPolicy[] TrafficShapingPolicies {
            get {
                return this.TrafficShapingPoliciesField;
            }
            set {
                this.TrafficShapingPoliciesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.NetworkType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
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
        public int VlanId {
            get {
                return this.VlanIdField;
            }
            set {
                this.VlanIdField = value;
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TrafficShapingPolicy", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class TrafficShapingPolicy : ModelBase {
        
        private long AverageBandwidthField;
        
        private ZenvoNor.BandControlType BandControlField;
        
        private long BurstSizeField;
        
        private System.Guid DeviceVlanIdField;
        
        private System.Guid IdentifierField;
        
        private long PeakBandwidthField;
        
        private System.Guid TargetIdField;
        
        private ZenvoNor.TrafficShapingType TypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long AverageBandwidth {
            get {
                return this.AverageBandwidthField;
            }
            set {
                this.AverageBandwidthField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.BandControlType BandControl {
            get {
                return this.BandControlField;
            }
            set {
                this.BandControlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long BurstSize {
            get {
                return this.BurstSizeField;
            }
            set {
                this.BurstSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DeviceVlanId {
            get {
                return this.DeviceVlanIdField;
            }
            set {
                this.DeviceVlanIdField = value;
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
        public long PeakBandwidth {
            get {
                return this.PeakBandwidthField;
            }
            set {
                this.PeakBandwidthField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.TrafficShapingType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DatastoreFile", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class DatastoreFile : ModelBase {
        
        private long ActualSizeField;
        
        private System.DateTime CreationTimeField;
        
        private string DescriptionField;
        
        private System.Guid IdentifierField;
        
        private System.DateTime LastAccessTimeField;
        
        private System.DateTime LastUpdateTimeField;
        
        private string NameField;
        
        private string RelatedNameField;
        
        private long SizeField;
        
        private bool SnapshotFlagField;
        
        private ZenvoNor.DatastoreFileType TypeField;
        
        private ZenvoNor.DiskType VirtualDiskTypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ActualSize {
            get {
                return this.ActualSizeField;
            }
            set {
                this.ActualSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CreationTime {
            get {
                return this.CreationTimeField;
            }
            set {
                this.CreationTimeField = value;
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
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastAccessTime {
            get {
                return this.LastAccessTimeField;
            }
            set {
                this.LastAccessTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastUpdateTime {
            get {
                return this.LastUpdateTimeField;
            }
            set {
                this.LastUpdateTimeField = value;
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
        public string RelatedName {
            get {
                return this.RelatedNameField;
            }
            set {
                this.RelatedNameField = value;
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
        public bool SnapshotFlag {
            get {
                return this.SnapshotFlagField;
            }
            set {
                this.SnapshotFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.DatastoreFileType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.DiskType VirtualDiskType {
            get {
                return this.VirtualDiskTypeField;
            }
            set {
                this.VirtualDiskTypeField = value;
            }
        }
    }

    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.ServerGroupDetail))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServerGroup", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class ServerGroup : ModelBase {
        
        private string DefaultAccountField;
        
        private string DefaultPasswordField;
        
        private string DescriptionField;
        
        private System.Net.IPAddress DpmManagerIpAddressField;
        
        private System.Net.IPAddress DpmWebIpAddressField;
        
        private System.Guid IdentifierField;
        
        private string MailToField;
        
        private int MaxRunningCountField;
        
        private int MinRunningCountField;
        
        private string NameField;
        
        private ZenvoNor.OperatingSystemType OperatingSystemTypeField;
        
        private System.Guid ParentGroupIdField;
        
        private ZenvoNor.PoolRange PoolServerSearchModeField;
        
        private int PriorityField;
        
        private System.Guid ResourceGroupIdField;
        
        private bool SanBootFlagField;
        
        private int ScaleInCountField;
        
        private ZenvoNor.ScaleInMode ScaleInModeField;
        
        private int ScaleOutCountField;
        
        private bool ScaleOutGroupField;
        
        private ZenvoNor.ServerGroupSubType SubTypeField;
        
        private string TenantIdField;
        
        private ZenvoNor.ServerGroupType TypeField;
        
        private bool UseHigherPolicyField;
        
        private ZenvoNor.VmsLicenseMode VmsLicenseModeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultAccount {
            get {
                return this.DefaultAccountField;
            }
            set {
                this.DefaultAccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultPassword {
            get {
                return this.DefaultPasswordField;
            }
            set {
                this.DefaultPasswordField = value;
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
        public System.Net.IPAddress DpmManagerIpAddress {
            get {
                return this.DpmManagerIpAddressField;
            }
            set {
                this.DpmManagerIpAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress DpmWebIpAddress {
            get {
                return this.DpmWebIpAddressField;
            }
            set {
                this.DpmWebIpAddressField = value;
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
        public string MailTo {
            get {
                return this.MailToField;
            }
            set {
                this.MailToField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxRunningCount {
            get {
                return this.MaxRunningCountField;
            }
            set {
                this.MaxRunningCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MinRunningCount {
            get {
                return this.MinRunningCountField;
            }
            set {
                this.MinRunningCountField = value;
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
        public ZenvoNor.OperatingSystemType OperatingSystemType {
            get {
                return this.OperatingSystemTypeField;
            }
            set {
                this.OperatingSystemTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentGroupId {
            get {
                return this.ParentGroupIdField;
            }
            set {
                this.ParentGroupIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.PoolRange PoolServerSearchMode {
            get {
                return this.PoolServerSearchModeField;
            }
            set {
                this.PoolServerSearchModeField = value;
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
        public System.Guid ResourceGroupId {
            get {
                return this.ResourceGroupIdField;
            }
            set {
                this.ResourceGroupIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SanBootFlag {
            get {
                return this.SanBootFlagField;
            }
            set {
                this.SanBootFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ScaleInCount {
            get {
                return this.ScaleInCountField;
            }
            set {
                this.ScaleInCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ScaleInMode ScaleInMode {
            get {
                return this.ScaleInModeField;
            }
            set {
                this.ScaleInModeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ScaleOutCount {
            get {
                return this.ScaleOutCountField;
            }
            set {
                this.ScaleOutCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ScaleOutGroup {
            get {
                return this.ScaleOutGroupField;
            }
            set {
                this.ScaleOutGroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ServerGroupSubType SubType {
            get {
                return this.SubTypeField;
            }
            set {
                this.SubTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantId {
            get {
                return this.TenantIdField;
            }
            set {
                this.TenantIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ServerGroupType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UseHigherPolicy {
            get {
                return this.UseHigherPolicyField;
            }
            set {
                this.UseHigherPolicyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.VmsLicenseMode VmsLicenseMode {
            get {
                return this.VmsLicenseModeField;
            }
            set {
                this.VmsLicenseModeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class MachineDetail : ModelBase {
        
        private string AddressField;
        
        private System.Nullable<System.DateTime> CreateDateField;
        
        private string HostNameField;
        
        private System.Net.IPAddress IpAddressField;
        
        private string KeywordField;
        
        private Machine MachineField;
        
        private System.Guid OwnerGroupIdField;
        
        private string OwnerGroupNameField;
        
        private ZenvoNor.ServerGroupSubType OwnerGroupSubTypeField;
        
        private System.Guid ServerGroupIdField;
        
        private string ServerGroupNameField;
        
        private ZenvoNor.ServerGroupSubType ServerGroupSubTypeField;
        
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
        public System.Nullable<System.DateTime> CreateDate {
            get {
                return this.CreateDateField;
            }
            set {
                this.CreateDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HostName {
            get {
                return this.HostNameField;
            }
            set {
                this.HostNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress IpAddress {
            get {
                return this.IpAddressField;
            }
            set {
                this.IpAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Keyword {
            get {
                return this.KeywordField;
            }
            set {
                this.KeywordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Machine Machine {
            get {
                return this.MachineField;
            }
            set {
                this.MachineField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid OwnerGroupId {
            get {
                return this.OwnerGroupIdField;
            }
            set {
                this.OwnerGroupIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OwnerGroupName {
            get {
                return this.OwnerGroupNameField;
            }
            set {
                this.OwnerGroupNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ServerGroupSubType OwnerGroupSubType {
            get {
                return this.OwnerGroupSubTypeField;
            }
            set {
                this.OwnerGroupSubTypeField = value;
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
        public string ServerGroupName {
            get {
                return this.ServerGroupNameField;
            }
            set {
                this.ServerGroupNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.ServerGroupSubType ServerGroupSubType {
            get {
                return this.ServerGroupSubTypeField;
            }
            set {
                this.ServerGroupSubTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServerDefinition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class ServerDefinition : ModelBase {
        
        private string AccountField;
        
        private bool AutoAssignFlagField;
        
        private System.Guid DedicatedGroupIdField;
        
        private string DescriptionField;
        
        private string HostNameField;
        
        private System.Guid IdentifierField;
        
        private System.Guid MachineIdField;
        
        private ZenvoNor.OperatingSystemType OperatingSystemField;
        
        private ZenvoNor.OptimizedPlacementFlag OptimizedPlacementFlagField;
        
        private System.Guid OwnerGroupIdField;
        
        private string PasswordField;
        
        private ZenvoNor.RequestStatus PendingRequestStatusField;
        
        private ZenvoNor.RequestType PendingRequestTypeField;
        
        private int PriorityField;
        
        private string ProductKeyField;
        
        private ZenvoNor.RequestStatus RequestStatusField;
        
        private ZenvoNor.RequestType RequestTypeField;
        
        private System.Guid RunningGroupIdField;
        
        private string TimezoneCustomCodeField;
        
        private bool UsedFlagField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Account {
            get {
                return this.AccountField;
            }
            set {
                this.AccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoAssignFlag {
            get {
                return this.AutoAssignFlagField;
            }
            set {
                this.AutoAssignFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DedicatedGroupId {
            get {
                return this.DedicatedGroupIdField;
            }
            set {
                this.DedicatedGroupIdField = value;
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
        public string HostName {
            get {
                return this.HostNameField;
            }
            set {
                this.HostNameField = value;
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
        public System.Guid MachineId {
            get {
                return this.MachineIdField;
            }
            set {
                this.MachineIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.OperatingSystemType OperatingSystem {
            get {
                return this.OperatingSystemField;
            }
            set {
                this.OperatingSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.OptimizedPlacementFlag OptimizedPlacementFlag {
            get {
                return this.OptimizedPlacementFlagField;
            }
            set {
                this.OptimizedPlacementFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid OwnerGroupId {
            get {
                return this.OwnerGroupIdField;
            }
            set {
                this.OwnerGroupIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password {
            get {
                return this.PasswordField;
            }
            set {
                this.PasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.RequestStatus PendingRequestStatus {
            get {
                return this.PendingRequestStatusField;
            }
            set {
                this.PendingRequestStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.RequestType PendingRequestType {
            get {
                return this.PendingRequestTypeField;
            }
            set {
                this.PendingRequestTypeField = value;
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
        public string ProductKey {
            get {
                return this.ProductKeyField;
            }
            set {
                this.ProductKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.RequestStatus RequestStatus {
            get {
                return this.RequestStatusField;
            }
            set {
                this.RequestStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.RequestType RequestType {
            get {
                return this.RequestTypeField;
            }
            set {
                this.RequestTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid RunningGroupId {
            get {
                return this.RunningGroupIdField;
            }
            set {
                this.RunningGroupIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TimezoneCustomCode {
            get {
                return this.TimezoneCustomCodeField;
            }
            set {
                this.TimezoneCustomCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool UsedFlag {
            get {
                return this.UsedFlagField;
            }
            set {
                this.UsedFlagField = value;
            }
        }
    }
}

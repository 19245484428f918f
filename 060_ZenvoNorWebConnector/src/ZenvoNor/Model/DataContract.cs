namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="Manager", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.ManagementServerInformation))]
    public class Manager : ModelBase {
        private ZenvoNor.ConnectionStatus ConnectionStatusField;
        
        private string DescriptionField;
        
        private string HostNameField;
        
        private System.Guid IdentifierField;
        
        private System.Guid InstalledMachineIdField;
        
        private System.Net.IPAddress IpAddressField;
        
        private ZenvoNor.ManagedStatus ManagedStatusField;
        
        private System.Net.IPAddress NetMaskField;
        
        private string PasswordField;
        
        private int PortNoField;
        
        private string ProductNameField;
        
        private bool RefreshAllTargetField;
        
        private bool SubstanceFlagField;
        
        private ZenvoNor.ManagerType TypeField;
        
        private System.Uri UrlField;
        
        private string UserIdField;
        
        private string VersionField;
        
        [DataMemberAttribute()]
        public ZenvoNor.ConnectionStatus ConnectionStatus {
            get {
                return this.ConnectionStatusField;
            }
            set {
                this.ConnectionStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string HostName {
            get {
                return this.HostNameField;
            }
            set {
                this.HostNameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid InstalledMachineId {
            get {
                return this.InstalledMachineIdField;
            }
            set {
                this.InstalledMachineIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Net.IPAddress IpAddress {
            get {
                return this.IpAddressField;
            }
            set {
                this.IpAddressField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.ManagedStatus ManagedStatus {
            get {
                return this.ManagedStatusField;
            }
            set {
                this.ManagedStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Net.IPAddress NetMask {
            get {
                return this.NetMaskField;
            }
            set {
                this.NetMaskField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Password {
            get {
                return this.PasswordField;
            }
            set {
                this.PasswordField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int PortNo {
            get {
                return this.PortNoField;
            }
            set {
                this.PortNoField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string ProductName {
            get {
                return this.ProductNameField;
            }
            set {
                this.ProductNameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public bool RefreshAllTarget {
            get {
                return this.RefreshAllTargetField;
            }
            set {
                this.RefreshAllTargetField = value;
            }
        }
        
        [DataMemberAttribute()]
        public bool SubstanceFlag {
            get {
                return this.SubstanceFlagField;
            }
            set {
                this.SubstanceFlagField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.ManagerType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Uri Url {
            get {
                return this.UrlField;
            }
            set {
                this.UrlField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string UserId {
            get {
                return this.UserIdField;
            }
            set {
                this.UserIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Version {
            get {
                return this.VersionField;
            }
            set {
                this.VersionField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="PartsGroup", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class PartsGroup : ModelBase {
        private int CpuCoresField;
        
        private int CpuSocketsField;
        
        private int CpuThreadsField;
        
        private string DescriptionField;
        
        private ZenvoNor.HardwareStatus HardwareStatusField;
        
        private System.Guid IdentifierField;
        
        private int LogicalCpusField;
        
        private ZenvoNor.ManagedStatus ManagedStatusField;
        
        private string NameField;
        
        private int NumberField;
        
        private ZenvoNor.PowerStatus PowerStatusField;
        
        private string SizeField;
        
        private bool SubstanceFlagField;
        
        private ZenvoNor.PartsGroupType TypeField;
        
        private System.Guid UuidField;
        
        [DataMemberAttribute()]
        public int CpuCores {
            get {
                return this.CpuCoresField;
            }
            set {
                this.CpuCoresField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int CpuSockets {
            get {
                return this.CpuSocketsField;
            }
            set {
                this.CpuSocketsField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int CpuThreads {
            get {
                return this.CpuThreadsField;
            }
            set {
                this.CpuThreadsField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.HardwareStatus HardwareStatus {
            get {
                return this.HardwareStatusField;
            }
            set {
                this.HardwareStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int LogicalCpus {
            get {
                return this.LogicalCpusField;
            }
            set {
                this.LogicalCpusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.ManagedStatus ManagedStatus {
            get {
                return this.ManagedStatusField;
            }
            set {
                this.ManagedStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int Number {
            get {
                return this.NumberField;
            }
            set {
                this.NumberField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.PowerStatus PowerStatus {
            get {
                return this.PowerStatusField;
            }
            set {
                this.PowerStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Size {
            get {
                return this.SizeField;
            }
            set {
                this.SizeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public bool SubstanceFlag {
            get {
                return this.SubstanceFlagField;
            }
            set {
                this.SubstanceFlagField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.PartsGroupType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid Uuid {
            get {
                return this.UuidField;
            }
            set {
                this.UuidField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="NetworkDevice", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class NetworkDevice : ModelBase {
        private string AccountField;
        
        private string ConnectedAddressField;
        
        private string DescriptionField;
        
        private string EnablePasswordField;
        
        private ZenvoNor.FunctionType FunctionTypeField;
        
        private ZenvoNor.HardwareStatus HardwareStatusField;
        
        private System.Guid IdentifierField;
        
        private System.Net.IPAddress IpAddressField;
        
        private string LogOnPasswordField;
        
        private string MacAddressField;
        
        private ZenvoNor.ManagedStatus ManagedStatusField;
        
        private ZenvoNor.ManagedSubStatus ManagedSubStatusField;
        
        private string ModelNameField;
        
        private string NameField;
        
        private System.Net.IPAddress NetmaskField;
        
        private int NumberField;
        
        private string OsVersionField;
        
        private System.Guid ParentIdField;
        
        private ZenvoNor.SummaryStatus SummaryStatusField;
        
        private ZenvoNor.NetworkDeviceType TypeField;
        
        private System.Guid UuidField;
        
        [DataMemberAttribute()]
        public string Account {
            get {
                return this.AccountField;
            }
            set {
                this.AccountField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string ConnectedAddress {
            get {
                return this.ConnectedAddressField;
            }
            set {
                this.ConnectedAddressField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string EnablePassword {
            get {
                return this.EnablePasswordField;
            }
            set {
                this.EnablePasswordField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.FunctionType FunctionType {
            get {
                return this.FunctionTypeField;
            }
            set {
                this.FunctionTypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.HardwareStatus HardwareStatus {
            get {
                return this.HardwareStatusField;
            }
            set {
                this.HardwareStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Net.IPAddress IpAddress {
            get {
                return this.IpAddressField;
            }
            set {
                this.IpAddressField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string LogOnPassword {
            get {
                return this.LogOnPasswordField;
            }
            set {
                this.LogOnPasswordField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string MacAddress {
            get {
                return this.MacAddressField;
            }
            set {
                this.MacAddressField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.ManagedStatus ManagedStatus {
            get {
                return this.ManagedStatusField;
            }
            set {
                this.ManagedStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.ManagedSubStatus ManagedSubStatus {
            get {
                return this.ManagedSubStatusField;
            }
            set {
                this.ManagedSubStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string ModelName {
            get {
                return this.ModelNameField;
            }
            set {
                this.ModelNameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Net.IPAddress Netmask {
            get {
                return this.NetmaskField;
            }
            set {
                this.NetmaskField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int Number {
            get {
                return this.NumberField;
            }
            set {
                this.NumberField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string OsVersion {
            get {
                return this.OsVersionField;
            }
            set {
                this.OsVersionField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                this.ParentIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.SummaryStatus SummaryStatus {
            get {
                return this.SummaryStatusField;
            }
            set {
                this.SummaryStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.NetworkDeviceType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid Uuid {
            get {
                return this.UuidField;
            }
            set {
                this.UuidField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="DeviceVlan", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class DeviceVlan : ModelBase {
        private string DescriptionField;
        
        private string ExternalIdField;
        
        private System.Guid IdentifierField;
        
        private System.Net.IPAddress IpAddressField;
        
        private ZenvoNor.ManagedStatus ManagedStatusField;
        
        private ZenvoNor.ManagedSubStatus ManagedSubStatusField;
        
        private string NameField;
        
        private System.Net.IPAddress NetMaskField;
        
        private ZenvoNor.NetworkType PortGroupTypeField;
        
        private int PrimaryIdField;
        
        private bool ProtectFlagField;
        
        private int SecondaryIdField;
        
        private ZenvoNor.VlanType TypeField;
        
        private int VlanHighIdField;
        
        private int VlanIdField;
        
        private int VlanLowIdField;
        
        [DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string ExternalId {
            get {
                return this.ExternalIdField;
            }
            set {
                this.ExternalIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Net.IPAddress IpAddress {
            get {
                return this.IpAddressField;
            }
            set {
                this.IpAddressField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.ManagedStatus ManagedStatus {
            get {
                return this.ManagedStatusField;
            }
            set {
                this.ManagedStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.ManagedSubStatus ManagedSubStatus {
            get {
                return this.ManagedSubStatusField;
            }
            set {
                this.ManagedSubStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Net.IPAddress NetMask {
            get {
                return this.NetMaskField;
            }
            set {
                this.NetMaskField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.NetworkType PortGroupType {
            get {
                return this.PortGroupTypeField;
            }
            set {
                this.PortGroupTypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int PrimaryId {
            get {
                return this.PrimaryIdField;
            }
            set {
                this.PrimaryIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public bool ProtectFlag {
            get {
                return this.ProtectFlagField;
            }
            set {
                this.ProtectFlagField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int SecondaryId {
            get {
                return this.SecondaryIdField;
            }
            set {
                this.SecondaryIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.VlanType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int VlanHighId {
            get {
                return this.VlanHighIdField;
            }
            set {
                this.VlanHighIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int VlanId {
            get {
                return this.VlanIdField;
            }
            set {
                this.VlanIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int VlanLowId {
            get {
                return this.VlanLowIdField;
            }
            set {
                this.VlanLowIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="LoadBalancerGroup", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class LoadBalancerGroup : ModelBase {
        private ZenvoNor.ClientContentType ClientContentTypeField;
        
        private System.Net.IPAddress ClientIpAddressFromField;
        
        private System.Net.IPAddress ClientIpAddressToField;
        
        private System.Uri ClientUrlField;
        
        private string CookieField;
        
        private int CookiePersistentTimeField;
        
        private bool CpuLoadCapacityField;
        
        private int DefaultRealServerCapacityField;
        
        private int DefaultRealServerPortField;
        
        private string DescriptionField;
        
        private ZenvoNor.ForwardType ForwardTypeField;
        
        private System.Guid IdentifierField;
        
        private ZenvoNor.LoadBalanceType LoadBalanceTypeField;
        
        private ZenvoNor.ManagedStatus ManagedStatusField;
        
        private ZenvoNor.ManagedSubStatus ManagedSubStatusField;
        
        private int MaxConnectionCountField;
        
        private string NameField;
        
        private System.Net.IPAddress NetMaskField;
        
        private int PersistentTimeField;
        
        private bool ProtectFlagField;
        
        private System.Net.IPAddress RangeNetMaskField;
        
        private System.Net.IPAddress SegmentField;
        
        private ZenvoNor.SessionType SessionTypeField;
        
        private System.Net.IPAddress VirtualIpAddressField;
        
        private string VirtualPortField;
        
        private ZenvoNor.ProtocolType VirtualProtocolField;
        
        private string VirtualServerNameField;
        
        [DataMemberAttribute()]
        public ZenvoNor.ClientContentType ClientContentType {
            get {
                return this.ClientContentTypeField;
            }
            set {
                this.ClientContentTypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Net.IPAddress ClientIpAddressFrom {
            get {
                return this.ClientIpAddressFromField;
            }
            set {
                this.ClientIpAddressFromField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Net.IPAddress ClientIpAddressTo {
            get {
                return this.ClientIpAddressToField;
            }
            set {
                this.ClientIpAddressToField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Uri ClientUrl {
            get {
                return this.ClientUrlField;
            }
            set {
                this.ClientUrlField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Cookie {
            get {
                return this.CookieField;
            }
            set {
                this.CookieField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int CookiePersistentTime {
            get {
                return this.CookiePersistentTimeField;
            }
            set {
                this.CookiePersistentTimeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public bool CpuLoadCapacity {
            get {
                return this.CpuLoadCapacityField;
            }
            set {
                this.CpuLoadCapacityField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int DefaultRealServerCapacity {
            get {
                return this.DefaultRealServerCapacityField;
            }
            set {
                this.DefaultRealServerCapacityField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int DefaultRealServerPort {
            get {
                return this.DefaultRealServerPortField;
            }
            set {
                this.DefaultRealServerPortField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.ForwardType ForwardType {
            get {
                return this.ForwardTypeField;
            }
            set {
                this.ForwardTypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.LoadBalanceType LoadBalanceType {
            get {
                return this.LoadBalanceTypeField;
            }
            set {
                this.LoadBalanceTypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.ManagedStatus ManagedStatus {
            get {
                return this.ManagedStatusField;
            }
            set {
                this.ManagedStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.ManagedSubStatus ManagedSubStatus {
            get {
                return this.ManagedSubStatusField;
            }
            set {
                this.ManagedSubStatusField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int MaxConnectionCount {
            get {
                return this.MaxConnectionCountField;
            }
            set {
                this.MaxConnectionCountField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Net.IPAddress NetMask {
            get {
                return this.NetMaskField;
            }
            set {
                this.NetMaskField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int PersistentTime {
            get {
                return this.PersistentTimeField;
            }
            set {
                this.PersistentTimeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public bool ProtectFlag {
            get {
                return this.ProtectFlagField;
            }
            set {
                this.ProtectFlagField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Net.IPAddress RangeNetMask {
            get {
                return this.RangeNetMaskField;
            }
            set {
                this.RangeNetMaskField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Net.IPAddress Segment {
            get {
                return this.SegmentField;
            }
            set {
                this.SegmentField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.SessionType SessionType {
            get {
                return this.SessionTypeField;
            }
            set {
                this.SessionTypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Net.IPAddress VirtualIpAddress {
            get {
                return this.VirtualIpAddressField;
            }
            set {
                this.VirtualIpAddressField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string VirtualPort {
            get {
                return this.VirtualPortField;
            }
            set {
                this.VirtualPortField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.ProtocolType VirtualProtocol {
            get {
                return this.VirtualProtocolField;
            }
            set {
                this.VirtualProtocolField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string VirtualServerName {
            get {
                return this.VirtualServerNameField;
            }
            set {
                this.VirtualServerNameField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="PrivateVlan", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class PrivateVlan : ModelBase {
        private System.Guid IdentifierField;
        
        private string NameField;
        
        private System.Guid NetworkDeviceIdField;
        
        private int PrimaryIdField;
        
        private ZenvoNor.PrivateVlanType PrivateTypeField;
        
        private int SecondaryIdField;
        
        [DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid NetworkDeviceId {
            get {
                return this.NetworkDeviceIdField;
            }
            set {
                this.NetworkDeviceIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int PrimaryId {
            get {
                return this.PrimaryIdField;
            }
            set {
                this.PrimaryIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.PrivateVlanType PrivateType {
            get {
                return this.PrivateTypeField;
            }
            set {
                this.PrivateTypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public int SecondaryId {
            get {
                return this.SecondaryIdField;
            }
            set {
                this.SecondaryIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="Network", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class Network : ModelBase {
        private string DescriptionField;
        
        private bool DirectFlagField;
        
        private System.Guid IdentifierField;
        
        private string NameField;
        
        private ZenvoNor.NetworkVirtualizationType NetworkVirtualizationTypeField;
        
        private ZenvoNor.ResourcePoolType ResourcePoolTypeField;
        
        private string TenantIdField;
        
        [DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [DataMemberAttribute()]
        public bool DirectFlag {
            get {
                return this.DirectFlagField;
            }
            set {
                this.DirectFlagField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.NetworkVirtualizationType NetworkVirtualizationType {
            get {
                return this.NetworkVirtualizationTypeField;
            }
            set {
                this.NetworkVirtualizationTypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public ZenvoNor.ResourcePoolType ResourcePoolType {
            get {
                return this.ResourcePoolTypeField;
            }
            set {
                this.ResourcePoolTypeField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string TenantId {
            get {
                return this.TenantIdField;
            }
            set {
                this.TenantIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="FirewallSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class FirewallSetting : ModelBase {
        private bool AddressTranslationFlagField;
        
        private bool EnableFlagField;
        
        private System.Guid FirewallDeviceIdField;
        
        private string FirewallNameField;
        
        private FirewallProfile[] FirewallProfilesField;
        
        private System.Guid IdentifierField;
        
        private System.Guid NetworkIdField;
        
        [DataMemberAttribute()]
        public bool AddressTranslationFlag {
            get {
                return this.AddressTranslationFlagField;
            }
            set {
                this.AddressTranslationFlagField = value;
            }
        }
        
        [DataMemberAttribute()]
        public bool EnableFlag {
            get {
                return this.EnableFlagField;
            }
            set {
                this.EnableFlagField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid FirewallDeviceId {
            get {
                return this.FirewallDeviceIdField;
            }
            set {
                this.FirewallDeviceIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string FirewallName {
            get {
                return this.FirewallNameField;
            }
            set {
                this.FirewallNameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public FirewallProfile[] FirewallProfiles {
            get {
                return this.FirewallProfilesField;
            }
            set {
                this.FirewallProfilesField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid NetworkId {
            get {
                return this.NetworkIdField;
            }
            set {
                this.NetworkIdField = value;
            }
        }
    }
}

using System;
using System.Runtime;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Net;

namespace ZenvoNor.Model
{
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    /// <summary>
    /// ロードバランサグループ定義を表すデータモデル
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "LoadBalancerGroup", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class LoadBalancerGroup : ModelBase {
        private ClientContentType ClientContentTypeField;
        private System.Net.IPAddress ClientIpAddressFromField;
        private System.Net.IPAddress ClientIpAddressToField;
        private System.Uri ClientUrlField;
        private string CookieField;
        private int CookiePersistentTimeField;
        private bool CpuLoadCapacityField;
        private int DefaultRealServerCapacityField;
        private int DefaultRealServerPortField;
        private string DescriptionField;
        private ForwardType ForwardTypeField;
        private System.Guid IdentifierField;
        private LoadBalanceType LoadBalanceTypeField;
        private ManagedStatus ManagedStatusField;
        private ManagedSubStatus ManagedSubStatusField;
        private int MaxConnectionCountField;
        private string NameField;
        private System.Net.IPAddress NetMaskField;
        private int PersistentTimeField;
        private bool ProtectFlagField;
        private System.Net.IPAddress RangeNetMaskField;
        private System.Net.IPAddress SegmentField;
        private SessionType SessionTypeField;
        private System.Net.IPAddress VirtualIpAddressField;
        private string VirtualPortField;
        private ProtocolType VirtualProtocolField;
        private string VirtualServerNameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ClientContentType ClientContentType {
            get { return this.ClientContentTypeField; }
            set { this.ClientContentTypeField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress ClientIpAddressFrom {
            get { return this.ClientIpAddressFromField; }
            set { this.ClientIpAddressFromField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress ClientIpAddressTo {
            get { return this.ClientIpAddressToField; }
            set { this.ClientIpAddressToField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Uri ClientUrl {
            get { return this.ClientUrlField; }
            set { this.ClientUrlField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Cookie {
            get { return this.CookieField; }
            set { this.CookieField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CookiePersistentTime {
            get { return this.CookiePersistentTimeField; }
            set { this.CookiePersistentTimeField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CpuLoadCapacity {
            get { return this.CpuLoadCapacityField; }
            set { this.CpuLoadCapacityField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DefaultRealServerCapacity {
            get { return this.DefaultRealServerCapacityField; }
            set { this.DefaultRealServerCapacityField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DefaultRealServerPort {
            get { return this.DefaultRealServerPortField; }
            set { this.DefaultRealServerPortField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get { return this.DescriptionField; }
            set { this.DescriptionField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ForwardType ForwardType {
            get { return this.ForwardTypeField; }
            set { this.ForwardTypeField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get { return this.IdentifierField; }
            set { this.IdentifierField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoadBalanceType LoadBalanceType {
            get { return this.LoadBalanceTypeField; }
            set { this.LoadBalanceTypeField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ManagedStatus ManagedStatus {
            get { return this.ManagedStatusField; }
            set { this.ManagedStatusField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ManagedSubStatus ManagedSubStatus {
            get { return this.ManagedSubStatusField; }
            set { this.ManagedSubStatusField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxConnectionCount {
            get { return this.MaxConnectionCountField; }
            set { this.MaxConnectionCountField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get { return this.NameField; }
            set { this.NameField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress NetMask {
            get { return this.NetMaskField; }
            set { this.NetMaskField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PersistentTime {
            get { return this.PersistentTimeField; }
            set { this.PersistentTimeField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ProtectFlag {
            get { return this.ProtectFlagField; }
            set { this.ProtectFlagField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress RangeNetMask {
            get { return this.RangeNetMaskField; }
            set { this.RangeNetMaskField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress Segment {
            get { return this.SegmentField; }
            set { this.SegmentField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public SessionType SessionType {
            get { return this.SessionTypeField; }
            set { this.SessionTypeField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress VirtualIpAddress {
            get { return this.VirtualIpAddressField; }
            set { this.VirtualIpAddressField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VirtualPort {
            get { return this.VirtualPortField; }
            set { this.VirtualPortField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ProtocolType VirtualProtocol {
            get { return this.VirtualProtocolField; }
            set { this.VirtualProtocolField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VirtualServerName {
            get { return this.VirtualServerNameField; }
            set { this.VirtualServerNameField = value; }
        }
	}
#endif
 
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "PrivateVlan", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	public class PrivateVlan : ModelBase
	{
        private System.Guid IdentifierField;
        private string NameField;
        private System.Guid NetworkDeviceIdField;
        private int PrimaryIdField;
        private PrivateVlanType PrivateTypeField;
        private int SecondaryIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get { return this.IdentifierField; }
            set { this.IdentifierField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get { return this.NameField; }
            set { this.NameField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid NetworkDeviceId {
            get { return this.NetworkDeviceIdField; }
            set { this.NetworkDeviceIdField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PrimaryId {
            get { return this.PrimaryIdField; }
            set { this.PrimaryIdField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public PrivateVlanType PrivateType {
            get { return this.PrivateTypeField; }
            set { this.PrivateTypeField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SecondaryId {
            get { return this.SecondaryIdField; }
            set { this.SecondaryIdField = value; }
        }
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.Runtime.Serialization.DataContractAttribute(Name = "Network", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class Network : ModelBase {
        private string DescriptionField;
        private bool DirectFlagField;
        private System.Guid IdentifierField;
        private string NameField;
        private NetworkVirtualizationType NetworkVirtualizationTypeField;
        private ResourcePoolType ResourcePoolTypeField;
        private string TenantIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get { return this.DescriptionField; }
            set { this.DescriptionField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DirectFlag {
            get { return this.DirectFlagField; }
            set { this.DirectFlagField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get { return this.IdentifierField; }
            set { this.IdentifierField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get { return this.NameField; }
            set { this.NameField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public NetworkVirtualizationType NetworkVirtualizationType {
            get { return this.NetworkVirtualizationTypeField; }
            set { this.NetworkVirtualizationTypeField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResourcePoolType ResourcePoolType {
            get { return this.ResourcePoolTypeField; }
            set { this.ResourcePoolTypeField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantId {
            get { return this.TenantIdField; }
            set { this.TenantIdField = value; }
        }
	}
#endif
 
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.Runtime.Serialization.DataContractAttribute(Name = "FirewallSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class FirewallSetting : ModelBase
    {
        private bool AddressTranslationFlagField;
        private bool EnableFlagField;
        private System.Guid FirewallDeviceIdField;
        private string FirewallNameField;
        private FirewallProfile[] FirewallProfilesField;
        private System.Guid IdentifierField;
        private System.Guid NetworkIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AddressTranslationFlag {
            get { return this.AddressTranslationFlagField; }
            set { this.AddressTranslationFlagField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableFlag {
            get { return this.EnableFlagField; }
            set { this.EnableFlagField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid FirewallDeviceId {
            get { return this.FirewallDeviceIdField; }
            set { this.FirewallDeviceIdField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirewallName {
            get { return this.FirewallNameField; }
            set { this.FirewallNameField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public FirewallProfile[] FirewallProfiles {
            get { return this.FirewallProfilesField; }
            set { this.FirewallProfilesField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get { return this.IdentifierField; }
            set { this.IdentifierField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid NetworkId {
            get { return this.NetworkIdField; }
            set { this.NetworkIdField = value; }
        }
    }
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "FirewallProfile", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class FirewallProfile : ModelBase {
        private string DescriptionField;
        private bool DirectFlagField;
        private System.Guid IdentifierField;
        private string NameField;
        private int NumberField;
        private PacketFilteringProfile[] PacketFilteringProfilesField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get { return this.DescriptionField; }
            set { this.DescriptionField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DirectFlag {
            get { return this.DirectFlagField; }
            set { this.DirectFlagField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get { return this.IdentifierField; }
            set { this.IdentifierField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get { return this.NameField; }
            set { this.NameField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Number {
            get { return this.NumberField; }
            set { this.NumberField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public PacketFilteringProfile[] PacketFilteringProfiles {
            get { return this.PacketFilteringProfilesField; }
            set { this.PacketFilteringProfilesField = value; }
        }
	}
#endif
 
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "PacketFilteringProfile", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PacketFilteringProfile : ModelBase {
        private string DestinationIpAddressField;
        private int DestinationPortField;
        private System.Guid FirewallProfileIdField;
        private TrafficHandlingType HandlingField;
        private System.Guid IdentifierField;
        private IpVersionType IpVersionField;
        private int NumberField;
        private ProtocolType ProtocolField;
        private string SourceIpAddressField;
        private int SourcePortField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DestinationIpAddress {
            get { return this.DestinationIpAddressField; }
            set { this.DestinationIpAddressField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DestinationPort {
            get { return this.DestinationPortField; }
            set { this.DestinationPortField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid FirewallProfileId {
            get { return this.FirewallProfileIdField; }
            set { this.FirewallProfileIdField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public TrafficHandlingType Handling {
            get { return this.HandlingField; }
            set { this.HandlingField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get { return this.IdentifierField; }
            set { this.IdentifierField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public IpVersionType IpVersion {
            get { return this.IpVersionField; }
            set { this.IpVersionField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Number {
            get { return this.NumberField; }
            set { this.NumberField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ProtocolType Protocol {
            get { return this.ProtocolField; }
            set { this.ProtocolField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceIpAddress {
            get { return this.SourceIpAddressField; }
            set { this.SourceIpAddressField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SourcePort {
            get { return this.SourcePortField; }
            set { this.SourcePortField = value; }
        }
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.Runtime.Serialization.DataContractAttribute(Name = "IpAddressPool", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class IpAddressPool : ModelBase {
        private ResourceAssignment AssignmentField;
        private System.Net.IPAddress GatewayField;
        private System.Guid IdentifierField;
        private IpAddressRange[] IpAddressRangesField;
        private IpVersionType IpVersionField;
        private string NameField;
        private System.Guid NetworkIdField;
        private System.Net.IPAddress SubnetMaskField;
        private int SubnetPrefixLengthField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResourceAssignment Assignment {
            get { return this.AssignmentField; }
            set { this.AssignmentField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress Gateway {
            get { return this.GatewayField; }
            set { this.GatewayField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get { return this.IdentifierField; }
            set { this.IdentifierField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public IpAddressRange[] IpAddressRanges {
            get { return this.IpAddressRangesField; }
            set { this.IpAddressRangesField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public IpVersionType IpVersion {
            get { return this.IpVersionField; }
            set { this.IpVersionField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get { return this.NameField; }
            set { this.NameField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid NetworkId {
            get { return this.NetworkIdField; }
            set { this.NetworkIdField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress SubnetMask {
            get { return this.SubnetMaskField; }
            set { this.SubnetMaskField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SubnetPrefixLength {
            get { return this.SubnetPrefixLengthField; }
            set { this.SubnetPrefixLengthField = value; }
        }
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "IpAddressRange", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class IpAddressRange : ModelBase
    {
        private System.Net.IPAddress EndAddressField;
        private System.Guid IdentifierField;
        private System.Guid IpAddressPoolIdField;
        private string NameField;
        private System.Net.IPAddress PublicEndAddressField;
        private System.Net.IPAddress PublicStartAddressField;
        private System.Net.IPAddress StartAddressField;
        private IpAddressRangeType TypeField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress EndAddress {
            get { return this.EndAddressField; }
            set { this.EndAddressField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get { return this.IdentifierField; }
            set { this.IdentifierField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IpAddressPoolId {
            get { return this.IpAddressPoolIdField; }
            set { this.IpAddressPoolIdField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get { return this.NameField; }
            set { this.NameField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress PublicEndAddress {
            get { return this.PublicEndAddressField; }
            set { this.PublicEndAddressField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress PublicStartAddress {
            get { return this.PublicStartAddressField; }
            set { this.PublicStartAddressField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress StartAddress {
            get { return this.StartAddressField; }
            set { this.StartAddressField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public IpAddressRangeType Type {
            get { return this.TypeField; }
            set { this.TypeField = value; }
        }
    }
#endif

#if DUPLICATE_MODEL_051 // duplicate of 001_ZenvoNor/src/Model/Model_Service_Network.cs
    [System.Runtime.Serialization.DataContractAttribute(Name = "RouterDefinition", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class RouterDefinition : ModelBase {
        private System.Net.IPAddress DefaultGatewayField;
        private System.Guid IdentifierField;
        private NetworkProfile[] InterfaceListField;
        private string NameField;
        private System.Guid ParentIdField;
        private RoutingDefinition[] RoutingListField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress DefaultGateway {
            get { return this.DefaultGatewayField; }
            set { this.DefaultGatewayField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get { return this.IdentifierField; }
            set { this.IdentifierField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public NetworkProfile[] InterfaceList {
            get { return this.InterfaceListField; }
            set { this.InterfaceListField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get { return this.NameField; }
            set { this.NameField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get { return this.ParentIdField; }
            set { this.ParentIdField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public RoutingDefinition[] RoutingList {
            get { return this.RoutingListField; }
            set { this.RoutingListField = value; }
        }
	}
#endif
 
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "RoutingDefinition", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class RoutingDefinition : ModelBase
    {
        private System.Net.IPAddress DestinationAddressField;
        private System.Guid IdentifierField;
        private int MetricField;
        private System.Net.IPAddress NetmaskField;
        private System.Net.IPAddress NextHopAddressField;
        private System.Guid ParentIdField;
        private System.Net.IPAddress SourceAddressField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress DestinationAddress {
            get { return this.DestinationAddressField; }
            set { this.DestinationAddressField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get { return this.IdentifierField; }
            set { this.IdentifierField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Metric {
            get { return this.MetricField; }
            set { this.MetricField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress Netmask {
            get { return this.NetmaskField; }
            set { this.NetmaskField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress NextHopAddress {
            get { return this.NextHopAddressField; }
            set { this.NextHopAddressField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get { return this.ParentIdField; }
            set { this.ParentIdField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress SourceAddress {
            get { return this.SourceAddressField; }
            set { this.SourceAddressField = value; }
        }
    }
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "VirtualTenantNetworkSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class VirtualTenantNetworkSetting : ModelBase {
        private System.Guid ControllerIdField;
        private string ControllerNameField;
        private System.Guid IdentifierField;
        private System.Guid NetworkIdField;
        private VirtualBridgeDefinition[] VirtualBridgeDefinitionsField;
        private string VirtualTenantNetworkNameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ControllerId {
            get { return this.ControllerIdField; }
            set { this.ControllerIdField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ControllerName {
            get { return this.ControllerNameField; }
            set { this.ControllerNameField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get { return this.IdentifierField; }
            set { this.IdentifierField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid NetworkId {
            get { return this.NetworkIdField; }
            set { this.NetworkIdField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualBridgeDefinition[] VirtualBridgeDefinitions {
            get { return this.VirtualBridgeDefinitionsField; }
            set { this.VirtualBridgeDefinitionsField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VirtualTenantNetworkName {
            get { return this.VirtualTenantNetworkNameField; }
            set { this.VirtualTenantNetworkNameField = value; }
        }
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.Runtime.Serialization.DataContractAttribute(Name = "VirtualBridgeDefinition", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class VirtualBridgeDefinition : ModelBase {
        private System.Guid IdentifierField;
        private NetworkResourceMappingType MappingModeField;
        private string NameField;
        private System.Guid VirtualTenantNetworkDefinitionIdField;
        private int VlanIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get { return this.IdentifierField; }
            set { this.IdentifierField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public NetworkResourceMappingType MappingMode {
            get { return this.MappingModeField; }
            set { this.MappingModeField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get { return this.NameField; }
            set { this.NameField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid VirtualTenantNetworkDefinitionId {
            get { return this.VirtualTenantNetworkDefinitionIdField; }
            set { this.VirtualTenantNetworkDefinitionIdField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VlanId {
            get { return this.VlanIdField; }
            set { this.VlanIdField = value; }
        }
	}
#endif
}

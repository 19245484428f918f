namespace ZenvoNor.Model {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Runtime.Serialization;
    
    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PrivateVlan", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class PrivateVlan : ModelBase {
        
        private System.Guid IdentifierField;
        
        private string NameField;
        
        private System.Guid NetworkDeviceIdField;
        
        private int PrimaryIdField;
        
        private PrivateVlanType PrivateTypeField;
        
        private int SecondaryIdField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid NetworkDeviceId {
            get {
                return this.NetworkDeviceIdField;
            }
            set {
                this.NetworkDeviceIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PrimaryId {
            get {
                return this.PrimaryIdField;
            }
            set {
                this.PrimaryIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PrivateVlanType PrivateType {
            get {
                return this.PrivateTypeField;
            }
            set {
                this.PrivateTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SecondaryId {
            get {
                return this.SecondaryIdField;
            }
            set {
                this.SecondaryIdField = value;
            }
        }
    }
#endif

    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Network", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class Network : ModelBase {
        
        private string DescriptionField;
        
        private bool DirectFlagField;
        
        private System.Guid IdentifierField;
        
        private string NameField;
        
        private NetworkVirtualizationType NetworkVirtualizationTypeField;
        
        private ResourcePoolType ResourcePoolTypeField;
        
        private string TenantIdField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DirectFlag {
            get {
                return this.DirectFlagField;
            }
            set {
                this.DirectFlagField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NetworkVirtualizationType NetworkVirtualizationType {
            get {
                return this.NetworkVirtualizationTypeField;
            }
            set {
                this.NetworkVirtualizationTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResourcePoolType ResourcePoolType {
            get {
                return this.ResourcePoolTypeField;
            }
            set {
                this.ResourcePoolTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantId {
            get {
                return this.TenantIdField;
            }
            set {
                this.TenantIdField = value;
            }
        }
    }
#endif

    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FirewallSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class FirewallSetting : ModelBase {
        
        private bool AddressTranslationFlagField;
        
        private bool EnableFlagField;
        
        private System.Guid FirewallDeviceIdField;
        
        private string FirewallNameField;
        
        private FirewallProfile[] FirewallProfilesField;
        
        private System.Guid IdentifierField;
        
        private System.Guid NetworkIdField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AddressTranslationFlag {
            get {
                return this.AddressTranslationFlagField;
            }
            set {
                this.AddressTranslationFlagField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableFlag {
            get {
                return this.EnableFlagField;
            }
            set {
                this.EnableFlagField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid FirewallDeviceId {
            get {
                return this.FirewallDeviceIdField;
            }
            set {
                this.FirewallDeviceIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirewallName {
            get {
                return this.FirewallNameField;
            }
            set {
                this.FirewallNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FirewallProfile[] FirewallProfiles {
            get {
                return this.FirewallProfilesField;
            }
            set {
                this.FirewallProfilesField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid NetworkId {
            get {
                return this.NetworkIdField;
            }
            set {
                this.NetworkIdField = value;
            }
        }
    }
#endif

    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FirewallProfile", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class FirewallProfile : ModelBase {
        
        private string DescriptionField;
        
        private bool DirectFlagField;
        
        private System.Guid IdentifierField;
        
        private string NameField;
        
        private int NumberField;
        
        private PacketFilteringProfile[] PacketFilteringProfilesField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool DirectFlag {
            get {
                return this.DirectFlagField;
            }
            set {
                this.DirectFlagField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Number {
            get {
                return this.NumberField;
            }
            set {
                this.NumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PacketFilteringProfile[] PacketFilteringProfiles {
            get {
                return this.PacketFilteringProfilesField;
            }
            set {
                this.PacketFilteringProfilesField = value;
            }
        }
    }
#endif

    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PacketFilteringProfile", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DestinationIpAddress {
            get {
                return this.DestinationIpAddressField;
            }
            set {
                this.DestinationIpAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DestinationPort {
            get {
                return this.DestinationPortField;
            }
            set {
                this.DestinationPortField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid FirewallProfileId {
            get {
                return this.FirewallProfileIdField;
            }
            set {
                this.FirewallProfileIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TrafficHandlingType Handling {
            get {
                return this.HandlingField;
            }
            set {
                this.HandlingField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public IpVersionType IpVersion {
            get {
                return this.IpVersionField;
            }
            set {
                this.IpVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Number {
            get {
                return this.NumberField;
            }
            set {
                this.NumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ProtocolType Protocol {
            get {
                return this.ProtocolField;
            }
            set {
                this.ProtocolField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceIpAddress {
            get {
                return this.SourceIpAddressField;
            }
            set {
                this.SourceIpAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SourcePort {
            get {
                return this.SourcePortField;
            }
            set {
                this.SourcePortField = value;
            }
        }
    }
#endif

    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="IpAddressPool", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResourceAssignment Assignment {
            get {
                return this.AssignmentField;
            }
            set {
                this.AssignmentField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress Gateway {
            get {
                return this.GatewayField;
            }
            set {
                this.GatewayField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public IpAddressRange[] IpAddressRanges {
            get {
                return this.IpAddressRangesField;
            }
            set {
                this.IpAddressRangesField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public IpVersionType IpVersion {
            get {
                return this.IpVersionField;
            }
            set {
                this.IpVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid NetworkId {
            get {
                return this.NetworkIdField;
            }
            set {
                this.NetworkIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress SubnetMask {
            get {
                return this.SubnetMaskField;
            }
            set {
                this.SubnetMaskField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SubnetPrefixLength {
            get {
                return this.SubnetPrefixLengthField;
            }
            set {
                this.SubnetPrefixLengthField = value;
            }
        }
    }
#endif

    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="IpAddressRange", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class IpAddressRange : ModelBase {
        
        private System.Net.IPAddress EndAddressField;
        
        private System.Guid IdentifierField;
        
        private System.Guid IpAddressPoolIdField;
        
        private string NameField;
        
        private System.Net.IPAddress PublicEndAddressField;
        
        private System.Net.IPAddress PublicStartAddressField;
        
        private System.Net.IPAddress StartAddressField;
        
        private IpAddressRangeType TypeField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress EndAddress {
            get {
                return this.EndAddressField;
            }
            set {
                this.EndAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IpAddressPoolId {
            get {
                return this.IpAddressPoolIdField;
            }
            set {
                this.IpAddressPoolIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress PublicEndAddress {
            get {
                return this.PublicEndAddressField;
            }
            set {
                this.PublicEndAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress PublicStartAddress {
            get {
                return this.PublicStartAddressField;
            }
            set {
                this.PublicStartAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress StartAddress {
            get {
                return this.StartAddressField;
            }
            set {
                this.StartAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public IpAddressRangeType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
    }
#endif

    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RouterDefinition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class RouterDefinition : ModelBase {
        private System.Guid ElementIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public override System.Guid ElementId {
            get {
                // ElementId is the router's Identifier, as the CMDB adapters key rows by ElementId.
                return this.Identifier;
            }
            set {
                this.Identifier = value;
            }
        }

        
        private System.Net.IPAddress DefaultGatewayField;
        
        private System.Guid IdentifierField;
        
        private NetworkProfile[] InterfaceListField;
        
        private string NameField;
        
        private System.Guid ParentIdField;
        
        private RoutingDefinition[] RoutingListField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress DefaultGateway {
            get {
                return this.DefaultGatewayField;
            }
            set {
                this.DefaultGatewayField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NetworkProfile[] InterfaceList {
            get {
                // A router with no interfaces (unset by a new router and by the CMDB's reader, which fills the list
                // from its rows only) gives an empty list, as the network setting's own lists do.
                return this.InterfaceListField ?? new NetworkProfile[0];
            }
            set {
                this.InterfaceListField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                this.ParentIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public RoutingDefinition[] RoutingList {
            get {
                // A router with no routes gives an empty list in the same way.
                return this.RoutingListField ?? new RoutingDefinition[0];
            }
            set {
                this.RoutingListField = value;
            }
        }
    }

    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RoutingDefinition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class RoutingDefinition : ModelBase {
        
        private System.Net.IPAddress DestinationAddressField;
        
        private System.Guid IdentifierField;
        
        private int MetricField;
        
        private System.Net.IPAddress NetmaskField;
        
        private System.Net.IPAddress NextHopAddressField;
        
        private System.Guid ParentIdField;
        
        private System.Net.IPAddress SourceAddressField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress DestinationAddress {
            get {
                return this.DestinationAddressField;
            }
            set {
                this.DestinationAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Metric {
            get {
                return this.MetricField;
            }
            set {
                this.MetricField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress Netmask {
            get {
                return this.NetmaskField;
            }
            set {
                this.NetmaskField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress NextHopAddress {
            get {
                return this.NextHopAddressField;
            }
            set {
                this.NextHopAddressField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                this.ParentIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress SourceAddress {
            get {
                return this.SourceAddressField;
            }
            set {
                this.SourceAddressField = value;
            }
        }
    }
#endif

    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualTenantNetworkSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualTenantNetworkSetting : ModelBase {
        
        private System.Guid ControllerIdField;
        
        private string ControllerNameField;
        
        private System.Guid IdentifierField;
        
        private System.Guid NetworkIdField;
        
        private VirtualBridgeDefinition[] VirtualBridgeDefinitionsField;
        
        private string VirtualTenantNetworkNameField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ControllerId {
            get {
                return this.ControllerIdField;
            }
            set {
                this.ControllerIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ControllerName {
            get {
                return this.ControllerNameField;
            }
            set {
                this.ControllerNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid NetworkId {
            get {
                return this.NetworkIdField;
            }
            set {
                this.NetworkIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualBridgeDefinition[] VirtualBridgeDefinitions {
            get {
                return this.VirtualBridgeDefinitionsField;
            }
            set {
                this.VirtualBridgeDefinitionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VirtualTenantNetworkName {
            get {
                return this.VirtualTenantNetworkNameField;
            }
            set {
                this.VirtualTenantNetworkNameField = value;
            }
        }
    }
#endif

    
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualBridgeDefinition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualBridgeDefinition : ModelBase {
        
        private System.Guid IdentifierField;
        
        private NetworkResourceMappingType MappingModeField;
        
        private string NameField;
        
        private System.Guid VirtualTenantNetworkDefinitionIdField;
        
        private int VlanIdField;
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NetworkResourceMappingType MappingMode {
            get {
                return this.MappingModeField;
            }
            set {
                this.MappingModeField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid VirtualTenantNetworkDefinitionId {
            get {
                return this.VirtualTenantNetworkDefinitionIdField;
            }
            set {
                this.VirtualTenantNetworkDefinitionIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VlanId {
            get {
                return this.VlanIdField;
            }
            set {
                this.VlanIdField = value;
            }
        }
    }
#endif
}

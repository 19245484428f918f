namespace ZenvoNor.Model {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="NetworkDeviceCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="NetworkDevice")]
    public class NetworkDeviceCollection : System.Collections.Generic.List<NetworkDevice> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="DeviceVlanCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="DeviceVlan")]
    public class DeviceVlanCollection : System.Collections.Generic.List<DeviceVlan> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="DevicePortCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="DevicePort")]
    public class DevicePortCollection : System.Collections.Generic.List<DevicePort> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="LoadBalancerGroupCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="LoadBalancerGroup")]
    public class LoadBalancerGroupCollection : System.Collections.Generic.List<LoadBalancerGroup> {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NetworkSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class NetworkSetting : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool ExistVTNSettingField;
        
        private FirewallSetting[] FirewallSettingsField;
        
        private IpAddressPool[] IpAddressPoolsField;
        
        private Network NetworkField;
        
        private int NicNumberField;
        
        private RouterDefinition[] RouterDefinitionsField;
        
        private bool TagTypeField;
        
        private VirtualTenantNetworkSetting VirtualTenantNetworkSettingField;
        
        private VlanDefinition[] VlanDefinitionsField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExistVTNSetting {
            get {
                return this.ExistVTNSettingField;
            }
            set {
                if ((this.ExistVTNSettingField.Equals(value) != true)) {
                    this.ExistVTNSettingField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public FirewallSetting[] FirewallSettings {
            get {
                return this.FirewallSettingsField;
            }
            set {
                if ((object.ReferenceEquals(this.FirewallSettingsField, value) != true)) {
                    this.FirewallSettingsField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public IpAddressPool[] IpAddressPools {
            get {
                return this.IpAddressPoolsField;
            }
            set {
                if ((object.ReferenceEquals(this.IpAddressPoolsField, value) != true)) {
                    this.IpAddressPoolsField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Network Network {
            get {
                return this.NetworkField;
            }
            set {
                if ((object.ReferenceEquals(this.NetworkField, value) != true)) {
                    this.NetworkField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int NicNumber {
            get {
                return this.NicNumberField;
            }
            set {
                if ((this.NicNumberField.Equals(value) != true)) {
                    this.NicNumberField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public RouterDefinition[] RouterDefinitions {
            get {
                return this.RouterDefinitionsField;
            }
            set {
                if ((object.ReferenceEquals(this.RouterDefinitionsField, value) != true)) {
                    this.RouterDefinitionsField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool TagType {
            get {
                return this.TagTypeField;
            }
            set {
                if ((this.TagTypeField.Equals(value) != true)) {
                    this.TagTypeField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualTenantNetworkSetting VirtualTenantNetworkSetting {
            get {
                return this.VirtualTenantNetworkSettingField;
            }
            set {
                if ((object.ReferenceEquals(this.VirtualTenantNetworkSettingField, value) != true)) {
                    this.VirtualTenantNetworkSettingField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public VlanDefinition[] VlanDefinitions {
            get {
                return this.VlanDefinitionsField;
            }
            set {
                if ((object.ReferenceEquals(this.VlanDefinitionsField, value) != true)) {
                    this.VlanDefinitionsField = value;
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VlanSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VlanSetting : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private UsedVlanInfo[] UsedVlanInfoField;
        
        private int VlanIdField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public UsedVlanInfo[] UsedVlanInfo {
            get {
                return this.UsedVlanInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.UsedVlanInfoField, value) != true)) {
                    this.UsedVlanInfoField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int VlanId {
            get {
                return this.VlanIdField;
            }
            set {
                if ((this.VlanIdField.Equals(value) != true)) {
                    this.VlanIdField = value;
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UsedVlanInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class UsedVlanInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string DeviceNameField;
        
        private System.Guid DevicePortIdField;
        
        private System.Guid DeviceVlanIdField;
        
        private System.Guid NetworkDeviceIdField;
        
        private string PortNameField;
        
        private string VlanNameField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DeviceName {
            get {
                return this.DeviceNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DeviceNameField, value) != true)) {
                    this.DeviceNameField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DevicePortId {
            get {
                return this.DevicePortIdField;
            }
            set {
                if ((this.DevicePortIdField.Equals(value) != true)) {
                    this.DevicePortIdField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DeviceVlanId {
            get {
                return this.DeviceVlanIdField;
            }
            set {
                if ((this.DeviceVlanIdField.Equals(value) != true)) {
                    this.DeviceVlanIdField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid NetworkDeviceId {
            get {
                return this.NetworkDeviceIdField;
            }
            set {
                if ((this.NetworkDeviceIdField.Equals(value) != true)) {
                    this.NetworkDeviceIdField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PortName {
            get {
                return this.PortNameField;
            }
            set {
                if ((object.ReferenceEquals(this.PortNameField, value) != true)) {
                    this.PortNameField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string VlanName {
            get {
                return this.VlanNameField;
            }
            set {
                if ((object.ReferenceEquals(this.VlanNameField, value) != true)) {
                    this.VlanNameField = value;
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="IpAddressDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class IpAddressDetail : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private AssignedIpAddress[] AssignedField;
        
        private IpAddressPool IpAddressPoolField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public AssignedIpAddress[] Assigned {
            get {
                return this.AssignedField;
            }
            set {
                if ((object.ReferenceEquals(this.AssignedField, value) != true)) {
                    this.AssignedField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public IpAddressPool IpAddressPool {
            get {
                return this.IpAddressPoolField;
            }
            set {
                if ((object.ReferenceEquals(this.IpAddressPoolField, value) != true)) {
                    this.IpAddressPoolField = value;
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AssignedIpAddress", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class AssignedIpAddress : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AddressField;
        
        private string GroupNameField;
        
        private string HostNameField;
        
        private System.Net.IPAddress IpAddressField;
        
        private System.Guid IpAddressDefinitionIdField;
        
        private System.Guid MachineIdField;
        
        private int NicNumberField;
        
        private string PathField;
        
        private System.Guid ServerDefinitionIdField;
        
        private System.Guid ServerGroupIdField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Address {
            get {
                return this.AddressField;
            }
            set {
                if ((object.ReferenceEquals(this.AddressField, value) != true)) {
                    this.AddressField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string GroupName {
            get {
                return this.GroupNameField;
            }
            set {
                if ((object.ReferenceEquals(this.GroupNameField, value) != true)) {
                    this.GroupNameField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string HostName {
            get {
                return this.HostNameField;
            }
            set {
                if ((object.ReferenceEquals(this.HostNameField, value) != true)) {
                    this.HostNameField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress IpAddress {
            get {
                return this.IpAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.IpAddressField, value) != true)) {
                    this.IpAddressField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IpAddressDefinitionId {
            get {
                return this.IpAddressDefinitionIdField;
            }
            set {
                if ((this.IpAddressDefinitionIdField.Equals(value) != true)) {
                    this.IpAddressDefinitionIdField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineId {
            get {
                return this.MachineIdField;
            }
            set {
                if ((this.MachineIdField.Equals(value) != true)) {
                    this.MachineIdField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int NicNumber {
            get {
                return this.NicNumberField;
            }
            set {
                if ((this.NicNumberField.Equals(value) != true)) {
                    this.NicNumberField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Path {
            get {
                return this.PathField;
            }
            set {
                if ((object.ReferenceEquals(this.PathField, value) != true)) {
                    this.PathField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ServerDefinitionId {
            get {
                return this.ServerDefinitionIdField;
            }
            set {
                if ((this.ServerDefinitionIdField.Equals(value) != true)) {
                    this.ServerDefinitionIdField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ServerGroupId {
            get {
                return this.ServerGroupIdField;
            }
            set {
                if ((this.ServerGroupIdField.Equals(value) != true)) {
                    this.ServerGroupIdField = value;
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualTenantNetworkInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualTenantNetworkInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private VirtualBridgeInfo[] VirtualBridgeListField;
        
        private VirtualLink[] VirtualLinkListField;
        
        private VirtualExternalInfo[] VirtualNodeListField;
        
        private VirtualRouterInfo[] VirtualRouterListField;
        
        private VirtualTenantNetwork VirtualTenantNetworkField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualBridgeInfo[] VirtualBridgeList {
            get {
                return this.VirtualBridgeListField;
            }
            set {
                if ((object.ReferenceEquals(this.VirtualBridgeListField, value) != true)) {
                    this.VirtualBridgeListField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualLink[] VirtualLinkList {
            get {
                return this.VirtualLinkListField;
            }
            set {
                if ((object.ReferenceEquals(this.VirtualLinkListField, value) != true)) {
                    this.VirtualLinkListField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualExternalInfo[] VirtualNodeList {
            get {
                return this.VirtualNodeListField;
            }
            set {
                if ((object.ReferenceEquals(this.VirtualNodeListField, value) != true)) {
                    this.VirtualNodeListField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualRouterInfo[] VirtualRouterList {
            get {
                return this.VirtualRouterListField;
            }
            set {
                if ((object.ReferenceEquals(this.VirtualRouterListField, value) != true)) {
                    this.VirtualRouterListField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualTenantNetwork VirtualTenantNetwork {
            get {
                return this.VirtualTenantNetworkField;
            }
            set {
                if ((object.ReferenceEquals(this.VirtualTenantNetworkField, value) != true)) {
                    this.VirtualTenantNetworkField = value;
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualNodeInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.Model.VirtualBridgeInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.Model.VirtualRouterInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.Model.VirtualExternalInfo))]
    public class VirtualNodeInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private DevicePort[] InterfaceListField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public DevicePort[] InterfaceList {
            get {
                return this.InterfaceListField;
            }
            set {
                if ((object.ReferenceEquals(this.InterfaceListField, value) != true)) {
                    this.InterfaceListField = value;
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualBridgeInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualBridgeInfo : ZenvoNor.Model.VirtualNodeInfo {
        
        private NetworkDevice BridgeField;
        
        private DeviceVlan[] VlanListField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public NetworkDevice Bridge {
            get {
                return this.BridgeField;
            }
            set {
                if ((object.ReferenceEquals(this.BridgeField, value) != true)) {
                    this.BridgeField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceVlan[] VlanList {
            get {
                return this.VlanListField;
            }
            set {
                if ((object.ReferenceEquals(this.VlanListField, value) != true)) {
                    this.VlanListField = value;
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualLink", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualLink : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string Interface1Field;
        
        private string Interface2Field;
        
        private string NameField;
        
        private string Node1Field;
        
        private string Node2Field;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Interface1 {
            get {
                return this.Interface1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Interface1Field, value) != true)) {
                    this.Interface1Field = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Interface2 {
            get {
                return this.Interface2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Interface2Field, value) != true)) {
                    this.Interface2Field = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Node1 {
            get {
                return this.Node1Field;
            }
            set {
                if ((object.ReferenceEquals(this.Node1Field, value) != true)) {
                    this.Node1Field = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Node2 {
            get {
                return this.Node2Field;
            }
            set {
                if ((object.ReferenceEquals(this.Node2Field, value) != true)) {
                    this.Node2Field = value;
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualExternalInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualExternalInfo : ZenvoNor.Model.VirtualNodeInfo {
        
        private System.Collections.Generic.Dictionary<DevicePort, DeviceVlan> OfsmapListField;
        
        private LogicalDeviceInfo VirtualNodeField;
        
        private DeviceVlan VlanField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<DevicePort, DeviceVlan> OfsmapList {
            get {
                return this.OfsmapListField;
            }
            set {
                if ((object.ReferenceEquals(this.OfsmapListField, value) != true)) {
                    this.OfsmapListField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public LogicalDeviceInfo VirtualNode {
            get {
                return this.VirtualNodeField;
            }
            set {
                if ((object.ReferenceEquals(this.VirtualNodeField, value) != true)) {
                    this.VirtualNodeField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceVlan Vlan {
            get {
                return this.VlanField;
            }
            set {
                if ((object.ReferenceEquals(this.VlanField, value) != true)) {
                    this.VlanField = value;
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualRouterInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualRouterInfo : ZenvoNor.Model.VirtualNodeInfo {
        
        private NetworkDevice RouterField;
        
        private DeviceRouting[] RoutingListField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public NetworkDevice Router {
            get {
                return this.RouterField;
            }
            set {
                if ((object.ReferenceEquals(this.RouterField, value) != true)) {
                    this.RouterField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceRouting[] RoutingList {
            get {
                return this.RoutingListField;
            }
            set {
                if ((object.ReferenceEquals(this.RoutingListField, value) != true)) {
                    this.RoutingListField = value;
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="License", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class License : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.Model.EditionLicense EditionField;
        
        private string EditionNameField;
        
        private byte[] HWCheckField;
        
        private System.Collections.Generic.Dictionary<ZenvoNor.Model.HardwareLicense, LicenseHW> HWInfoField;
        
        private string HWNameField;
        
        private ZenvoNor.Model.HardwareLicense HWTypeField;
        
        private bool IsValidField;
        
        private string KeyField;
        
        private System.DateTime LimitField;
        
        private int MaxServerField;
        
        private System.Collections.Generic.Dictionary<ZenvoNor.Model.OperatingSystemType, LicenseOS> OSInfoField;
        
        private string OSNameField;
        
        private ZenvoNor.Model.OperatingSystemType OSTypeField;
        
        private ZenvoNor.Model.OptionLicenses OptionField;
        
        private string OptionNameField;
        
        private int RunningMachineCountField;
        
        private bool VMSModeField;
        
        private string VersionField;
        
        private byte innerLimitField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.EditionLicense Edition {
            get {
                return this.EditionField;
            }
            set {
                if ((this.EditionField.Equals(value) != true)) {
                    this.EditionField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string EditionName {
            get {
                return this.EditionNameField;
            }
            set {
                if ((object.ReferenceEquals(this.EditionNameField, value) != true)) {
                    this.EditionNameField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] HWCheck {
            get {
                return this.HWCheckField;
            }
            set {
                if ((object.ReferenceEquals(this.HWCheckField, value) != true)) {
                    this.HWCheckField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.HardwareLicense, LicenseHW> HWInfo {
            get {
                return this.HWInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.HWInfoField, value) != true)) {
                    this.HWInfoField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string HWName {
            get {
                return this.HWNameField;
            }
            set {
                if ((object.ReferenceEquals(this.HWNameField, value) != true)) {
                    this.HWNameField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.HardwareLicense HWType {
            get {
                return this.HWTypeField;
            }
            set {
                if ((this.HWTypeField.Equals(value) != true)) {
                    this.HWTypeField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsValid {
            get {
                return this.IsValidField;
            }
            set {
                if ((this.IsValidField.Equals(value) != true)) {
                    this.IsValidField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Key {
            get {
                return this.KeyField;
            }
            set {
                if ((object.ReferenceEquals(this.KeyField, value) != true)) {
                    this.KeyField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Limit {
            get {
                return this.LimitField;
            }
            set {
                if ((this.LimitField.Equals(value) != true)) {
                    this.LimitField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxServer {
            get {
                return this.MaxServerField;
            }
            set {
                if ((this.MaxServerField.Equals(value) != true)) {
                    this.MaxServerField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.OperatingSystemType, LicenseOS> OSInfo {
            get {
                return this.OSInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.OSInfoField, value) != true)) {
                    this.OSInfoField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string OSName {
            get {
                return this.OSNameField;
            }
            set {
                if ((object.ReferenceEquals(this.OSNameField, value) != true)) {
                    this.OSNameField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.OperatingSystemType OSType {
            get {
                return this.OSTypeField;
            }
            set {
                if ((this.OSTypeField.Equals(value) != true)) {
                    this.OSTypeField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.OptionLicenses Option {
            get {
                return this.OptionField;
            }
            set {
                if ((this.OptionField.Equals(value) != true)) {
                    this.OptionField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string OptionName {
            get {
                return this.OptionNameField;
            }
            set {
                if ((object.ReferenceEquals(this.OptionNameField, value) != true)) {
                    this.OptionNameField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int RunningMachineCount {
            get {
                return this.RunningMachineCountField;
            }
            set {
                if ((this.RunningMachineCountField.Equals(value) != true)) {
                    this.RunningMachineCountField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool VMSMode {
            get {
                return this.VMSModeField;
            }
            set {
                if ((this.VMSModeField.Equals(value) != true)) {
                    this.VMSModeField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Version {
            get {
                return this.VersionField;
            }
            set {
                if ((object.ReferenceEquals(this.VersionField, value) != true)) {
                    this.VersionField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public byte innerLimit {
            get {
                return this.innerLimitField;
            }
            set {
                if ((this.innerLimitField.Equals(value) != true)) {
                    this.innerLimitField = value;
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicenseHW", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class LicenseHW : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.Model.HardwareLicense CalcHWFlagField;
        
        private ZenvoNor.Model.HardwareLicense HWTypeField;
        
        private int ManagedField;
        
        private int UsedField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.HardwareLicense CalcHWFlag {
            get {
                return this.CalcHWFlagField;
            }
            set {
                if ((this.CalcHWFlagField.Equals(value) != true)) {
                    this.CalcHWFlagField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.HardwareLicense HWType {
            get {
                return this.HWTypeField;
            }
            set {
                if ((this.HWTypeField.Equals(value) != true)) {
                    this.HWTypeField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Managed {
            get {
                return this.ManagedField;
            }
            set {
                if ((this.ManagedField.Equals(value) != true)) {
                    this.ManagedField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Used {
            get {
                return this.UsedField;
            }
            set {
                if ((this.UsedField.Equals(value) != true)) {
                    this.UsedField = value;
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicenseOS", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class LicenseOS : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.Model.OperatingSystemType CalcOSFlagField;
        
        private int ManagedField;
        
        private ZenvoNor.Model.OperatingSystemType OSTypeField;
        
        private int UsedField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.OperatingSystemType CalcOSFlag {
            get {
                return this.CalcOSFlagField;
            }
            set {
                if ((this.CalcOSFlagField.Equals(value) != true)) {
                    this.CalcOSFlagField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Managed {
            get {
                return this.ManagedField;
            }
            set {
                if ((this.ManagedField.Equals(value) != true)) {
                    this.ManagedField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.OperatingSystemType OSType {
            get {
                return this.OSTypeField;
            }
            set {
                if ((this.OSTypeField.Equals(value) != true)) {
                    this.OSTypeField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Used {
            get {
                return this.UsedField;
            }
            set {
                if ((this.UsedField.Equals(value) != true)) {
                    this.UsedField = value;
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineProfileSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class MachineProfileSetting : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string FullPathField;
        
        private MachineProfile MachineProfileField;
        
        private ServerGroup ServerGroupField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string FullPath {
            get {
                return this.FullPathField;
            }
            set {
                if ((object.ReferenceEquals(this.FullPathField, value) != true)) {
                    this.FullPathField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public MachineProfile MachineProfile {
            get {
                return this.MachineProfileField;
            }
            set {
                if ((object.ReferenceEquals(this.MachineProfileField, value) != true)) {
                    this.MachineProfileField = value;
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ServerGroup ServerGroup {
            get {
                return this.ServerGroupField;
            }
            set {
                if ((object.ReferenceEquals(this.ServerGroupField, value) != true)) {
                    this.ServerGroupField = value;
                }
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
}

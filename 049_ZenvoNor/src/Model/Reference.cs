namespace ZenvoNor.Model {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="DeviceVlanCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="DeviceVlan")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class DeviceVlanCollection : System.Collections.Generic.List<ZenvoNor.Model.DeviceVlan> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="DevicePortCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="DevicePort")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class DevicePortCollection : System.Collections.Generic.List<ZenvoNor.Model.DevicePort> {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NetworkSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class NetworkSetting : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool ExistVTNSettingField;
        
        private ZenvoNor.Model.FirewallSetting[] FirewallSettingsField;
        
        private ZenvoNor.Model.IpAddressPool[] IpAddressPoolsField;
        
        private ZenvoNor.Model.Network NetworkField;
        
        private int NicNumberField;
        
        private ZenvoNor.Model.RouterDefinition[] RouterDefinitionsField;
        
        private bool TagTypeField;
        
        private ZenvoNor.Model.VirtualTenantNetworkSetting VirtualTenantNetworkSettingField;
        
        private ZenvoNor.Model.VlanDefinition[] VlanDefinitionsField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ExistVTNSetting {
            get {
                return this.ExistVTNSettingField;
            }
            set {
                this.ExistVTNSettingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.FirewallSetting[] FirewallSettings {
            get {
                return this.FirewallSettingsField;
            }
            set {
                this.FirewallSettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.IpAddressPool[] IpAddressPools {
            get {
                return this.IpAddressPoolsField;
            }
            set {
                this.IpAddressPoolsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.Network Network {
            get {
                return this.NetworkField;
            }
            set {
                this.NetworkField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NicNumber {
            get {
                return this.NicNumberField;
            }
            set {
                this.NicNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.RouterDefinition[] RouterDefinitions {
            get {
                return this.RouterDefinitionsField;
            }
            set {
                this.RouterDefinitionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool TagType {
            get {
                return this.TagTypeField;
            }
            set {
                this.TagTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.VirtualTenantNetworkSetting VirtualTenantNetworkSetting {
            get {
                return this.VirtualTenantNetworkSettingField;
            }
            set {
                this.VirtualTenantNetworkSettingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.VlanDefinition[] VlanDefinitions {
            get {
                return this.VlanDefinitionsField;
            }
            set {
                this.VlanDefinitionsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UsedVlanInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class UsedVlanInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string DeviceNameField;
        
        private System.Guid DevicePortIdField;
        
        private System.Guid DeviceVlanIdField;
        
        private System.Guid NetworkDeviceIdField;
        
        private string PortNameField;
        
        private string VlanNameField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
        public System.Guid DevicePortId {
            get {
                return this.DevicePortIdField;
            }
            set {
                this.DevicePortIdField = value;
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
        public System.Guid NetworkDeviceId {
            get {
                return this.NetworkDeviceIdField;
            }
            set {
                this.NetworkDeviceIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PortName {
            get {
                return this.PortNameField;
            }
            set {
                this.PortNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VlanName {
            get {
                return this.VlanNameField;
            }
            set {
                this.VlanNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AssignedIpAddress", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class AssignedIpAddress : object, System.Runtime.Serialization.IExtensibleDataObject {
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
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
        public string GroupName {
            get {
                return this.GroupNameField;
            }
            set {
                this.GroupNameField = value;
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
        public System.Guid IpAddressDefinitionId {
            get {
                return this.IpAddressDefinitionIdField;
            }
            set {
                this.IpAddressDefinitionIdField = value;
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
        public int NicNumber {
            get {
                return this.NicNumberField;
            }
            set {
                this.NicNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Path {
            get {
                return this.PathField;
            }
            set {
                this.PathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ServerDefinitionId {
            get {
                return this.ServerDefinitionIdField;
            }
            set {
                this.ServerDefinitionIdField = value;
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualTenantNetworkInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class VirtualTenantNetworkInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.Model.VirtualBridgeInfo[] VirtualBridgeListField;
        
        private ZenvoNor.Model.VirtualLink[] VirtualLinkListField;
        
        private ZenvoNor.Model.VirtualExternalInfo[] VirtualNodeListField;
        
        private ZenvoNor.Model.VirtualRouterInfo[] VirtualRouterListField;
        
        private ZenvoNor.Model.VirtualTenantNetwork VirtualTenantNetworkField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.VirtualBridgeInfo[] VirtualBridgeList {
            get {
                return this.VirtualBridgeListField;
            }
            set {
                this.VirtualBridgeListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.VirtualLink[] VirtualLinkList {
            get {
                return this.VirtualLinkListField;
            }
            set {
                this.VirtualLinkListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.VirtualExternalInfo[] VirtualNodeList {
            get {
                return this.VirtualNodeListField;
            }
            set {
                this.VirtualNodeListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.VirtualRouterInfo[] VirtualRouterList {
            get {
                return this.VirtualRouterListField;
            }
            set {
                this.VirtualRouterListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.VirtualTenantNetwork VirtualTenantNetwork {
            get {
                return this.VirtualTenantNetworkField;
            }
            set {
                this.VirtualTenantNetworkField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualNodeInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.Model.VirtualBridgeInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.Model.VirtualExternalInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.Model.VirtualRouterInfo))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class VirtualNodeInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.Model.DevicePort[] InterfaceListField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.DevicePort[] InterfaceList {
            get {
                return this.InterfaceListField;
            }
            set {
                this.InterfaceListField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualBridgeInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class VirtualBridgeInfo : ZenvoNor.Model.VirtualNodeInfo {
        
        private ZenvoNor.Model.NetworkDevice BridgeField;

        private ZenvoNor.Model.DeviceVlan[] VlanListField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.NetworkDevice Bridge {
            get {
                return this.BridgeField;
            }
            set {
                this.BridgeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.DeviceVlan[] VlanList {
            get {
                return this.VlanListField;
            }
            set {
                this.VlanListField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualLink", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class VirtualLink : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string Interface1Field;
        
        private string Interface2Field;
        
        private string NameField;
        
        private string Node1Field;
        
        private string Node2Field;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Interface1 {
            get {
                return this.Interface1Field;
            }
            set {
                this.Interface1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Interface2 {
            get {
                return this.Interface2Field;
            }
            set {
                this.Interface2Field = value;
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
        public string Node1 {
            get {
                return this.Node1Field;
            }
            set {
                this.Node1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node2 {
            get {
                return this.Node2Field;
            }
            set {
                this.Node2Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualExternalInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class VirtualExternalInfo : ZenvoNor.Model.VirtualNodeInfo {
        
        private System.Collections.Generic.Dictionary<ZenvoNor.Model.DevicePort, ZenvoNor.Model.DeviceVlan> OfsmapListField;

        private ZenvoNor.Model.LogicalDeviceInfo VirtualNodeField;

        private ZenvoNor.Model.DeviceVlan VlanField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.DevicePort, ZenvoNor.Model.DeviceVlan> OfsmapList {
            get {
                return this.OfsmapListField;
            }
            set {
                this.OfsmapListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.LogicalDeviceInfo VirtualNode {
            get {
                return this.VirtualNodeField;
            }
            set {
                this.VirtualNodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.DeviceVlan Vlan {
            get {
                return this.VlanField;
            }
            set {
                this.VlanField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualRouterInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class VirtualRouterInfo : ZenvoNor.Model.VirtualNodeInfo {
        
        private ZenvoNor.Model.NetworkDevice RouterField;
        
        private ZenvoNor.Model.DeviceRouting[] RoutingListField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.NetworkDevice Router {
            get {
                return this.RouterField;
            }
            set {
                this.RouterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.DeviceRouting[] RoutingList {
            get {
                return this.RoutingListField;
            }
            set {
                this.RoutingListField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="License", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class License : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.Model.EditionLicense EditionField;
        
        private string EditionNameField;
        
        private byte[] HWCheckField;

        private System.Collections.Generic.Dictionary<ZenvoNor.Model.HardwareLicense, ZenvoNor.Model.LicenseHW> HWInfoField;

        private string HWNameField;
        
        private ZenvoNor.Model.HardwareLicense HWTypeField;
        
        private bool IsValidField;

        private string KeyField;
        
        private System.DateTime LimitField;
        
        private int MaxServerField;
        
        private System.Collections.Generic.Dictionary<ZenvoNor.Model.OperatingSystemType, ZenvoNor.Model.LicenseOS> OSInfoField;

        private string OSNameField;
        
        private ZenvoNor.Model.OperatingSystemType OSTypeField;
        
        private ZenvoNor.Model.OptionLicenses OptionField;
        
        private string OptionNameField;
        
        private int RunningMachineCountField;
        
        private bool VMSModeField;

        private string VersionField;
        
        private byte innerLimitField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.EditionLicense Edition {
            get {
                return this.EditionField;
            }
            set {
                this.EditionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EditionName {
            get {
                return this.EditionNameField;
            }
            set {
                this.EditionNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] HWCheck {
            get {
                return this.HWCheckField;
            }
            set {
                this.HWCheckField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.HardwareLicense, ZenvoNor.Model.LicenseHW> HWInfo {
            get {
                return this.HWInfoField;
            }
            set {
                this.HWInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HWName {
            get {
                return this.HWNameField;
            }
            set {
                this.HWNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.HardwareLicense HWType {
            get {
                return this.HWTypeField;
            }
            set {
                this.HWTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsValid {
            get {
                return this.IsValidField;
            }
            set {
                this.IsValidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Key {
            get {
                return this.KeyField;
            }
            set {
                this.KeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Limit {
            get {
                return this.LimitField;
            }
            set {
                this.LimitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MaxServer {
            get {
                return this.MaxServerField;
            }
            set {
                this.MaxServerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<ZenvoNor.Model.OperatingSystemType, ZenvoNor.Model.LicenseOS> OSInfo {
            get {
                return this.OSInfoField;
            }
            set {
                this.OSInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OSName {
            get {
                return this.OSNameField;
            }
            set {
                this.OSNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.OperatingSystemType OSType {
            get {
                return this.OSTypeField;
            }
            set {
                this.OSTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.OptionLicenses Option {
            get {
                return this.OptionField;
            }
            set {
                this.OptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OptionName {
            get {
                return this.OptionNameField;
            }
            set {
                this.OptionNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RunningMachineCount {
            get {
                return this.RunningMachineCountField;
            }
            set {
                this.RunningMachineCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool VMSMode {
            get {
                return this.VMSModeField;
            }
            set {
                this.VMSModeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Version {
            get {
                return this.VersionField;
            }
            set {
                this.VersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte innerLimit {
            get {
                return this.innerLimitField;
            }
            set {
                this.innerLimitField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicenseHW", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class LicenseHW : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.Model.HardwareLicense CalcHWFlagField;
        
        private ZenvoNor.Model.HardwareLicense HWTypeField;
        
        private int ManagedField;
        
        private int UsedField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.HardwareLicense CalcHWFlag {
            get {
                return this.CalcHWFlagField;
            }
            set {
                this.CalcHWFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.HardwareLicense HWType {
            get {
                return this.HWTypeField;
            }
            set {
                this.HWTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Managed {
            get {
                return this.ManagedField;
            }
            set {
                this.ManagedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Used {
            get {
                return this.UsedField;
            }
            set {
                this.UsedField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicenseOS", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class LicenseOS : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.Model.OperatingSystemType CalcOSFlagField;
        
        private int ManagedField;
        
        private ZenvoNor.Model.OperatingSystemType OSTypeField;
        
        private int UsedField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.OperatingSystemType CalcOSFlag {
            get {
                return this.CalcOSFlagField;
            }
            set {
                this.CalcOSFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Managed {
            get {
                return this.ManagedField;
            }
            set {
                this.ManagedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.OperatingSystemType OSType {
            get {
                return this.OSTypeField;
            }
            set {
                this.OSTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Used {
            get {
                return this.UsedField;
            }
            set {
                this.UsedField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineProfileSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class MachineProfileSetting : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string FullPathField;
        
        private ZenvoNor.Model.MachineProfile MachineProfileField;
        
        private ZenvoNor.Model.ServerGroup ServerGroupField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.MachineProfile MachineProfile {
            get {
                return this.MachineProfileField;
            }
            set {
                this.MachineProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.ServerGroup ServerGroup {
            get {
                return this.ServerGroupField;
            }
            set {
                this.ServerGroupField = value;
            }
        }
    }
}

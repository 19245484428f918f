namespace ZenvoNor.Model {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualTenantNetworkInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualTenantNetworkInfo : System.Runtime.Serialization.IExtensibleDataObject {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private VirtualBridgeInfo[] virtualBridgeListField;

        private VirtualLink[] virtualLinkListField;

        private VirtualExternalInfo[] virtualNodeListField;
        
        private VirtualRouterInfo[] virtualRouterListField;
        
        private VirtualTenantNetwork virtualTenantNetworkField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualBridgeInfo[] VirtualBridgeList {
            get {
                return this.virtualBridgeListField;
            }
            set {
                this.virtualBridgeListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualLink[] VirtualLinkList {
            get {
                return this.virtualLinkListField;
            }
            set {
                this.virtualLinkListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualExternalInfo[] VirtualNodeList {
            get {
                return this.virtualNodeListField;
            }
            set {
                this.virtualNodeListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualRouterInfo[] VirtualRouterList {
            get {
                return this.virtualRouterListField;
            }
            set {
                this.virtualRouterListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VirtualTenantNetwork VirtualTenantNetwork {
            get {
                return this.virtualTenantNetworkField;
            }
            set {
                this.virtualTenantNetworkField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(VirtualBridgeInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(VirtualRouterInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(VirtualExternalInfo))]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualNodeInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualNodeInfo : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private DevicePort[] interfaceListField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DevicePort[] InterfaceList {
            get {
                return this.interfaceListField;
            }
            set {
                this.interfaceListField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualBridgeInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualBridgeInfo : VirtualNodeInfo {
        
        private NetworkDevice bridgeField;
        
        private DeviceVlan[] vlanListField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NetworkDevice Bridge {
            get {
                return this.bridgeField;
            }
            set {
                this.bridgeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceVlan[] VlanList {
            get {
                return this.vlanListField;
            }
            set {
                this.vlanListField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualLink", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualLink : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string interface1Field;
        
        private string interface2Field;
        
        private string nameField;
        
        private string node1Field;
        
        private string node2Field;
        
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
                return this.interface1Field;
            }
            set {
                this.interface1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Interface2 {
            get {
                return this.interface2Field;
            }
            set {
                this.interface2Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node1 {
            get {
                return this.node1Field;
            }
            set {
                this.node1Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Node2 {
            get {
                return this.node2Field;
            }
            set {
                this.node2Field = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualExternalInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualExternalInfo : VirtualNodeInfo {

        private System.Collections.Generic.Dictionary<DevicePort,DeviceVlan> ofsmapListField;

        private LogicalDeviceInfo virtualNodeField;

        private DeviceVlan vlanField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<DevicePort,DeviceVlan> OfsmapList {
            get {
                return this.ofsmapListField;
            }
            set {
                this.ofsmapListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LogicalDeviceInfo VirtualNode {
            get {
                return this.virtualNodeField;
            }
            set {
                this.virtualNodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceVlan Vlan {
            get {
                return this.vlanField;
            }
            set {
                this.vlanField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="VirtualRouterInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class VirtualRouterInfo : VirtualNodeInfo {
        
        private NetworkDevice routerField;
        
        private DeviceRouting[] routingListField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NetworkDevice Router {
            get {
                return this.routerField;
            }
            set {
                this.routerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceRouting[] RoutingList {
            get {
                return this.routingListField;
            }
            set {
                this.routingListField = value;
            }
        }
    }
}

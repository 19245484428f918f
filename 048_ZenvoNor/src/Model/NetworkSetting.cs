namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
        public FirewallSetting[] FirewallSettings {
            get {
                return this.FirewallSettingsField;
            }
            set {
                this.FirewallSettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public IpAddressPool[] IpAddressPools {
            get {
                return this.IpAddressPoolsField;
            }
            set {
                this.IpAddressPoolsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Network Network {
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
        public RouterDefinition[] RouterDefinitions {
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
        public VirtualTenantNetworkSetting VirtualTenantNetworkSetting {
            get {
                return this.VirtualTenantNetworkSettingField;
            }
            set {
                this.VirtualTenantNetworkSettingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VlanDefinition[] VlanDefinitions {
            get {
                return this.VlanDefinitionsField;
            }
            set {
                this.VlanDefinitionsField = value;
            }
        }
    }
}

namespace ZenvoNor.WebConnector.Models.Requests.v20130406 {
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateGroup", Namespace="ZenvoNor.WebConnector.Models.Requests.v20130406")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Requests.v20160708.UpdateOrCreateGroup))]
    public class UpdateOrCreateGroup : ZenvoNor.WebConnector.Models.Requests.v20120304.UpdateOrCreateGroup {
        
        private string TypeField;
        
        private string MachineTypeField;
        
        private string TenantIDField;
        
        private string ResourcePoolField;
        
        private string OptimizedStartupField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string MachineType {
            get {
                return this.MachineTypeField;
            }
            set {
                this.MachineTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string TenantID {
            get {
                return this.TenantIDField;
            }
            set {
                this.TenantIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string ResourcePool {
            get {
                return this.ResourcePoolField;
            }
            set {
                this.ResourcePoolField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string OptimizedStartup {
            get {
                return this.OptimizedStartupField;
            }
            set {
                this.OptimizedStartupField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateLogicalNetwork", Namespace="ZenvoNor.WebConnector.Models.Requests.v20130406")]
    public class UpdateOrCreateLogicalNetwork : ZenvoNor.WebConnector.Models.Requests.v20121020.UpdateOrCreateLogicalNetworkBase {
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetail PortGroupField;
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.IPAddressPool IPAddressPoolField;
        
        private ZenvoNor.WebConnector.Models.Common.v20130406.FirewallSetting FirewallSettingField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetail PortGroup {
            get {
                return this.PortGroupField;
            }
            set {
                this.PortGroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ZenvoNor.WebConnector.Models.Common.v20121020.IPAddressPool IPAddressPool {
            get {
                return this.IPAddressPoolField;
            }
            set {
                this.IPAddressPoolField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Common.v20130406.FirewallSetting FirewallSetting {
            get {
                return this.FirewallSettingField;
            }
            set {
                this.FirewallSettingField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ImportHost", Namespace="ZenvoNor.WebConnector.Models.Requests.v20130406")]
    public class ImportHost : ImportHostBase {
        
        private ZenvoNor.WebConnector.Models.Common.v20110902.HostProfile HostProfileField;
        
        private ZenvoNor.WebConnector.Models.Common.v20110902.MachineProfile MachineProfileField;
        
        private ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfiles NetworkProfilesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20110902.HostProfile HostProfile {
            get {
                return this.HostProfileField;
            }
            set {
                this.HostProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20110902.MachineProfile MachineProfile {
            get {
                return this.MachineProfileField;
            }
            set {
                this.MachineProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfiles NetworkProfiles {
            get {
                return this.NetworkProfilesField;
            }
            set {
                this.NetworkProfilesField = value;
            }
        }
    }
}

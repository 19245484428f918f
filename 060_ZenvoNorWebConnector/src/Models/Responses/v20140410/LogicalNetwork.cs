namespace ZenvoNor.WebConnector.Models.Responses.v20140410 {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LogicalNetwork", Namespace="ZenvoNor.WebConnector.Models.Responses.v20140410")]
    public class LogicalNetwork : ZenvoNor.WebConnector.Models.Responses.v20121020.LogicalNetworkBase {
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.PortGroupDetail PortGroupField;
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.IPAddressPools IPAddressPoolsField;
        
        private ZenvoNor.WebConnector.Models.Common.v20130406.FirewallSetting FirewallSettingField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20131013.PortGroupDetail PortGroup {
            get {
                return this.PortGroupField;
            }
            set {
                this.PortGroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ZenvoNor.WebConnector.Models.Common.v20131013.IPAddressPools IPAddressPools {
            get {
                return this.IPAddressPoolsField;
            }
            set {
                this.IPAddressPoolsField = value;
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
}

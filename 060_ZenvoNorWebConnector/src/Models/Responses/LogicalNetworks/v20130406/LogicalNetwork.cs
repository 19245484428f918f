#pragma warning disable 1591

namespace ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20130406 {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LogicalNetwork", Namespace="ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20130406" +
        "")]
    public class LogicalNetwork : ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20121020.LogicalNetworkBase {
        
        private ZenvoNor.WebConnector.Models.Base.v20121020.PortGroupDetail PortGroupField;
        
        private ZenvoNor.WebConnector.Models.Base.v20121020.IPAddressPool IPAddressPoolField;
        
        private ZenvoNor.WebConnector.Models.Base.v20130406.FirewallSetting FirewallSettingField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.v20121020.PortGroupDetail PortGroup {
            get {
                return this.PortGroupField;
            }
            set {
                this.PortGroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ZenvoNor.WebConnector.Models.Base.v20121020.IPAddressPool IPAddressPool {
            get {
                return this.IPAddressPoolField;
            }
            set {
                this.IPAddressPoolField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Base.v20130406.FirewallSetting FirewallSetting {
            get {
                return this.FirewallSettingField;
            }
            set {
                this.FirewallSettingField = value;
            }
        }
    }
}

#pragma warning restore 1591

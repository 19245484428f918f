namespace ZenvoNor.WebConnector.Models.Requests.LogicalNetworks.v20140410
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateLogicalNetwork", Namespace="ZenvoNor.WebConnector.Models.Requests.LogicalNetworks.v20140410")]
    public partial class UpdateOrCreateLogicalNetwork : ZenvoNor.WebConnector.Models.Requests.LogicalNetworks.v20121020.UpdateOrCreateLogicalNetworkBase
    {
        private ZenvoNor.WebConnector.Models.Base.v20131013.PortGroupDetail PortGroupField;

        private ZenvoNor.WebConnector.Models.Base.v20131013.IPAddressPool IPAddressPoolField;

        private ZenvoNor.WebConnector.Models.Base.v20131013.IPAddressPools IPAddressPoolsField;

        private ZenvoNor.WebConnector.Models.Base.v20130406.FirewallSetting FirewallSettingField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.v20131013.PortGroupDetail PortGroup
        {
            get {
                return this.PortGroupField;
            }
            set {
                this.PortGroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ZenvoNor.WebConnector.Models.Base.v20131013.IPAddressPool IPAddressPool
        {
            get {
                return this.IPAddressPoolField;
            }
            set {
                this.IPAddressPoolField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Base.v20131013.IPAddressPools IPAddressPools
        {
            get {
                return this.IPAddressPoolsField;
            }
            set {
                this.IPAddressPoolsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public ZenvoNor.WebConnector.Models.Base.v20130406.FirewallSetting FirewallSetting
        {
            get {
                return this.FirewallSettingField;
            }
            set {
                this.FirewallSettingField = value;
            }
        }
    }
}

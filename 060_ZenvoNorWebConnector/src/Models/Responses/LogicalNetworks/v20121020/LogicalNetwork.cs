#pragma warning disable 1591

namespace ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20121020 {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LogicalNetwork))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20130406.LogicalNetwork))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20131013.LogicalNetwork))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20140410.LogicalNetwork))]
    [System.Runtime.Serialization.DataContractAttribute(Name="LogicalNetworkBase", Namespace="ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20121020" +
        "")]
    public class LogicalNetworkBase : ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20120304.LogicalNetworkBase {
        
        private string ScopeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Scope {
            get {
                return this.ScopeField;
            }
            set {
                this.ScopeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LogicalNetwork", Namespace="ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20121020" +
        "")]
    public class LogicalNetwork : LogicalNetworkBase {
        
        private ZenvoNor.WebConnector.Models.Base.v20121020.PortGroupDetail PortGroupField;
        
        private ZenvoNor.WebConnector.Models.Base.v20121020.IPAddressPool IPAddressPoolField;
        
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
    }
}

#pragma warning restore 1591

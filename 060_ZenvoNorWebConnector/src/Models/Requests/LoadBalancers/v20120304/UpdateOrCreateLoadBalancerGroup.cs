#pragma warning disable 1591

namespace ZenvoNor.WebConnector.Models.Requests.LoadBalancers.v20120304 {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateLoadBalancerGroup", Namespace="ZenvoNor.WebConnector.Models.Requests.LoadBalancers.v20120304" +
        "")]
    public class UpdateOrCreateLoadBalancerGroup : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private ZenvoNor.WebConnector.Models.Base.v20120304.VirtualServer VirtualServerField;
        
        private ZenvoNor.WebConnector.Models.Base.v20120304.RealServer RealServerField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
        public ZenvoNor.WebConnector.Models.Base.v20120304.VirtualServer VirtualServer {
            get {
                return this.VirtualServerField;
            }
            set {
                this.VirtualServerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Base.v20120304.RealServer RealServer {
            get {
                return this.RealServerField;
            }
            set {
                this.RealServerField = value;
            }
        }
    }
}

#pragma warning restore 1591

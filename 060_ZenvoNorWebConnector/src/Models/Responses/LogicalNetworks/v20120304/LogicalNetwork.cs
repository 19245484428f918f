#pragma warning disable 1591

namespace ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20120304 {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LogicalNetwork))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20121020.LogicalNetworkBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20121020.LogicalNetwork))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20130406.LogicalNetwork))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20131013.LogicalNetwork))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20140410.LogicalNetwork))]
    [System.Runtime.Serialization.DataContractAttribute(Name="LogicalNetworkBase", Namespace="ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20120304")]
    public class LogicalNetworkBase : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private string GroupField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string Group {
            get {
                return this.GroupField;
            }
            set {
                this.GroupField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LogicalNetwork", Namespace="ZenvoNor.WebConnector.Models.Responses.LogicalNetworks.v20120304" +
        "")]
    public class LogicalNetwork : LogicalNetworkBase {
        
        private string VLANIDField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VLANID {
            get {
                return this.VLANIDField;
            }
            set {
                this.VLANIDField = value;
            }
        }
    }
}

#pragma warning restore 1591

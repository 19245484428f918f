namespace ZenvoNor.WebConnector.Models.Requests.LogicalNetworks.v20121020 {
    /// <summary>
    /// Request data model of UpdateOrCreateLogicalNetwork
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateLogicalNetworkBase", Namespace="ZenvoNor.WebConnector.Models.Requests.LogicalNetworks.v20121020")]
    [System.Runtime.Serialization.KnownType(typeof(UpdateOrCreateLogicalNetwork))]
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.WebConnector.Models.Requests.LogicalNetworks.v20130406.UpdateOrCreateLogicalNetwork))]
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.WebConnector.Models.Requests.LogicalNetworks.v20140410.UpdateOrCreateLogicalNetwork))]
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.WebConnector.Models.Requests.LogicalNetworks.v20131013.UpdateOrCreateLogicalNetwork))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class UpdateOrCreateLogicalNetworkBase : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private string ScopeField;
        
        private string GroupField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// Logical network item name
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        /// <summary>
        /// Management scope name (Equal to NetworkType information of logical network in SystemProvisioning)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Scope {
            get {
                return this.ScopeField;
            }
            set {
                this.ScopeField = value;
            }
        }
        
        /// <summary>
        /// Group name (Equal to ServiceType information of logical network in SystemProvisioning)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string Group {
            get {
                return this.GroupField;
            }
            set {
                this.GroupField = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateLogicalNetwork", Namespace="ZenvoNor.WebConnector.Models.Requests.LogicalNetworks.v20121020")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class UpdateOrCreateLogicalNetwork : UpdateOrCreateLogicalNetworkBase {
        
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

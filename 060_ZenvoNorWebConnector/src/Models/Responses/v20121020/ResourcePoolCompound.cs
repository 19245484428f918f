using System.Runtime.Serialization;

namespace ZenvoNor.WebConnector.Models.Responses.v20121020 {
    #pragma warning disable 1591

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResourcePoolCompound", Namespace="ZenvoNor.WebConnector.Models.Responses.v20121020")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ResourcePoolCompound : ZenvoNor.WebConnector.Models.Responses.v20110902.ResourcePoolCompound {
        
        private HostSystemSimples hostSystemsField;
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.DatastoreDetails datastoresField;
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.LUNDetails2 lUNsField;
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetails2 portGroupsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public HostSystemSimples HostSystems {
            get {
                return this.hostSystemsField;
            }
            set {
                this.hostSystemsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ZenvoNor.WebConnector.Models.Common.v20121020.DatastoreDetails Datastores {
            get {
                return this.datastoresField;
            }
            set {
                this.datastoresField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Common.v20121020.LUNDetails2 LUNs {
            get {
                return this.lUNsField;
            }
            set {
                this.lUNsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetails2 PortGroups {
            get {
                return this.portGroupsField;
            }
            set {
                this.portGroupsField = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="HostSystemSimple", Namespace="ZenvoNor.WebConnector.Models.Responses.v20121020")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class HostSystemSimple : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string uUIDField;
        
        private string pathField;
        
        private string statusField;
        
        private string executeStatusField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UUID {
            get {
                return this.uUIDField;
            }
            set {
                this.uUIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string Path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string ExecuteStatus {
            get {
                return this.executeStatusField;
            }
            set {
                this.executeStatusField = value;
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="LogicalNetwork", Namespace="ZenvoNor.WebConnector.Models.Responses.v20121020")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LogicalNetwork : LogicalNetworkBase {
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetail portGroupField;
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.IPAddressPool iPAddressPoolField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetail PortGroup {
            get {
                return this.portGroupField;
            }
            set {
                this.portGroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ZenvoNor.WebConnector.Models.Common.v20121020.IPAddressPool IPAddressPool {
            get {
                return this.iPAddressPoolField;
            }
            set {
                this.iPAddressPoolField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HostSystemDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.v20121020")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class HostSystemDetail : HostSystemDetailBase {
        
        private ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfiles networkProfilesField;
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetails portGroupsField;
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.DatastoreDetails datastoresField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfiles NetworkProfiles {
            get {
                return this.networkProfilesField;
            }
            set {
                this.networkProfilesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetails PortGroups {
            get {
                return this.portGroupsField;
            }
            set {
                this.portGroupsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Common.v20121020.DatastoreDetails Datastores {
            get {
                return this.datastoresField;
            }
            set {
                this.datastoresField = value;
            }
        }
    }
    
    #pragma warning restore 1591
}

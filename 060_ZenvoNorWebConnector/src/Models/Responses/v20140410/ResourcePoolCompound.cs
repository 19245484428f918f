namespace ZenvoNor.WebConnector.Models.Responses.v20140410 {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResourcePoolCompound", Namespace="ZenvoNor.WebConnector.Models.Responses.v20140410")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.v20141225.ResourcePoolCompoundDetail))]
    public class ResourcePoolCompound : ZenvoNor.WebConnector.Models.Responses.v20110902.ResourcePoolCompound {
        
        private ZenvoNor.WebConnector.Models.Responses.v20121020.HostSystemSimples HostSystemsField;
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.DatastoreDetails DatastoresField;
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.LUNDetails2 LUNsField;
        
        private ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetails2 PortGroupsField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Responses.v20121020.HostSystemSimples HostSystems {
            get {
                return this.HostSystemsField;
            }
            set {
                this.HostSystemsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ZenvoNor.WebConnector.Models.Common.v20121020.DatastoreDetails Datastores {
            get {
                return this.DatastoresField;
            }
            set {
                this.DatastoresField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Common.v20121020.LUNDetails2 LUNs {
            get {
                return this.LUNsField;
            }
            set {
                this.LUNsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetails2 PortGroups {
            get {
                return this.PortGroupsField;
            }
            set {
                this.PortGroupsField = value;
            }
        }
    }
}

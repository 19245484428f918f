namespace ZenvoNor.WebConnector.Models.Responses.v20131013 {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HostSystemDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.v20131013")]
    public class HostSystemDetail : ZenvoNor.WebConnector.Models.Responses.v20121020.HostSystemDetailBase {
        
        private ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfiles NetworkProfilesField;
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetails PortGroupsField;
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.DatastoreDetails DatastoresField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfiles NetworkProfiles {
            get {
                return this.NetworkProfilesField;
            }
            set {
                this.NetworkProfilesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetails PortGroups {
            get {
                return this.PortGroupsField;
            }
            set {
                this.PortGroupsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Common.v20131013.DatastoreDetails Datastores {
            get {
                return this.DatastoresField;
            }
            set {
                this.DatastoresField = value;
            }
        }
    }
}

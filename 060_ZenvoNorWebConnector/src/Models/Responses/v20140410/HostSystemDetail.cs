namespace ZenvoNor.WebConnector.Models.Responses.v20140410 {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HostSystemDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.v20140410")]
    public class HostSystemDetail : ZenvoNor.WebConnector.Models.Responses.v20121020.HostSystemDetailBase {
        
        private string VirtualViewPathField;
        
        private string ResourceViewPathField;
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfiles NetworkProfilesField;
        
        private ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetails PortGroupsField;
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.DatastoreDetails DatastoresField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string VirtualViewPath {
            get {
                return this.VirtualViewPathField;
            }
            set {
                this.VirtualViewPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string ResourceViewPath {
            get {
                return this.ResourceViewPathField;
            }
            set {
                this.ResourceViewPathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfiles NetworkProfiles {
            get {
                return this.NetworkProfilesField;
            }
            set {
                this.NetworkProfilesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetails PortGroups {
            get {
                return this.PortGroupsField;
            }
            set {
                this.PortGroupsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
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

namespace ZenvoNor.WebConnector.Models.Responses.HostSystems.v20131013 {
    /// <summary>
    /// Host system information in addition to HostSystemDetailList.v20121020
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HostSystemDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.HostSystems.v20131013")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class HostSystemDetail : ZenvoNor.WebConnector.Models.Responses.HostSystems.v20121020.HostSystemDetailBase {
        
        private ZenvoNor.WebConnector.Models.Base.NetworkProfiles NetworkProfilesField;
        
        private ZenvoNor.WebConnector.Models.Base.v20121020.PortGroups PortGroupsField;
        
        private ZenvoNor.WebConnector.Models.Base.v20131013.Datastores DatastoresField;
        
        /// <summary>
        /// List of network profile information
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.NetworkProfiles NetworkProfiles {
            get {
                return this.NetworkProfilesField;
            }
            set {
                this.NetworkProfilesField = value;
            }
        }
        
        /// <summary>
        /// List of port groups (virtual switch / distributed virtual switch)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.v20121020.PortGroups PortGroups {
            get {
                return this.PortGroupsField;
            }
            set {
                this.PortGroupsField = value;
            }
        }
        
        /// <summary>
        /// List of datastore information
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Base.v20131013.Datastores Datastores {
            get {
                return this.DatastoresField;
            }
            set {
                this.DatastoresField = value;
            }
        }
    }
    
    /// <summary>
    /// List of host system detail
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="HostSystems", Namespace="ZenvoNor.WebConnector.Models.Responses.HostSystems.v20131013", ItemName="HostSystem")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class HostSystems : System.Collections.Generic.List<HostSystemDetail> {
    }
}

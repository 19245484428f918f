namespace ZenvoNor.WebConnector.Models.Responses.HostSystems.v20140410 {
    /// <summary>
    /// Host System detail
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="HostSystemDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.HostSystems.v20140410")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class HostSystemDetail : ZenvoNor.WebConnector.Models.Responses.HostSystems.v20121020.HostSystemDetailBase {
        
        private string VirtualViewPathField;
        
        private string ResourceViewPathField;
        
        private ZenvoNor.WebConnector.Models.Base.v20131013.NetworkProfiles NetworkProfilesField;
        
        private ZenvoNor.WebConnector.Models.Base.v20140410.PortGroups PortGroupsField;
        
        private ZenvoNor.WebConnector.Models.Base.v20131013.Datastores DatastoresField;
        
        /// <summary>
        /// Virtual View Path name
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VirtualViewPath {
            get {
                return this.VirtualViewPathField;
            }
            set {
                this.VirtualViewPathField = value;
            }
        }
        
        /// <summary>
        /// Resource View Path name
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string ResourceViewPath {
            get {
                return this.ResourceViewPathField;
            }
            set {
                this.ResourceViewPathField = value;
            }
        }
        
        /// <summary>
        /// List of network profile information
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Base.v20131013.NetworkProfiles NetworkProfiles {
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
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public ZenvoNor.WebConnector.Models.Base.v20140410.PortGroups PortGroups {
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
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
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
    /// List of host system detail list
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="HostSystems", Namespace="ZenvoNor.WebConnector.Models.Responses.HostSystems.v20140410", ItemName="HostSystem")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class HostSystems : System.Collections.Generic.List<HostSystemDetail> {
    }
}

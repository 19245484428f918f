namespace ZenvoNor.WebConnector.Models.Responses.HostSystems.v20121020
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using ZenvoNor.WebConnector.Models.Base;
    using ZenvoNor.WebConnector.Models.Base.v20121020;

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="HostSystemDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.HostSystems.v20121020")]
    public class HostSystemDetail : HostSystemDetailBase {
        
        private ZenvoNor.WebConnector.Models.Base.NetworkProfiles NetworkProfilesField;
        
        private ZenvoNor.WebConnector.Models.Base.v20121020.PortGroups PortGroupsField;
        
        private ZenvoNor.WebConnector.Models.Base.v20121020.Datastores DatastoresField;
        
        [DataMember()]
        public ZenvoNor.WebConnector.Models.Base.NetworkProfiles NetworkProfiles {
            get {
                return this.NetworkProfilesField;
            }
            set {
                this.NetworkProfilesField = value;
            }
        }
        
        [DataMember()]
        public ZenvoNor.WebConnector.Models.Base.v20121020.PortGroups PortGroups {
            get {
                return this.PortGroupsField;
            }
            set {
                this.PortGroupsField = value;
            }
        }
        
        [DataMember(Order=2)]
        public ZenvoNor.WebConnector.Models.Base.v20121020.Datastores Datastores {
            get {
                return this.DatastoresField;
            }
            set {
                this.DatastoresField = value;
            }
        }
    }
}

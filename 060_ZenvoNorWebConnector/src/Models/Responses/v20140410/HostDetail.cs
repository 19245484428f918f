namespace ZenvoNor.WebConnector.Models.Responses.v20140410 {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HostDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.v20140410")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.v20151201.HostDetail))]
    public class HostDetail : ZenvoNor.WebConnector.Models.Responses.v20130406.HostDetailBase {
        
        private ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile MachineProfileField;
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfiles NetworkProfilesField;
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.HostDesignator HostSystemField;
        
        private string DatastoreField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile MachineProfile {
            get {
                return this.MachineProfileField;
            }
            set {
                this.MachineProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfiles NetworkProfiles {
            get {
                return this.NetworkProfilesField;
            }
            set {
                this.NetworkProfilesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Common.v20131013.HostDesignator HostSystem {
            get {
                return this.HostSystemField;
            }
            set {
                this.HostSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string Datastore {
            get {
                return this.DatastoreField;
            }
            set {
                this.DatastoreField = value;
            }
        }
    }
}

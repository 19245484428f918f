namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20130406 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ImportHost", Namespace="ZenvoNor.WebConnector.Models.Requests.Jobs.v20130406")]
    public partial class ImportHost : ImportHostBase {
        
        private ZenvoNor.WebConnector.Models.Base.HostProfile HostProfileField;
        
        private ZenvoNor.WebConnector.Models.Base.MachineProfile MachineProfileField;
        
        private ZenvoNor.WebConnector.Models.Base.NetworkProfiles NetworkProfilesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.HostProfile HostProfile {
            get {
                return this.HostProfileField;
            }
            set {
                this.HostProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.MachineProfile MachineProfile {
            get {
                return this.MachineProfileField;
            }
            set {
                this.MachineProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.NetworkProfiles NetworkProfiles {
            get {
                return this.NetworkProfilesField;
            }
            set {
                this.NetworkProfilesField = value;
            }
        }
    }
}

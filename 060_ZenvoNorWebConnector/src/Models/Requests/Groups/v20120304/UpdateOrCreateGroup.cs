#pragma warning disable 1591

namespace ZenvoNor.WebConnector.Models.Requests.Groups.v20120304 {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Requests.Groups.v20130406.UpdateOrCreateGroup))]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateGroup", Namespace="ZenvoNor.WebConnector.Models.Requests.Groups.v20120304" +
        "")]
    public class UpdateOrCreateGroup : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string OSTypeField;
        
        private string NameField;
        
        private bool EnableMonitoringField;
        
        private string MonitoringIntervalField;
        
        private string MonitoringProfileField;
        
        private string MonitoringManagerField;
        
        private string MonitoringAccountField;
        
        private string MonitoringPasswordField;
        
        private string DeploymentManagerField;
        
        private ZenvoNor.WebConnector.Models.Base.StringCollection LoadBalancersField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OSType {
            get {
                return this.OSTypeField;
            }
            set {
                this.OSTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool EnableMonitoring {
            get {
                return this.EnableMonitoringField;
            }
            set {
                this.EnableMonitoringField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string MonitoringInterval {
            get {
                return this.MonitoringIntervalField;
            }
            set {
                this.MonitoringIntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string MonitoringProfile {
            get {
                return this.MonitoringProfileField;
            }
            set {
                this.MonitoringProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string MonitoringManager {
            get {
                return this.MonitoringManagerField;
            }
            set {
                this.MonitoringManagerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public string MonitoringAccount {
            get {
                return this.MonitoringAccountField;
            }
            set {
                this.MonitoringAccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public string MonitoringPassword {
            get {
                return this.MonitoringPasswordField;
            }
            set {
                this.MonitoringPasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public string DeploymentManager {
            get {
                return this.DeploymentManagerField;
            }
            set {
                this.DeploymentManagerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public ZenvoNor.WebConnector.Models.Base.StringCollection LoadBalancers {
            get {
                return this.LoadBalancersField;
            }
            set {
                this.LoadBalancersField = value;
            }
        }
    }
}

#pragma warning restore 1591

namespace ZenvoNor.WebConnector.Models.Requests.v20120304 {
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateGroup", Namespace="ZenvoNor.WebConnector.Models.Requests.v20120304")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Requests.v20130406.UpdateOrCreateGroup))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Requests.v20160708.UpdateOrCreateGroup))]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateLoadBalancerGroup", Namespace="ZenvoNor.WebConnector.Models.Requests.v20120304")]
    public class UpdateOrCreateLoadBalancerGroup : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private ZenvoNor.WebConnector.Models.Common.v20120304.VirtualServer VirtualServerField;
        
        private ZenvoNor.WebConnector.Models.Common.v20120304.RealServer RealServerField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20120304.VirtualServer VirtualServer {
            get {
                return this.VirtualServerField;
            }
            set {
                this.VirtualServerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Common.v20120304.RealServer RealServer {
            get {
                return this.RealServerField;
            }
            set {
                this.RealServerField = value;
            }
        }
    }
}

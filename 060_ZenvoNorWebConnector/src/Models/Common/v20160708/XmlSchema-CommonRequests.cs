namespace ZenvoNor.WebConnector.Models.Common.v20160708 {
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AliveMonitor", Namespace="ZenvoNor.WebConnector.Models.Common.v20160708")]
    public class AliveMonitor : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool EnableESMPROAliveMonitorField;
        
        private bool EnablePVMAliveMonitorField;
        
        private ESMPROAliveMonitor ESMPROAliveMonitorField;
        
        private PVMAliveMonitor PVMAliveMonitorField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableESMPROAliveMonitor {
            get {
                return this.EnableESMPROAliveMonitorField;
            }
            set {
                this.EnableESMPROAliveMonitorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnablePVMAliveMonitor {
            get {
                return this.EnablePVMAliveMonitorField;
            }
            set {
                this.EnablePVMAliveMonitorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ESMPROAliveMonitor ESMPROAliveMonitor {
            get {
                return this.ESMPROAliveMonitorField;
            }
            set {
                this.ESMPROAliveMonitorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public PVMAliveMonitor PVMAliveMonitor {
            get {
                return this.PVMAliveMonitorField;
            }
            set {
                this.PVMAliveMonitorField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ESMPROAliveMonitor", Namespace="ZenvoNor.WebConnector.Models.Common.v20160708")]
    public class ESMPROAliveMonitor : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool EnableESMPROSettingField;
        
        private System.Nullable<int> ServerDownDetectionRetryCountField;
        
        private System.Nullable<int> ServerStatusPollingIntervalField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EnableESMPROSetting {
            get {
                return this.EnableESMPROSettingField;
            }
            set {
                this.EnableESMPROSettingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ServerDownDetectionRetryCount {
            get {
                return this.ServerDownDetectionRetryCountField;
            }
            set {
                this.ServerDownDetectionRetryCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ServerStatusPollingInterval {
            get {
                return this.ServerStatusPollingIntervalField;
            }
            set {
                this.ServerStatusPollingIntervalField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PVMAliveMonitor", Namespace="ZenvoNor.WebConnector.Models.Common.v20160708")]
    public class PVMAliveMonitor : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Nullable<bool> EnablePingMonitorField;
        
        private System.Nullable<bool> EnablePortMonitorField;
        
        private ZenvoNor.WebConnector.Models.Base.IntCollection PortNumbersField;
        
        private System.Nullable<bool> EnableVMSMonitorField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> EnablePingMonitor {
            get {
                return this.EnablePingMonitorField;
            }
            set {
                this.EnablePingMonitorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> EnablePortMonitor {
            get {
                return this.EnablePortMonitorField;
            }
            set {
                this.EnablePortMonitorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.IntCollection PortNumbers {
            get {
                return this.PortNumbersField;
            }
            set {
                this.PortNumbersField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<bool> EnableVMSMonitor {
            get {
                return this.EnableVMSMonitorField;
            }
            set {
                this.EnableVMSMonitorField = value;
            }
        }
    }
}

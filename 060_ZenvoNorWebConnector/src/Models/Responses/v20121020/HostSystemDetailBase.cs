namespace ZenvoNor.WebConnector.Models.Responses.v20121020 {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HostSystemDetailBase", Namespace="ZenvoNor.WebConnector.Models.Responses.v20121020")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.v20131013.HostSystemDetail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.v20140410.HostSystemDetail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.v20121020.HostSystemDetail))]
    public class HostSystemDetailBase : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string UUIDField;
        
        private string PathField;
        
        private string ModelField;
        
        private string VendorIdField;
        
        private string StatusField;
        
        private string ExecuteStatusField;
        
        private string OperatingSystemField;
        
        private ZenvoNor.WebConnector.Models.Common.v20110902.MachineProfile MachineProfileField;
        
        private ZenvoNor.WebConnector.Models.Common.v20110902.HostProfile HostProfileField;
        
        private ZenvoNor.WebConnector.Models.Common.v20110902.InstalledSoftware InstalledSoftwareField;
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.LUNDetails LUNsField;
        
        private ZenvoNor.WebConnector.Models.Common.v20121020.VirtualSwitchDetails VirtualSwitchesField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UUID {
            get {
                return this.UUIDField;
            }
            set {
                this.UUIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string Path {
            get {
                return this.PathField;
            }
            set {
                this.PathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string Model {
            get {
                return this.ModelField;
            }
            set {
                this.ModelField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string VendorId {
            get {
                return this.VendorIdField;
            }
            set {
                this.VendorIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string ExecuteStatus {
            get {
                return this.ExecuteStatusField;
            }
            set {
                this.ExecuteStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public string OperatingSystem {
            get {
                return this.OperatingSystemField;
            }
            set {
                this.OperatingSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public ZenvoNor.WebConnector.Models.Common.v20110902.MachineProfile MachineProfile {
            get {
                return this.MachineProfileField;
            }
            set {
                this.MachineProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public ZenvoNor.WebConnector.Models.Common.v20110902.HostProfile HostProfile {
            get {
                return this.HostProfileField;
            }
            set {
                this.HostProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public ZenvoNor.WebConnector.Models.Common.v20110902.InstalledSoftware InstalledSoftware {
            get {
                return this.InstalledSoftwareField;
            }
            set {
                this.InstalledSoftwareField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=10)]
        public ZenvoNor.WebConnector.Models.Common.v20121020.LUNDetails LUNs {
            get {
                return this.LUNsField;
            }
            set {
                this.LUNsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=11)]
        public ZenvoNor.WebConnector.Models.Common.v20121020.VirtualSwitchDetails VirtualSwitches {
            get {
                return this.VirtualSwitchesField;
            }
            set {
                this.VirtualSwitchesField = value;
            }
        }
    }
}

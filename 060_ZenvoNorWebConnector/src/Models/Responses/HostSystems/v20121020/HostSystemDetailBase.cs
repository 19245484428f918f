namespace ZenvoNor.WebConnector.Models.Responses.HostSystems.v20121020
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using ZenvoNor.WebConnector.Models.Base;
    using ZenvoNor.WebConnector.Models.Base.v20121020;
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="HostSystemDetailBase", Namespace="ZenvoNor.WebConnector.Models.Responses.HostSystems.v20121020")]
    [KnownTypeAttribute(typeof(HostSystemDetail))]
    [KnownTypeAttribute(typeof(v20131013.HostSystemDetail))]
    [KnownTypeAttribute(typeof(v20140410.HostSystemDetail))]
    public class HostSystemDetailBase : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private ExtensionDataObject extensionDataField;
        
        private string UUIDField;
        
        private string PathField;
        
        private string ModelField;
        
        private string VendorIdField;
        
        private string StatusField;
        
        private string ExecuteStatusField;
        
        private string OperatingSystemField;
        
        private ZenvoNor.WebConnector.Models.Base.MachineProfile MachineProfileField;
        
        private ZenvoNor.WebConnector.Models.Base.HostProfile HostProfileField;
        
        private ZenvoNor.WebConnector.Models.Base.InstalledSoftware InstalledSoftwareField;
        
        private ZenvoNor.WebConnector.Models.Base.v20121020.LUNs LUNsField;
        
        private ZenvoNor.WebConnector.Models.Base.v20121020.VirtualSwitches VirtualSwitchesField;
        
        [DataMember()]
        public string UUID {
            get {
                return this.UUIDField;
            }
            set {
                this.UUIDField = value;
            }
        }
        
        [DataMember(Order=1)]
        public string Path {
            get {
                return this.PathField;
            }
            set {
                this.PathField = value;
            }
        }
        
        [DataMember(Order=2)]
        public string Model {
            get {
                return this.ModelField;
            }
            set {
                this.ModelField = value;
            }
        }
        
        [DataMember(Order=3)]
        public string VendorId {
            get {
                return this.VendorIdField;
            }
            set {
                this.VendorIdField = value;
            }
        }
        
        [DataMember(Order=4)]
        public string Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
        
        [DataMember(Order=5)]
        public string ExecuteStatus {
            get {
                return this.ExecuteStatusField;
            }
            set {
                this.ExecuteStatusField = value;
            }
        }
        
        [DataMember(Order=6)]
        public string OperatingSystem {
            get {
                return this.OperatingSystemField;
            }
            set {
                this.OperatingSystemField = value;
            }
        }
        
        [DataMember(Order=7)]
        public ZenvoNor.WebConnector.Models.Base.MachineProfile MachineProfile {
            get {
                return this.MachineProfileField;
            }
            set {
                this.MachineProfileField = value;
            }
        }
        
        [DataMember(Order=8)]
        public ZenvoNor.WebConnector.Models.Base.HostProfile HostProfile {
            get {
                return this.HostProfileField;
            }
            set {
                this.HostProfileField = value;
            }
        }
        
        [DataMember(Order=9)]
        public ZenvoNor.WebConnector.Models.Base.InstalledSoftware InstalledSoftware {
            get {
                return this.InstalledSoftwareField;
            }
            set {
                this.InstalledSoftwareField = value;
            }
        }
        
        [DataMember(Order=10)]
        public ZenvoNor.WebConnector.Models.Base.v20121020.LUNs LUNs {
            get {
                return this.LUNsField;
            }
            set {
                this.LUNsField = value;
            }
        }
        
        [DataMember(Order=11)]
        public ZenvoNor.WebConnector.Models.Base.v20121020.VirtualSwitches VirtualSwitches {
            get {
                return this.VirtualSwitchesField;
            }
            set {
                this.VirtualSwitchesField = value;
            }
        }

        public ExtensionDataObject ExtensionData { 
            get { 
                return this.extensionDataField;
            }
            set { 
                this.extensionDataField = value;
            }
        }
    }
}

namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UsedVlanInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class UsedVlanInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string DeviceNameField;
        
        private System.Guid DevicePortIdField;
        
        private System.Guid DeviceVlanIdField;
        
        private System.Guid NetworkDeviceIdField;
        
        private string PortNameField;
        
        private string VlanNameField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeviceName {
            get {
                return this.DeviceNameField;
            }
            set {
                this.DeviceNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DevicePortId {
            get {
                return this.DevicePortIdField;
            }
            set {
                this.DevicePortIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DeviceVlanId {
            get {
                return this.DeviceVlanIdField;
            }
            set {
                this.DeviceVlanIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid NetworkDeviceId {
            get {
                return this.NetworkDeviceIdField;
            }
            set {
                this.NetworkDeviceIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PortName {
            get {
                return this.PortNameField;
            }
            set {
                this.PortNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VlanName {
            get {
                return this.VlanNameField;
            }
            set {
                this.VlanNameField = value;
            }
        }
    }
}

#pragma warning disable 1591

namespace ZenvoNor.Model {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="IpAddressDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class IpAddressDetail : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private AssignedIpAddress[] assignedField;
        
        private IpAddressPool ipAddressPoolField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AssignedIpAddress[] Assigned {
            get {
                return this.assignedField;
            }
            set {
                this.assignedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public IpAddressPool IpAddressPool {
            get {
                return this.ipAddressPoolField;
            }
            set {
                this.ipAddressPoolField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="AssignedIpAddress", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class AssignedIpAddress : System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string addressField;
        
        private string groupNameField;
        
        private string hostNameField;

        private System.Net.IPAddress ipAddressField;

        private System.Guid ipAddressDefinitionIdField;
        
        private System.Guid machineIdField;
        
        private int nicNumberField;
        
        private string pathField;
        
        private System.Guid serverDefinitionIdField;
        
        private System.Guid serverGroupIdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GroupName {
            get {
                return this.groupNameField;
            }
            set {
                this.groupNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HostName {
            get {
                return this.hostNameField;
            }
            set {
                this.hostNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress IpAddress {
            get {
                return this.ipAddressField;
            }
            set {
                this.ipAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IpAddressDefinitionId {
            get {
                return this.ipAddressDefinitionIdField;
            }
            set {
                this.ipAddressDefinitionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineId {
            get {
                return this.machineIdField;
            }
            set {
                this.machineIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NicNumber {
            get {
                return this.nicNumberField;
            }
            set {
                this.nicNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ServerDefinitionId {
            get {
                return this.serverDefinitionIdField;
            }
            set {
                this.serverDefinitionIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ServerGroupId {
            get {
                return this.serverGroupIdField;
            }
            set {
                this.serverGroupIdField = value;
            }
        }
    }
}

namespace ZenvoNor.Model {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceVlan", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class DeviceVlan : ModelBase {
        
        private string descriptionField;
        
        private string externalIdField;
        
        private System.Guid identifierField;
        
        private System.Net.IPAddress ipAddressField;
        
        private ManagedStatus managedStatusField;

        private ManagedSubStatus managedSubStatusField;
        
        private string nameField;
        
        private System.Net.IPAddress netMaskField;
        
        private NetworkType portGroupTypeField;
        
        private int primaryIdField;
        
        private bool protectFlagField;
        
        private int secondaryIdField;
        
        private VlanType typeField;
        
        private int vlanHighIdField;
        
        private int vlanIdField;
        
        private int vlanLowIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExternalId {
            get {
                return this.externalIdField;
            }
            set {
                this.externalIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.identifierField;
            }
            set {
                this.identifierField = value;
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
        public ManagedStatus ManagedStatus {
            get {
                return this.managedStatusField;
            }
            set {
                this.managedStatusField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ManagedSubStatus ManagedSubStatus {
            get {
                return this.managedSubStatusField;
            }
            set {
                this.managedSubStatusField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress NetMask {
            get {
                return this.netMaskField;
            }
            set {
                this.netMaskField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public NetworkType PortGroupType {
            get {
                return this.portGroupTypeField;
            }
            set {
                this.portGroupTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PrimaryId {
            get {
                return this.primaryIdField;
            }
            set {
                this.primaryIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ProtectFlag {
            get {
                return this.protectFlagField;
            }
            set {
                this.protectFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SecondaryId {
            get {
                return this.secondaryIdField;
            }
            set {
                this.secondaryIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public VlanType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VlanHighId {
            get {
                return this.vlanHighIdField;
            }
            set {
                this.vlanHighIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VlanId {
            get {
                return this.vlanIdField;
            }
            set {
                this.vlanIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VlanLowId {
            get {
                return this.vlanLowIdField;
            }
            set {
                this.vlanLowIdField = value;
            }
        }
    }
}

namespace ZenvoNor.Model {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NetworkDevice", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class NetworkDevice : ModelBase {
        
        private string accountField;
        
        private string connectedAddressField;
        
        private string descriptionField;
        
        private string enablePasswordField;
        
        private FunctionType functionTypeField;
        
        private HardwareStatus hardwareStatusField;
        
        private System.Guid identifierField;
        
        private System.Net.IPAddress ipAddressField;
        
        private string logOnPasswordField;
        
        private string macAddressField;
        
        private ManagedStatus managedStatusField;
        
        private ManagedSubStatus managedSubStatusField;
        
        private string modelNameField;
        
        private string nameField;
        
        private System.Net.IPAddress netmaskField;
        
        private int numberField;
        
        private string osVersionField;
        
        private System.Guid parentIdField;
        
        private SummaryStatus summaryStatusField;
        
        private NetworkDeviceType typeField;
        
        private System.Guid uuidField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConnectedAddress {
            get {
                return this.connectedAddressField;
            }
            set {
                this.connectedAddressField = value;
            }
        }
        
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
        public string EnablePassword {
            get {
                return this.enablePasswordField;
            }
            set {
                this.enablePasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FunctionType FunctionType {
            get {
                return this.functionTypeField;
            }
            set {
                this.functionTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public HardwareStatus HardwareStatus {
            get {
                return this.hardwareStatusField;
            }
            set {
                this.hardwareStatusField = value;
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
        public string LogOnPassword {
            get {
                return this.logOnPasswordField;
            }
            set {
                this.logOnPasswordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MacAddress {
            get {
                return this.macAddressField;
            }
            set {
                this.macAddressField = value;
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
        public string ModelName {
            get {
                return this.modelNameField;
            }
            set {
                this.modelNameField = value;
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
        public System.Net.IPAddress Netmask {
            get {
                return this.netmaskField;
            }
            set {
                this.netmaskField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OsVersion {
            get {
                return this.osVersionField;
            }
            set {
                this.osVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.parentIdField;
            }
            set {
                this.parentIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SummaryStatus SummaryStatus {
            get {
                return this.summaryStatusField;
            }
            set {
                this.summaryStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public NetworkDeviceType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Uuid {
            get {
                return this.uuidField;
            }
            set {
                this.uuidField = value;
            }
        }
    }
}

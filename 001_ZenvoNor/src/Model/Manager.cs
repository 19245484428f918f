namespace ZenvoNor.Model {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.ManagementServerInformation))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Manager", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class Manager : ModelBase {
        
        private ConnectionStatus connectionStatusField;
        
        private string descriptionField;
        
        private string hostNameField;
        
        private System.Guid identifierField;
        
        private System.Guid installedMachineIdField;
        
        private System.Net.IPAddress ipAddressField;
        
        private ManagedStatus managedStatusField;
        
        private System.Net.IPAddress netMaskField;
        
        private string passwordField;
        
        private int portNoField;
        
        private string productNameField;
        
        private bool refreshAllTargetField;
        
        private bool substanceFlagField;
        
        private ManagerType typeField;
        
        private System.Uri urlField;
        
        private string userIdField;
        
        private string versionField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConnectionStatus ConnectionStatus {
            get {
                return this.connectionStatusField;
            }
            set {
                this.connectionStatusField = value;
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
        public string HostName {
            get {
                return this.hostNameField;
            }
            set {
                this.hostNameField = value;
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
        public System.Guid InstalledMachineId {
            get {
                return this.installedMachineIdField;
            }
            set {
                this.installedMachineIdField = value;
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
        public System.Net.IPAddress NetMask {
            get {
                return this.netMaskField;
            }
            set {
                this.netMaskField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PortNo {
            get {
                return this.portNoField;
            }
            set {
                this.portNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductName {
            get {
                return this.productNameField;
            }
            set {
                this.productNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RefreshAllTarget {
            get {
                return this.refreshAllTargetField;
            }
            set {
                this.refreshAllTargetField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SubstanceFlag {
            get {
                return this.substanceFlagField;
            }
            set {
                this.substanceFlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ManagerType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Uri Url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }
}

namespace ZenvoNor.WebConnector.Models.Requests.v20141225 {
    using System.Runtime.Serialization;
    using ZenvoNor.WebConnector.Models.Base;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="IPAddress", Namespace="ZenvoNor.WebConnector.Models.Requests.v20141225")]
    public class IPAddress : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string RequestTypeField;
        
        private int NicNumberField;
        
        private string IPAddressMemberField;
        
        private string SubnetMaskField;

        private string DefaultGatewayField;

        private string PrimaryDNSField;

        private string PrimaryWINSField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string RequestType {
            get {
                return this.RequestTypeField;
            }
            set {
                this.RequestTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int NicNumber {
            get {
                return this.NicNumberField;
            }
            set {
                this.NicNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Name="IPAddress", Order=2)]
        public string IPAddressMember {
            get {
                return this.IPAddressMemberField;
            }
            set {
                this.IPAddressMemberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string SubnetMask {
            get {
                return this.SubnetMaskField;
            }
            set {
                this.SubnetMaskField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string DefaultGateway {
            get {
                return this.DefaultGatewayField;
            }
            set {
                this.DefaultGatewayField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string PrimaryDNS {
            get {
                return this.PrimaryDNSField;
            }
            set {
                this.PrimaryDNSField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public string PrimaryWINS {
            get {
                return this.PrimaryWINSField;
            }
            set {
                this.PrimaryWINSField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReconfigureSystem", Namespace="ZenvoNor.WebConnector.Models.Requests.v20141225")]
    public class ReconfigureSystem : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string HostField;

        private string TargetField;

        private string OSTypeField;

        private string PasswordField;

        private string HostNameField;

        private IPAddress IPAddressField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Host {
            get {
                return this.HostField;
            }
            set {
                this.HostField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Target {
            get {
                return this.TargetField;
            }
            set {
                this.TargetField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string OSType {
            get {
                return this.OSTypeField;
            }
            set {
                this.OSTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string Password {
            get {
                return this.PasswordField;
            }
            set {
                this.PasswordField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string HostName {
            get {
                return this.HostNameField;
            }
            set {
                this.HostNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public IPAddress IPAddress {
            get {
                return this.IPAddressField;
            }
            set {
                this.IPAddressField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReleaseDiskVolume", Namespace="ZenvoNor.WebConnector.Models.Requests.v20141225")]
    public class ReleaseDiskVolume : object, System.Runtime.Serialization.IExtensibleDataObject {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private StringCollection HostsField;

        private StringCollection NamesField;

        private IntCollection NumbersField;

        private string DiskArrayField;

        private string SerialNumberField;

        private IntCollection HBANumbersField;

        private System.Nullable<bool> DetachField;

        private System.Nullable<bool> ForceField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public StringCollection Hosts {
            get {
                return this.HostsField;
            }
            set {
                this.HostsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public StringCollection Names {
            get {
                return this.NamesField;
            }
            set {
                this.NamesField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public IntCollection Numbers {
            get {
                return this.NumbersField;
            }
            set {
                this.NumbersField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string DiskArray {
            get {
                return this.DiskArrayField;
            }
            set {
                this.DiskArrayField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string SerialNumber {
            get {
                return this.SerialNumberField;
            }
            set {
                this.SerialNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public IntCollection HBANumbers {
            get {
                return this.HBANumbersField;
            }
            set {
                this.HBANumbersField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public System.Nullable<bool> Detach {
            get {
                return this.DetachField;
            }
            set {
                this.DetachField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public System.Nullable<bool> Force {
            get {
                return this.ForceField;
            }
            set {
                this.ForceField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateDiskVolume", Namespace="ZenvoNor.WebConnector.Models.Requests.v20141225")]
    public class UpdateDiskVolume : object, System.Runtime.Serialization.IExtensibleDataObject {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string NameField;

        private int NumberField;

        private string DiskArrayField;

        private string SerialNumberField;

        private string NewNameField;

        private int NewSizeField;

        private string OSTypeField;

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
        public int Number {
            get {
                return this.NumberField;
            }
            set {
                this.NumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string DiskArray {
            get {
                return this.DiskArrayField;
            }
            set {
                this.DiskArrayField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string SerialNumber {
            get {
                return this.SerialNumberField;
            }
            set {
                this.SerialNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string NewName {
            get {
                return this.NewNameField;
            }
            set {
                this.NewNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public int NewSize {
            get {
                return this.NewSizeField;
            }
            set {
                this.NewSizeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public string OSType {
            get {
                return this.OSTypeField;
            }
            set {
                this.OSTypeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateResourcePoolBase", Namespace="ZenvoNor.WebConnector.Models.Requests.v20141225")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Requests.v20141225.UpdateOrCreateSubResourcePool))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Requests.v20141225.UpdateOrCreateResourcePool))]
    public class UpdateOrCreateResourcePoolBase : object, System.Runtime.Serialization.IExtensibleDataObject {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string NameField;

        private string TypeField;

        private string GroupField;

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
        public string Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string Group {
            get {
                return this.GroupField;
            }
            set {
                this.GroupField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateSubResourcePool", Namespace="ZenvoNor.WebConnector.Models.Requests.v20141225")]
    public class UpdateOrCreateSubResourcePool : ZenvoNor.WebConnector.Models.Requests.v20141225.UpdateOrCreateResourcePoolBase {
        
        private bool OverCommitField;
        
        private Resources ResourcesField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool OverCommit {
            get {
                return this.OverCommitField;
            }
            set {
                this.OverCommitField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Resources Resources {
            get {
                return this.ResourcesField;
            }
            set {
                this.ResourcesField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateResourcePool", Namespace="ZenvoNor.WebConnector.Models.Requests.v20141225")]
    public class UpdateOrCreateResourcePool : ZenvoNor.WebConnector.Models.Requests.v20141225.UpdateOrCreateResourcePoolBase {
        
        private string ParentGroupField;
        
        private ZenvoNor.WebConnector.Models.Common.v20141225.vCPU vCPUField;

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ParentGroup {
            get {
                return this.ParentGroupField;
            }
            set {
                this.ParentGroupField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20141225.vCPU vCPU {
            get {
                return this.vCPUField;
            }
            set {
                this.vCPUField = value;
            }
        }
    }
}

namespace ZenvoNor.WebConnector.Models.Requests.v20140410 {
    using System.Runtime.Serialization;
    using System;
    using System.Collections.Generic;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ImportHost", Namespace="ZenvoNor.WebConnector.Models.Requests.v20140410")]
    public partial class ImportHost : ZenvoNor.WebConnector.Models.Requests.v20130406.ImportHostBase {
        
        private ZenvoNor.WebConnector.Models.Common.v20110902.HostProfile HostProfileField;
        
        private ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile MachineProfileField;
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfileRequests NetworkProfilesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20110902.HostProfile HostProfile {
            get {
                return this.HostProfileField;
            }
            set {
                this.HostProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile MachineProfile {
            get {
                return this.MachineProfileField;
            }
            set {
                this.MachineProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfileRequests NetworkProfiles {
            get {
                return this.NetworkProfilesField;
            }
            set {
                this.NetworkProfilesField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Collect", Namespace="ZenvoNor.WebConnector.Models.Requests.v20140410")]
    public partial class Collect : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string TypeField;
        
        private ZenvoNor.WebConnector.Models.Base.StringCollection TargetsField;
        
        private string CollectTargetField;
        
        private string PriorityField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Targets {
            get {
                return this.TargetsField;
            }
            set {
                this.TargetsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string CollectTarget {
            get {
                return this.CollectTargetField;
            }
            set {
                this.CollectTargetField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string Priority {
            get {
                return this.PriorityField;
            }
            set {
                this.PriorityField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeploySoftware", Namespace="ZenvoNor.WebConnector.Models.Requests.v20140410")]
    public partial class DeploySoftware : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.WebConnector.Models.Base.StringCollection HostsField;
        
        private string GroupField;
        
        private bool PackageResultField;
        
        private bool ForceField;
        
        private bool SequentialField;
        
        private Softwares SoftwaresField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Hosts {
            get {
                return this.HostsField;
            }
            set {
                this.HostsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string Group {
            get {
                return this.GroupField;
            }
            set {
                this.GroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool PackageResult {
            get {
                return this.PackageResultField;
            }
            set {
                this.PackageResultField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool Force {
            get {
                return this.ForceField;
            }
            set {
                this.ForceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool Sequential {
            get {
                return this.SequentialField;
            }
            set {
                this.SequentialField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public Softwares Softwares {
            get {
                return this.SoftwaresField;
            }
            set {
                this.SoftwaresField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="Softwares", Namespace="ZenvoNor.WebConnector.Models.Requests.v20140410", ItemName="Software")]
    public class Softwares : System.Collections.Generic.List<ZenvoNor.WebConnector.Models.Requests.v20140410.Software> {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Software", Namespace="ZenvoNor.WebConnector.Models.Requests.v20140410")]
    public partial class Software : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;
        
        private string DeploymentManagerField;
        
        private ZenvoNor.WebConnector.Models.Common.v20140410.PackageOptions PackageOptionsField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string DeploymentManager {
            get {
                return this.DeploymentManagerField;
            }
            set {
                this.DeploymentManagerField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Common.v20140410.PackageOptions PackageOptions {
            get {
                return this.PackageOptionsField;
            }
            set {
                this.PackageOptionsField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EvacuateHost", Namespace="ZenvoNor.WebConnector.Models.Requests.v20140410")]
    public partial class EvacuateHost : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string SourceHostSystemField;
        
        private string DestinationHostSystemField;
        
        private bool MigrationWithSuspendField;
        
        private System.Nullable<bool> MoveWithShutdownField;
        
        private bool MoveAllField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SourceHostSystem {
            get {
                return this.SourceHostSystemField;
            }
            set {
                this.SourceHostSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string DestinationHostSystem {
            get {
                return this.DestinationHostSystemField;
            }
            set {
                this.DestinationHostSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool MigrationWithSuspend {
            get {
                return this.MigrationWithSuspendField;
            }
            set {
                this.MigrationWithSuspendField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<bool> MoveWithShutdown {
            get {
                return this.MoveWithShutdownField;
            }
            set {
                this.MoveWithShutdownField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool MoveAll {
            get {
                return this.MoveAllField;
            }
            set {
                this.MoveAllField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MoveHost", Namespace="ZenvoNor.WebConnector.Models.Requests.v20140410")]
    public partial class MoveHost : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.WebConnector.Models.Base.StringCollection SourceHostsField;
        
        private string DestinationHostSystemField;
        
        private string DestinationDatastoreField;
        
        private bool MigrationField;
        
        private bool MigrationWithSuspendField;
        
        private bool StorageMigrationField;
        
        private bool MoveWithShutdownField;
        
        private bool MoveOnlySystemDiskField;
        
        private bool FailoverField;
        
        private bool AutoPowerOnField;
        
        private bool IgnorePlacementRuleField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.StringCollection SourceHosts {
            get {
                return this.SourceHostsField;
            }
            set {
                this.SourceHostsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string DestinationHostSystem {
            get {
                return this.DestinationHostSystemField;
            }
            set {
                this.DestinationHostSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string DestinationDatastore {
            get {
                return this.DestinationDatastoreField;
            }
            set {
                this.DestinationDatastoreField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool Migration {
            get {
                return this.MigrationField;
            }
            set {
                this.MigrationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool MigrationWithSuspend {
            get {
                return this.MigrationWithSuspendField;
            }
            set {
                this.MigrationWithSuspendField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public bool StorageMigration {
            get {
                return this.StorageMigrationField;
            }
            set {
                this.StorageMigrationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public bool MoveWithShutdown {
            get {
                return this.MoveWithShutdownField;
            }
            set {
                this.MoveWithShutdownField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public bool MoveOnlySystemDisk {
            get {
                return this.MoveOnlySystemDiskField;
            }
            set {
                this.MoveOnlySystemDiskField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public bool Failover {
            get {
                return this.FailoverField;
            }
            set {
                this.FailoverField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public bool AutoPowerOn {
            get {
                return this.AutoPowerOnField;
            }
            set {
                this.AutoPowerOnField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=10)]
        public bool IgnorePlacementRule {
            get {
                return this.IgnorePlacementRuleField;
            }
            set {
                this.IgnorePlacementRuleField = value;
            }
        }
    }
}

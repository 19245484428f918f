namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HostConfigInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class HostConfigInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid IdentifierField;

        private System.Net.IPAddress IpAddressField;

        private string NameField;

        private string PasswordField;

        private bool ProductKeyField;

        private System.Collections.Generic.Dictionary<System.Guid, string> ResourceInfoField;

        private ZenvoNor.UniversalConnector.ConfigStatus SoftwareConfigStatusField;

        private ZenvoNor.UniversalConnector.ConfigStatus StorageConfigStatusField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                if ((this.IdentifierField.Equals(value) != true)) {
                    this.IdentifierField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress IpAddress {
            get {
                return this.IpAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.IpAddressField, value) != true)) {
                    this.IpAddressField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password {
            get {
                return this.PasswordField;
            }
            set {
                if ((object.ReferenceEquals(this.PasswordField, value) != true)) {
                    this.PasswordField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ProductKey {
            get {
                return this.ProductKeyField;
            }
            set {
                if ((this.ProductKeyField.Equals(value) != true)) {
                    this.ProductKeyField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<System.Guid, string> ResourceInfo {
            get {
                return this.ResourceInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.ResourceInfoField, value) != true)) {
                    this.ResourceInfoField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.ConfigStatus SoftwareConfigStatus {
            get {
                return this.SoftwareConfigStatusField;
            }
            set {
                if ((this.SoftwareConfigStatusField.Equals(value) != true)) {
                    this.SoftwareConfigStatusField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.ConfigStatus StorageConfigStatus {
            get {
                return this.StorageConfigStatusField;
            }
            set {
                if ((this.StorageConfigStatusField.Equals(value) != true)) {
                    this.StorageConfigStatusField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LatestJobInformation", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class LatestJobInformation : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Nullable<System.DateTime> ActionUpdateDateField;

        private int FailedJobCountField;

        private int InProcessJobCountField;

        private ZenvoNor.UniversalConnector.JobDetail[] JobListField;

        private System.Nullable<System.DateTime> JobUpdateDateField;

        private ZenvoNor.Model.ManagementLogHistory[] LogListField;

        private System.Nullable<System.DateTime> LogUpdateDateField;

        private int WarningJobCountField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ActionUpdateDate {
            get {
                return this.ActionUpdateDateField;
            }
            set {
                if ((this.ActionUpdateDateField.Equals(value) != true)) {
                    this.ActionUpdateDateField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FailedJobCount {
            get {
                return this.FailedJobCountField;
            }
            set {
                if ((this.FailedJobCountField.Equals(value) != true)) {
                    this.FailedJobCountField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InProcessJobCount {
            get {
                return this.InProcessJobCountField;
            }
            set {
                if ((this.InProcessJobCountField.Equals(value) != true)) {
                    this.InProcessJobCountField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.JobDetail[] JobList {
            get {
                return this.JobListField;
            }
            set {
                if ((object.ReferenceEquals(this.JobListField, value) != true)) {
                    this.JobListField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> JobUpdateDate {
            get {
                return this.JobUpdateDateField;
            }
            set {
                if ((this.JobUpdateDateField.Equals(value) != true)) {
                    this.JobUpdateDateField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.ManagementLogHistory[] LogList {
            get {
                return this.LogListField;
            }
            set {
                if ((object.ReferenceEquals(this.LogListField, value) != true)) {
                    this.LogListField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> LogUpdateDate {
            get {
                return this.LogUpdateDateField;
            }
            set {
                if ((this.LogUpdateDateField.Equals(value) != true)) {
                    this.LogUpdateDateField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WarningJobCount {
            get {
                return this.WarningJobCountField;
            }
            set {
                if ((this.WarningJobCountField.Equals(value) != true)) {
                    this.WarningJobCountField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServerGroupPolicyDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class ServerGroupPolicyDetail : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.UniversalConnector.ServerGroupType DefaultModelTypeField;

        private string[] PolicyNameListField;

        private ZenvoNor.Model.ServerGroup ServerGroupField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.ServerGroupType DefaultModelType {
            get {
                return this.DefaultModelTypeField;
            }
            set {
                if ((this.DefaultModelTypeField.Equals(value) != true)) {
                    this.DefaultModelTypeField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] PolicyNameList {
            get {
                return this.PolicyNameListField;
            }
            set {
                if ((object.ReferenceEquals(this.PolicyNameListField, value) != true)) {
                    this.PolicyNameListField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.ServerGroup ServerGroup {
            get {
                return this.ServerGroupField;
            }
            set {
                if ((object.ReferenceEquals(this.ServerGroupField, value) != true)) {
                    this.ServerGroupField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GroupInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class GroupInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string NameField;

        private string PolicyNameField;

        private string[] PolicyNameListField;

        private ZenvoNor.UniversalConnector.ServerGroupSubType SubTypeField;

        private System.Collections.ObjectModel.ReadOnlyCollection<ZenvoNor.UniversalConnector.GroupInfo> SubgroupInfoField;
        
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
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PolicyName {
            get {
                return this.PolicyNameField;
            }
            set {
                if ((object.ReferenceEquals(this.PolicyNameField, value) != true)) {
                    this.PolicyNameField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] PolicyNameList {
            get {
                return this.PolicyNameListField;
            }
            set {
                if ((object.ReferenceEquals(this.PolicyNameListField, value) != true)) {
                    this.PolicyNameListField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.ServerGroupSubType SubType {
            get {
                return this.SubTypeField;
            }
            set {
                if ((this.SubTypeField.Equals(value) != true)) {
                    this.SubTypeField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="SubgroupInfo")]
        private ZenvoNor.UniversalConnector.GroupInfo[] SubgroupInfoItems {
            get {
                if ((this.SubgroupInfoField == null)) {
                    return null;
                }
                ZenvoNor.UniversalConnector.GroupInfo[] items = new ZenvoNor.UniversalConnector.GroupInfo[this.SubgroupInfoField.Count];
                this.SubgroupInfoField.CopyTo(items, 0);
                return items;
            }
            set {
                this.SubgroupInfoField = ((value == null) ? null : new System.Collections.ObjectModel.ReadOnlyCollection<ZenvoNor.UniversalConnector.GroupInfo>(value));
            }
        }
        
        public System.Collections.ObjectModel.ReadOnlyCollection<ZenvoNor.UniversalConnector.GroupInfo> SubgroupInfo {
            get {
                return this.SubgroupInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.SubgroupInfoField, value) != true)) {
                    this.SubgroupInfoField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RegisterMachineDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class RegisterMachineDetail : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string hostNameField;

        private System.Guid machineIdentifierField;

        private System.Guid resourcePoolIdField;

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
        public string hostName {
            get {
                return this.hostNameField;
            }
            set {
                if ((object.ReferenceEquals(this.hostNameField, value) != true)) {
                    this.hostNameField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid machineIdentifier {
            get {
                return this.machineIdentifierField;
            }
            set {
                if ((this.machineIdentifierField.Equals(value) != true)) {
                    this.machineIdentifierField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid resourcePoolId {
            get {
                return this.resourcePoolIdField;
            }
            set {
                if ((this.resourcePoolIdField.Equals(value) != true)) {
                    this.resourcePoolIdField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid serverGroupId {
            get {
                return this.serverGroupIdField;
            }
            set {
                if ((this.serverGroupIdField.Equals(value) != true)) {
                    this.serverGroupIdField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineAccountSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.DeleteMachineAccountSpec))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.UpdateMachineAccountSpec))]
    public class MachineAccountSpec : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private System.Guid MachineIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineId {
            get {
                return this.MachineIdField;
            }
            set {
                if ((this.MachineIdField.Equals(value) != true)) {
                    this.MachineIdField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateMachineAccountSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class UpdateMachineAccountSpec : ZenvoNor.UniversalConnector.MachineAccountSpec {
        
        private ZenvoNor.Model.MachineAccount AccountField;

        private bool IsForceField;

        private System.Guid MachineAccountIdField;

        private System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, bool>[] ProtocolListField;

        private ZenvoNor.UniversalConnector.TargetRange TargetRangeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.MachineAccount Account {
            get {
                return this.AccountField;
            }
            set {
                if ((object.ReferenceEquals(this.AccountField, value) != true)) {
                    this.AccountField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsForce {
            get {
                return this.IsForceField;
            }
            set {
                if ((this.IsForceField.Equals(value) != true)) {
                    this.IsForceField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineAccountId {
            get {
                return this.MachineAccountIdField;
            }
            set {
                if ((this.MachineAccountIdField.Equals(value) != true)) {
                    this.MachineAccountIdField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, bool>[] ProtocolList {
            get {
                return this.ProtocolListField;
            }
            set {
                if ((object.ReferenceEquals(this.ProtocolListField, value) != true)) {
                    this.ProtocolListField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.TargetRange TargetRange {
            get {
                return this.TargetRangeField;
            }
            set {
                if ((object.ReferenceEquals(this.TargetRangeField, value) != true)) {
                    this.TargetRangeField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeleteMachineAccountSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class DeleteMachineAccountSpec : ZenvoNor.UniversalConnector.MachineAccountSpec {
        
        private System.Guid[] MachineAccountIdsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid[] MachineAccountIds {
            get {
                return this.MachineAccountIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.MachineAccountIdsField, value) != true)) {
                    this.MachineAccountIdsField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CreateCustomObjectSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class CreateCustomObjectSpec : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private string FilePathField;

        private string NameField;

        private string UniqueIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FilePath {
            get {
                return this.FilePathField;
            }
            set {
                if ((object.ReferenceEquals(this.FilePathField, value) != true)) {
                    this.FilePathField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UniqueId {
            get {
                return this.UniqueIdField;
            }
            set {
                if ((object.ReferenceEquals(this.UniqueIdField, value) != true)) {
                    this.UniqueIdField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeleteCustomObjectSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class DeleteCustomObjectSpec : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private string NameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FetchCustomObjectSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class FetchCustomObjectSpec : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private string[] NamesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Names {
            get {
                return this.NamesField;
            }
            set {
                if ((object.ReferenceEquals(this.NamesField, value) != true)) {
                    this.NamesField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomObjectDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class CustomObjectDetail : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private ZenvoNor.Model.CustomObject CustomObjectField;

        private ZenvoNor.UniversalConnector.CustomObjectNodeDetail[] NodeDetailListField;

        private ZenvoNor.UniversalConnector.RelationSetting[] RelationSettingField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.CustomObject CustomObject {
            get {
                return this.CustomObjectField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomObjectField, value) != true)) {
                    this.CustomObjectField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.CustomObjectNodeDetail[] NodeDetailList {
            get {
                return this.NodeDetailListField;
            }
            set {
                if ((object.ReferenceEquals(this.NodeDetailListField, value) != true)) {
                    this.NodeDetailListField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.RelationSetting[] RelationSetting {
            get {
                return this.RelationSettingField;
            }
            set {
                if ((object.ReferenceEquals(this.RelationSettingField, value) != true)) {
                    this.RelationSettingField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomObjectNodeDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class CustomObjectNodeDetail : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private ZenvoNor.UniversalConnector.CustomObjectNodeDetail[] ChildNodeListField;

        private ZenvoNor.Model.CustomObjectNode CustomObjectNodeField;

        private ZenvoNor.UniversalConnector.RelationSetting[] RelationSettingField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.CustomObjectNodeDetail[] ChildNodeList {
            get {
                return this.ChildNodeListField;
            }
            set {
                if ((object.ReferenceEquals(this.ChildNodeListField, value) != true)) {
                    this.ChildNodeListField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.CustomObjectNode CustomObjectNode {
            get {
                return this.CustomObjectNodeField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomObjectNodeField, value) != true)) {
                    this.CustomObjectNodeField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.RelationSetting[] RelationSetting {
            get {
                return this.RelationSettingField;
            }
            set {
                if ((object.ReferenceEquals(this.RelationSettingField, value) != true)) {
                    this.RelationSettingField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RelationSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class RelationSetting : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private ZenvoNor.UniversalConnector.ObjectDirection BoundField;

        private System.Guid IdentifierField;

        private System.Guid ParentIdField;

        private string RelationNameField;

        private ZenvoNor.UniversalConnector.IntegratedTopologyNodeType RelationTypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.ObjectDirection Bound {
            get {
                return this.BoundField;
            }
            set {
                if ((this.BoundField.Equals(value) != true)) {
                    this.BoundField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                if ((this.IdentifierField.Equals(value) != true)) {
                    this.IdentifierField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                if ((this.ParentIdField.Equals(value) != true)) {
                    this.ParentIdField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RelationName {
            get {
                return this.RelationNameField;
            }
            set {
                if ((object.ReferenceEquals(this.RelationNameField, value) != true)) {
                    this.RelationNameField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.IntegratedTopologyNodeType RelationType {
            get {
                return this.RelationTypeField;
            }
            set {
                if ((this.RelationTypeField.Equals(value) != true)) {
                    this.RelationTypeField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateObjectByXmlSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalCon" +
        "nector")]
    public class UpdateObjectByXmlSpec : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private string FilePathField;

        private bool ForceField;

        private string NameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FilePath {
            get {
                return this.FilePathField;
            }
            set {
                if ((object.ReferenceEquals(this.FilePathField, value) != true)) {
                    this.FilePathField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Force {
            get {
                return this.ForceField;
            }
            set {
                if ((this.ForceField.Equals(value) != true)) {
                    this.ForceField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                }
            }
        }
    }
}


namespace ZenvoNor.DataAccess {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SoftwareDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.DataAc" +
        "cess")]
    public class SoftwareDetail : ZenvoNor.Model.Scenario {
        
        private ZenvoNor.Model.CustomProfile CustomProfileField;

        private ZenvoNor.Model.DeployFilePermission DeployFilePermissionField;

        private bool IsUseDefaultImageField;

        private string MachineNameField;

        private ZenvoNor.Model.MachineProfile MachineProfileField;

        private System.Guid ManagerIdentifierField;

        private string ManagerNameField;

        private int PriorityField;

        private ZenvoNor.DataAccess.ScenarioRelationType RelationTypeField;

        private ZenvoNor.Model.ScenarioImage ScenarioImageField;

        private ZenvoNor.DataAccess.ScenarioPoint ScenarioPointField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.CustomProfile CustomProfile {
            get {
                return this.CustomProfileField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomProfileField, value) != true)) {
                    this.CustomProfileField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.DeployFilePermission DeployFilePermission {
            get {
                return this.DeployFilePermissionField;
            }
            set {
                if ((object.ReferenceEquals(this.DeployFilePermissionField, value) != true)) {
                    this.DeployFilePermissionField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsUseDefaultImage {
            get {
                return this.IsUseDefaultImageField;
            }
            set {
                if ((this.IsUseDefaultImageField.Equals(value) != true)) {
                    this.IsUseDefaultImageField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineName {
            get {
                return this.MachineNameField;
            }
            set {
                if ((object.ReferenceEquals(this.MachineNameField, value) != true)) {
                    this.MachineNameField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.MachineProfile MachineProfile {
            get {
                return this.MachineProfileField;
            }
            set {
                if ((object.ReferenceEquals(this.MachineProfileField, value) != true)) {
                    this.MachineProfileField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ManagerIdentifier {
            get {
                return this.ManagerIdentifierField;
            }
            set {
                if ((this.ManagerIdentifierField.Equals(value) != true)) {
                    this.ManagerIdentifierField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ManagerName {
            get {
                return this.ManagerNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ManagerNameField, value) != true)) {
                    this.ManagerNameField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Priority {
            get {
                return this.PriorityField;
            }
            set {
                if ((this.PriorityField.Equals(value) != true)) {
                    this.PriorityField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.DataAccess.ScenarioRelationType RelationType {
            get {
                return this.RelationTypeField;
            }
            set {
                if ((this.RelationTypeField.Equals(value) != true)) {
                    this.RelationTypeField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.ScenarioImage ScenarioImage {
            get {
                return this.ScenarioImageField;
            }
            set {
                if ((object.ReferenceEquals(this.ScenarioImageField, value) != true)) {
                    this.ScenarioImageField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.DataAccess.ScenarioPoint ScenarioPoint {
            get {
                return this.ScenarioPointField;
            }
            set {
                if ((object.ReferenceEquals(this.ScenarioPointField, value) != true)) {
                    this.ScenarioPointField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyActionOrder", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.DataAc" +
        "cess")]
    public class PolicyActionOrder : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private ZenvoNor.Model.PolicyParametersCollection ParametersField;

        private ZenvoNor.Model.PolicyAction PolicyActionField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.PolicyParametersCollection Parameters {
            get {
                return this.ParametersField;
            }
            set {
                if ((object.ReferenceEquals(this.ParametersField, value) != true)) {
                    this.ParametersField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.PolicyAction PolicyAction {
            get {
                return this.PolicyActionField;
            }
            set {
                if ((object.ReferenceEquals(this.PolicyActionField, value) != true)) {
                    this.PolicyActionField = value;
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TreeNodeItem", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.DataAccess" +
        "")]
    public class TreeNodeItem : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string DescriptionField;

        private ZenvoNor.Model.GroupMachineSummary GroupMachineSummaryField;

        private ZenvoNor.UniversalConnector.ServerGroupType GroupTypeField;

        private System.Guid GuidField;

        private ZenvoNor.UniversalConnector.SummaryStatus MachineStatusField;

        private ZenvoNor.UniversalConnector.MachineSubType MachineSubTypeField;

        private ZenvoNor.UniversalConnector.MachineType MachineTypeField;

        private ZenvoNor.UniversalConnector.ManagerType ManagerTypeField;

        private string NameField;

        private System.Guid ParentIdField;

        private ZenvoNor.UniversalConnector.PhysicalGroupType PhysicalGroupTypeField;

        private ZenvoNor.UniversalConnector.ServerGroupSubType ServerGroupSubTypeField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.GroupMachineSummary GroupMachineSummary {
            get {
                return this.GroupMachineSummaryField;
            }
            set {
                if ((object.ReferenceEquals(this.GroupMachineSummaryField, value) != true)) {
                    this.GroupMachineSummaryField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.ServerGroupType GroupType {
            get {
                return this.GroupTypeField;
            }
            set {
                if ((this.GroupTypeField.Equals(value) != true)) {
                    this.GroupTypeField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Guid {
            get {
                return this.GuidField;
            }
            set {
                if ((this.GuidField.Equals(value) != true)) {
                    this.GuidField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.SummaryStatus MachineStatus {
            get {
                return this.MachineStatusField;
            }
            set {
                if ((this.MachineStatusField.Equals(value) != true)) {
                    this.MachineStatusField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.MachineSubType MachineSubType {
            get {
                return this.MachineSubTypeField;
            }
            set {
                if ((this.MachineSubTypeField.Equals(value) != true)) {
                    this.MachineSubTypeField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.MachineType MachineType {
            get {
                return this.MachineTypeField;
            }
            set {
                if ((this.MachineTypeField.Equals(value) != true)) {
                    this.MachineTypeField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.ManagerType ManagerType {
            get {
                return this.ManagerTypeField;
            }
            set {
                if ((this.ManagerTypeField.Equals(value) != true)) {
                    this.ManagerTypeField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                if ((this.ParentIdField.Equals(value) != true)) {
                    this.ParentIdField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.PhysicalGroupType PhysicalGroupType {
            get {
                return this.PhysicalGroupTypeField;
            }
            set {
                if ((this.PhysicalGroupTypeField.Equals(value) != true)) {
                    this.PhysicalGroupTypeField = value;
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.ServerGroupSubType ServerGroupSubType {
            get {
                return this.ServerGroupSubTypeField;
            }
            set {
                if ((this.ServerGroupSubTypeField.Equals(value) != true)) {
                    this.ServerGroupSubTypeField = value;
                }
            }
        }
    }
}

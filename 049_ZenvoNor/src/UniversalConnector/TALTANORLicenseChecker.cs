namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LatestJobInformation", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class LatestJobInformation : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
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
                this.ActionUpdateDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int FailedJobCount {
            get {
                return this.FailedJobCountField;
            }
            set {
                this.FailedJobCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InProcessJobCount {
            get {
                return this.InProcessJobCountField;
            }
            set {
                this.InProcessJobCountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.JobDetail[] JobList {
            get {
                return this.JobListField;
            }
            set {
                this.JobListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> JobUpdateDate {
            get {
                return this.JobUpdateDateField;
            }
            set {
                this.JobUpdateDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.ManagementLogHistory[] LogList {
            get {
                return this.LogListField;
            }
            set {
                this.LogListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> LogUpdateDate {
            get {
                return this.LogUpdateDateField;
            }
            set {
                this.LogUpdateDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WarningJobCount {
            get {
                return this.WarningJobCountField;
            }
            set {
                this.WarningJobCountField = value;
            }
        }

        private System.Nullable<System.DateTime> ActionUpdateDateField;
        
        private int FailedJobCountField;
        
        private int InProcessJobCountField;
        
        private ZenvoNor.UniversalConnector.JobDetail[] JobListField;
        
        private System.Nullable<System.DateTime> JobUpdateDateField;
        
        private ZenvoNor.Model.ManagementLogHistory[] LogListField;
        
        private System.Nullable<System.DateTime> LogUpdateDateField;
        
        private int WarningJobCountField;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServerGroupPolicyDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class ServerGroupPolicyDetail : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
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
                this.DefaultModelTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] PolicyNameList {
            get {
                return this.PolicyNameListField;
            }
            set {
                this.PolicyNameListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.ServerGroup ServerGroup {
            get {
                return this.ServerGroupField;
            }
            set {
                this.ServerGroupField = value;
            }
        }

        private ZenvoNor.UniversalConnector.ServerGroupType DefaultModelTypeField;
        
        private string[] PolicyNameListField;
        
        private ZenvoNor.Model.ServerGroup ServerGroupField;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GroupInfo", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class GroupInfo : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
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
        public string PolicyName {
            get {
                return this.PolicyNameField;
            }
            set {
                this.PolicyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] PolicyNameList {
            get {
                return this.PolicyNameListField;
            }
            set {
                this.PolicyNameListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.ServerGroupSubType SubType {
            get {
                return this.SubTypeField;
            }
            set {
                this.SubTypeField = value;
            }
        }
        
        public System.Collections.ObjectModel.ReadOnlyCollection<ZenvoNor.UniversalConnector.GroupInfo> SubgroupInfo {
            get {
                return this.SubgroupInfoField;
            }
            set {
                this.SubgroupInfoField = value;
            }
        }

        private string NameField;
        
        private string PolicyNameField;
        
        private string[] PolicyNameListField;
        
        private ZenvoNor.UniversalConnector.ServerGroupSubType SubTypeField;
        
        private System.Collections.ObjectModel.ReadOnlyCollection<ZenvoNor.UniversalConnector.GroupInfo> SubgroupInfoField;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="SubgroupInfo")]
        private ZenvoNor.UniversalConnector.GroupInfo[] SubgroupInfoArray {
            get {
                if (this.SubgroupInfoField == null) {
                    return null;
                }
                ZenvoNor.UniversalConnector.GroupInfo[] items = new ZenvoNor.UniversalConnector.GroupInfo[this.SubgroupInfoField.Count];
                this.SubgroupInfoField.CopyTo(items, 0);
                return items;
            }
            set {
                this.SubgroupInfoField = (value == null) ? null : new System.Collections.ObjectModel.ReadOnlyCollection<ZenvoNor.UniversalConnector.GroupInfo>(value);
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RegisterMachineDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class RegisterMachineDetail : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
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
                this.hostNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid machineIdentifier {
            get {
                return this.machineIdentifierField;
            }
            set {
                this.machineIdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid resourcePoolId {
            get {
                return this.resourcePoolIdField;
            }
            set {
                this.resourcePoolIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid serverGroupId {
            get {
                return this.serverGroupIdField;
            }
            set {
                this.serverGroupIdField = value;
            }
        }

        private string hostNameField;
        
        private System.Guid machineIdentifierField;
        
        private System.Guid resourcePoolIdField;
        
        private System.Guid serverGroupIdField;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineAccountSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.DeleteMachineAccountSpec))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.UpdateMachineAccountSpec))]
    public partial class MachineAccountSpec : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private System.Guid MachineIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineId {
            get {
                return this.MachineIdField;
            }
            set {
                this.MachineIdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateMachineAccountSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class UpdateMachineAccountSpec : ZenvoNor.UniversalConnector.MachineAccountSpec {
        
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
                this.AccountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsForce {
            get {
                return this.IsForceField;
            }
            set {
                this.IsForceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid MachineAccountId {
            get {
                return this.MachineAccountIdField;
            }
            set {
                this.MachineAccountIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, bool>[] ProtocolList {
            get {
                return this.ProtocolListField;
            }
            set {
                this.ProtocolListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.TargetRange TargetRange {
            get {
                return this.TargetRangeField;
            }
            set {
                this.TargetRangeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeleteMachineAccountSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class DeleteMachineAccountSpec : ZenvoNor.UniversalConnector.MachineAccountSpec {
        
        private System.Guid[] MachineAccountIdsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid[] MachineAccountIds {
            get {
                return this.MachineAccountIdsField;
            }
            set {
                this.MachineAccountIdsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CreateCustomObjectSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class CreateCustomObjectSpec : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private string FilePathField;
        
        private string NameField;
        
        private string UniqueIdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FilePath {
            get {
                return this.FilePathField;
            }
            set {
                this.FilePathField = value;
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
        public string UniqueId {
            get {
                return this.UniqueIdField;
            }
            set {
                this.UniqueIdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeleteCustomObjectSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class DeleteCustomObjectSpec : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private string NameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FetchCustomObjectSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class FetchCustomObjectSpec : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private string[] NamesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Names {
            get {
                return this.NamesField;
            }
            set {
                this.NamesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomObjectDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class CustomObjectDetail : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private ZenvoNor.Model.CustomObject CustomObjectField;
        
        private ZenvoNor.UniversalConnector.CustomObjectNodeDetail[] NodeDetailListField;
        
        private ZenvoNor.UniversalConnector.RelationSetting[] RelationSettingField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.CustomObject CustomObject {
            get {
                return this.CustomObjectField;
            }
            set {
                this.CustomObjectField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.CustomObjectNodeDetail[] NodeDetailList {
            get {
                return this.NodeDetailListField;
            }
            set {
                this.NodeDetailListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.RelationSetting[] RelationSetting {
            get {
                return this.RelationSettingField;
            }
            set {
                this.RelationSettingField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CustomObjectNodeDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class CustomObjectNodeDetail : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private ZenvoNor.UniversalConnector.CustomObjectNodeDetail[] ChildNodeListField;
        
        private ZenvoNor.Model.CustomObjectNode CustomObjectNodeField;
        
        private ZenvoNor.UniversalConnector.RelationSetting[] RelationSettingField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.CustomObjectNodeDetail[] ChildNodeList {
            get {
                return this.ChildNodeListField;
            }
            set {
                this.ChildNodeListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.CustomObjectNode CustomObjectNode {
            get {
                return this.CustomObjectNodeField;
            }
            set {
                this.CustomObjectNodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.RelationSetting[] RelationSetting {
            get {
                return this.RelationSettingField;
            }
            set {
                this.RelationSettingField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="RelationSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class RelationSetting : ZenvoNor.UniversalConnector.OperationContractSpec {
        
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
                this.BoundField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                this.ParentIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RelationName {
            get {
                return this.RelationNameField;
            }
            set {
                this.RelationNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.IntegratedTopologyNodeType RelationType {
            get {
                return this.RelationTypeField;
            }
            set {
                this.RelationTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateObjectByXmlSpec", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnec" +
        "tor")]
    public partial class UpdateObjectByXmlSpec : ZenvoNor.UniversalConnector.OperationContractSpec {
        
        private string FilePathField;
        
        private bool ForceField;
        
        private string NameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FilePath {
            get {
                return this.FilePathField;
            }
            set {
                this.FilePathField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Force {
            get {
                return this.ForceField;
            }
            set {
                this.ForceField = value;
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
    }
}

namespace ZenvoNor.DataAccess {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SoftwareDetail", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.DataAccess")]
    public partial class SoftwareDetail : ZenvoNor.Model.Scenario {
        
        private ZenvoNor.Model.CustomProfile CustomProfileField;
        
        private ZenvoNor.Model.DeployFilePermission DeployFilePermissionField;
        
        private bool IsUseDefaultImageField;
        
        private string MachineNameField;
        
        private ZenvoNor.Model.MachineProfile MachineProfileField;
        
        private System.Guid ManagerIdentifierField;
        
        private string ManagerNameField;
        
        private int PriorityField;
        
        private ScenarioRelationType RelationTypeField;
        
        private ZenvoNor.Model.ScenarioImage ScenarioImageField;
        
        private ScenarioPoint ScenarioPointField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.CustomProfile CustomProfile {
            get {
                return this.CustomProfileField;
            }
            set {
                this.CustomProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.DeployFilePermission DeployFilePermission {
            get {
                return this.DeployFilePermissionField;
            }
            set {
                this.DeployFilePermissionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsUseDefaultImage {
            get {
                return this.IsUseDefaultImageField;
            }
            set {
                this.IsUseDefaultImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineName {
            get {
                return this.MachineNameField;
            }
            set {
                this.MachineNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.MachineProfile MachineProfile {
            get {
                return this.MachineProfileField;
            }
            set {
                this.MachineProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ManagerIdentifier {
            get {
                return this.ManagerIdentifierField;
            }
            set {
                this.ManagerIdentifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ManagerName {
            get {
                return this.ManagerNameField;
            }
            set {
                this.ManagerNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Priority {
            get {
                return this.PriorityField;
            }
            set {
                this.PriorityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ScenarioRelationType RelationType {
            get {
                return this.RelationTypeField;
            }
            set {
                this.RelationTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.ScenarioImage ScenarioImage {
            get {
                return this.ScenarioImageField;
            }
            set {
                this.ScenarioImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ScenarioPoint ScenarioPoint {
            get {
                return this.ScenarioPointField;
            }
            set {
                this.ScenarioPointField = value;
            }
        }
    }
}

namespace ZenvoNor.DataAccess {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PolicyActionOrder", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.DataAccess" +
        "")]
    public partial class PolicyActionOrder : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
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
                this.ParametersField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.PolicyAction PolicyAction {
            get {
                return this.PolicyActionField;
            }
            set {
                this.PolicyActionField = value;
            }
        }

        private ZenvoNor.Model.PolicyParametersCollection ParametersField;
        
        private ZenvoNor.Model.PolicyAction PolicyActionField;
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TreeNodeItem", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.DataAccess" +
        "")]
    public partial class TreeNodeItem : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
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
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Model.GroupMachineSummary GroupMachineSummary {
            get {
                return this.GroupMachineSummaryField;
            }
            set {
                this.GroupMachineSummaryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ServerGroupType GroupType {
            get {
                return this.GroupTypeField;
            }
            set {
                this.GroupTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Guid {
            get {
                return this.GuidField;
            }
            set {
                this.GuidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SummaryStatus MachineStatus {
            get {
                return this.MachineStatusField;
            }
            set {
                this.MachineStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MachineSubType MachineSubType {
            get {
                return this.MachineSubTypeField;
            }
            set {
                this.MachineSubTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MachineType MachineType {
            get {
                return this.MachineTypeField;
            }
            set {
                this.MachineTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ManagerType ManagerType {
            get {
                return this.ManagerTypeField;
            }
            set {
                this.ManagerTypeField = value;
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
        public PhysicalGroupType PhysicalGroupType {
            get {
                return this.PhysicalGroupTypeField;
            }
            set {
                this.PhysicalGroupTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ServerGroupSubType ServerGroupSubType {
            get {
                return this.ServerGroupSubTypeField;
            }
            set {
                this.ServerGroupSubTypeField = value;
            }
        }
        
        private string DescriptionField;
        
        private ZenvoNor.Model.GroupMachineSummary GroupMachineSummaryField;
        
        private ServerGroupType GroupTypeField;
        
        private System.Guid GuidField;
        
        private SummaryStatus MachineStatusField;
        
        private MachineSubType MachineSubTypeField;
        
        private MachineType MachineTypeField;
        
        private ManagerType ManagerTypeField;
        
        private string NameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ParentId {
            get {
                return this.ParentIdField;
            }
            set {
                this.ParentIdField = value;
            }
        }
        
        private System.Guid ParentIdField;
        
        private PhysicalGroupType PhysicalGroupTypeField;
        
        private ServerGroupSubType ServerGroupSubTypeField;
    }
}

namespace ZenvoNor.DataAccess {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HardwarePartsStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.DataAccess" +
        "")]
    public partial class HardwarePartsStatus : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HardwarePartsDisplayName {
            get {
                return this.HardwarePartsDisplayNameField;
            }
            set {
                this.HardwarePartsDisplayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public HardwarePartsStatusName HardwarePartsName {
            get {
                return this.HardwarePartsNameField;
            }
            set {
                this.HardwarePartsNameField = value;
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
        public HardwarePartsState PartsState {
            get {
                return this.PartsStateField;
            }
            set {
                this.PartsStateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PartsStateDisplayName {
            get {
                return this.PartsStateDisplayNameField;
            }
            set {
                this.PartsStateDisplayNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Status {
            get {
                return this.StatusField;
            }
            set {
                this.StatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid TargetId {
            get {
                return this.TargetIdField;
            }
            set {
                this.TargetIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> UpTime {
            get {
                return this.UpTimeField;
            }
            set {
                this.UpTimeField = value;
            }
        }

        private string HardwarePartsDisplayNameField;
        
        private HardwarePartsStatusName HardwarePartsNameField;
        
        private string NameField;
        
        private HardwarePartsState PartsStateField;
        
        private string PartsStateDisplayNameField;
        
        private string StatusField;
        
        private System.Guid TargetIdField;
        
        private System.Nullable<System.DateTime> UpTimeField;
    }
}

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Schema;
using System;
using System.Net;
using System.Xml.Serialization;
namespace ZenvoNor.Model
{
#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="ManagementLogHistory", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	public class ManagementLogHistory : ZenvoNor.Model.ModelBase {
		
		private string CertificationNumberField;
		
		private System.DateTime EntryDateField;
		
		private int EventIndexField;
		
		private string EventIndividualNumberField;
		
		private int EventReferenceNumberField;
		
		private ZenvoNor.Model.EventHistoryNumberType EventTypeField;
		
		private System.Guid IdentifierField;
		
		private int JobIndexNumberField;
		
		private string JobNumberField;
		
		private int JobSubIndexNumberField;
		
		private string LogLevelField;
		
		private string MessageField;
		
		private string RoleKeyField;
		
		private System.Net.IPAddress TargetIPAddressField;
		
		private System.Guid TargetIdField;
		
		private string TargetInformationField;
		
		private System.Guid UuidField;

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string CertificationNumber {
			get {
				return CertificationNumberField;
			}
			set {
				CertificationNumberField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.DateTime EntryDate {
			get {
				return EntryDateField;
			}
			set {
				EntryDateField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int EventIndex {
			get {
				return EventIndexField;
			}
			set {
				EventIndexField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string EventIndividualNumber {
			get {
				return EventIndividualNumberField;
			}
			set {
				EventIndividualNumberField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int EventReferenceNumber {
			get {
				return EventReferenceNumberField;
			}
			set {
				EventReferenceNumberField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.EventHistoryNumberType EventType {
			get {
				return EventTypeField;
			}
			set {
				EventTypeField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid Identifier {
			get {
				return IdentifierField;
			}
			set {
				IdentifierField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int JobIndexNumber {
			get {
				return JobIndexNumberField;
			}
			set {
				JobIndexNumberField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string JobNumber {
			get {
				return JobNumberField;
			}
			set {
				JobNumberField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int JobSubIndexNumber {
			get {
				return JobSubIndexNumberField;
			}
			set {
				JobSubIndexNumberField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string LogLevel {
			get {
				return LogLevelField;
			}
			set {
				LogLevelField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Message {
			get {
				return MessageField;
			}
			set {
				MessageField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string RoleKey {
			get {
				return RoleKeyField;
			}
			set {
				RoleKeyField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Net.IPAddress TargetIPAddress {
			get {
				return TargetIPAddressField;
			}
			set {
				TargetIPAddressField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid TargetId {
			get {
				return TargetIdField;
			}
			set {
				TargetIdField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TargetInformation {
			get {
				return TargetInformationField;
			}
			set {
				TargetInformationField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid Uuid {
			get {
				return UuidField;
			}
			set {
				UuidField = value;
			}
		}
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="AliveMonitoringDefinition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	public class AliveMonitoringDefinition : ZenvoNor.Model.ModelBase {
		
		private bool DisplayEnableField;
		
		private bool EnableDefinitionField;
		
		private System.Guid IdentifierField;
		
		private string MonitoringPortField;
		
		private ZenvoNor.Model.AliveMonitoringTargetType MonitoringTargetTypeField;
		
		private System.Guid TargetIdField;

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool DisplayEnable {
			get {
				return DisplayEnableField;
			}
			set {
				DisplayEnableField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool EnableDefinition {
			get {
				return EnableDefinitionField;
			}
			set {
				EnableDefinitionField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid Identifier {
			get {
				return IdentifierField;
			}
			set {
				IdentifierField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string MonitoringPort {
			get {
				return MonitoringPortField;
			}
			set {
				MonitoringPortField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.AliveMonitoringTargetType MonitoringTargetType {
			get {
				return MonitoringTargetTypeField;
			}
			set {
				MonitoringTargetTypeField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid TargetId {
			get {
				return TargetIdField;
			}
			set {
				TargetIdField = value;
			}
		}
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="CustomObject", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	public class CustomObject : ZenvoNor.Model.ModelBase {
		
		private string DescriptionField;
		
		private System.Guid DeviceIdField;
		
		private System.DateTime EntryField;
		
		private string EntryNameField;
		
		private ZenvoNor.Model.EventPolicyStatus EventPolicyStatusField;
		
		private ZenvoNor.Model.HardwareStatus HardwareStatusField;
		
		private System.Net.IPAddress IPAddressField;
		
		private System.Guid IdentifierField;
		
		private ZenvoNor.Model.MaintenanceStatus MaintenanceStatusField;
		
		private ZenvoNor.Model.ManagedStatus ManagedStatusField;
		
		private string NameField;
		
		private ZenvoNor.Model.CustomObjectNode[] NodesField;
		
		private ZenvoNor.Model.CustomObjectParam[] ParamsField;
		
		private ZenvoNor.Model.Policy[] PoliciesField;
		
		private string ProductNameField;
		
		private ZenvoNor.Model.DiskArray SrcDiskArrayField;
		
		private ZenvoNor.Model.NetworkDevice SrcNetworkDeviceField;
		
		private ZenvoNor.Model.SummaryStatus SummaryStatusField;
		
		private ZenvoNor.Model.IntegratedTopologyNodeType TypeField;
		
		private string VersionField;

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Description {
			get {
				return DescriptionField;
			}
			set {
				DescriptionField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid DeviceId {
			get {
				return DeviceIdField;
			}
			set {
				DeviceIdField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.DateTime Entry {
			get {
				return EntryField;
			}
			set {
				EntryField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string EntryName {
			get {
				return EntryNameField;
			}
			set {
				EntryNameField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.EventPolicyStatus EventPolicyStatus {
			get {
				return EventPolicyStatusField;
			}
			set {
				EventPolicyStatusField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.HardwareStatus HardwareStatus {
			get {
				return HardwareStatusField;
			}
			set {
				HardwareStatusField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Net.IPAddress IPAddress {
			get {
				return IPAddressField;
			}
			set {
				IPAddressField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid Identifier {
			get {
				return IdentifierField;
			}
			set {
				IdentifierField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.MaintenanceStatus MaintenanceStatus {
			get {
				return MaintenanceStatusField;
			}
			set {
				MaintenanceStatusField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.ManagedStatus ManagedStatus {
			get {
				return ManagedStatusField;
			}
			set {
				ManagedStatusField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name {
			get {
				return NameField;
			}
			set {
				NameField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.CustomObjectNode[] Nodes {
			get {
				return NodesField;
			}
			set {
				NodesField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.CustomObjectParam[] Params {
			get {
				return ParamsField;
			}
			set {
				ParamsField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.Policy[] Policies {
			get {
				return PoliciesField;
			}
			set {
				PoliciesField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ProductName {
			get {
				return ProductNameField;
			}
			set {
				ProductNameField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.DiskArray SrcDiskArray {
			get {
				return SrcDiskArrayField;
			}
			set {
				SrcDiskArrayField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.NetworkDevice SrcNetworkDevice {
			get {
				return SrcNetworkDeviceField;
			}
			set {
				SrcNetworkDeviceField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.SummaryStatus SummaryStatus {
			get {
				return SummaryStatusField;
			}
			set {
				SummaryStatusField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.IntegratedTopologyNodeType Type {
			get {
				return TypeField;
			}
			set {
				TypeField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Version {
			get {
				return VersionField;
			}
			set {
				VersionField = value;
			}
		}
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="CustomObjectNode", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	public class CustomObjectNode : ZenvoNor.Model.ModelBase {
		
		private System.Guid DeviceIdField;
		
		private ZenvoNor.Model.HardwareStatus HardwareStatusField;
		
		private System.Guid IdentifierField;
		
		private string NameField;
		
		private ZenvoNor.Model.CustomObjectNode[] NodesField;
		
		private ZenvoNor.Model.CustomObjectParam[] ParamsField;
		
		private System.Guid ParentIdField;
		
		private ZenvoNor.Model.DevicePort SrcDevicePortField;
		
		private ZenvoNor.Model.DiskVolume SrcDiskVolumeField;
		
		private string pathField;

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid DeviceId {
			get {
				return DeviceIdField;
			}
			set {
				DeviceIdField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.HardwareStatus HardwareStatus {
			get {
				return HardwareStatusField;
			}
			set {
				HardwareStatusField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid Identifier {
			get {
				return IdentifierField;
			}
			set {
				IdentifierField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name {
			get {
				return NameField;
			}
			set {
				NameField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.CustomObjectNode[] Nodes {
			get {
				return NodesField;
			}
			set {
				NodesField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.CustomObjectParam[] Params {
			get {
				return ParamsField;
			}
			set {
				ParamsField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid ParentId {
			get {
				return ParentIdField;
			}
			set {
				ParentIdField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.DevicePort SrcDevicePort {
			get {
				return SrcDevicePortField;
			}
			set {
				SrcDevicePortField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.DiskVolume SrcDiskVolume {
			get {
				return SrcDiskVolumeField;
			}
			set {
				SrcDiskVolumeField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string path {
			get {
				return pathField;
			}
			set {
				pathField = value;
			}
		}
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="CustomObjectParam", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	public class CustomObjectParam : ZenvoNor.Model.ModelBase {
		
		private System.Guid IdentifierField;
		
		private string ParameterKeyField;
		
		private string ParameterStructField;
		
		private string ParameterValueField;
		
		private System.Guid ParentIdField;
		
		private string pathField;

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid Identifier {
			get {
				return IdentifierField;
			}
			set {
				IdentifierField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ParameterKey {
			get {
				return ParameterKeyField;
			}
			set {
				ParameterKeyField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ParameterStruct {
			get {
				return ParameterStructField;
			}
			set {
				ParameterStructField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ParameterValue {
			get {
				return ParameterValueField;
			}
			set {
				ParameterValueField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid ParentId {
			get {
				return ParentIdField;
			}
			set {
				ParentIdField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string path {
			get {
				return pathField;
			}
			set {
				pathField = value;
			}
		}
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="DependencySetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	public class DependencySetting : ZenvoNor.Model.ModelBase {
		
		private ZenvoNor.Model.DependencyOperationType AutoDependencyField;
		
		private ZenvoNor.Model.DependencyOperationType EnabledField;
		
		private System.Guid IdentifierField;
		
		private string NameField;
		
		private ZenvoNor.Model.DependencyOperationType WeakDependencyField;

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.DependencyOperationType AutoDependency {
			get {
				return AutoDependencyField;
			}
			set {
				AutoDependencyField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.DependencyOperationType Enabled {
			get {
				return EnabledField;
			}
			set {
				EnabledField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid Identifier {
			get {
				return IdentifierField;
			}
			set {
				IdentifierField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name {
			get {
				return NameField;
			}
			set {
				NameField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.DependencyOperationType WeakDependency {
			get {
				return WeakDependencyField;
			}
			set {
				WeakDependencyField = value;
			}
		}
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="ServerDependency", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	public class ServerDependency : ZenvoNor.Model.ModelBase {
		
		private System.Guid DependencySettingIdField;
		
		private System.Guid DestinationIdField;
		
		private string DestinationPathField;
		
		private System.Guid IdentifierField;
		
		private System.Guid SourceIdField;
		
		private string SourcePathField;

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid DependencySettingId {
			get {
				return DependencySettingIdField;
			}
			set {
				DependencySettingIdField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid DestinationId {
			get {
				return DestinationIdField;
			}
			set {
				DestinationIdField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string DestinationPath {
			get {
				return DestinationPathField;
			}
			set {
				DestinationPathField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid Identifier {
			get {
				return IdentifierField;
			}
			set {
				IdentifierField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid SourceId {
			get {
				return SourceIdField;
			}
			set {
				SourceIdField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string SourcePath {
			get {
				return SourcePathField;
			}
			set {
				SourcePathField = value;
			}
		}
	}
#endif

	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="ResourcePoolCompound", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	public class ResourcePoolCompound : ZenvoNor.Model.ModelBase {
	    private System.Guid ElementIdField;

	    [System.Runtime.Serialization.DataMemberAttribute()]
	    public override System.Guid ElementId {
	        get {
	            // ElementId is the pool's Identifier, as the CMDB adapters key rows by ElementId.
	            return this.Identifier;
	        }
	        set {
	            this.Identifier = value;
	        }
	    }

		
		private string DescriptionField;
		
		private System.Guid IdentifierField;
		
		private string NameField;
		
		private bool OverCommitField;
		
		private System.Guid OwnerIdField;
		
		private System.Guid ParentIdField;
		
		private ZenvoNor.Model.ResourcePoolSetting ResourcePoolSettingField;
		
		private ZenvoNor.ResourcePoolType ResourcePoolTypeField;
		
		private ZenvoNor.Model.ResourcePool[] ResourcePoolsField;

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Description {
			get {
				return DescriptionField;
			}
			set {
				DescriptionField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid Identifier {
			get {
				return IdentifierField;
			}
			set {
				IdentifierField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name {
			get {
				return NameField;
			}
			set {
				NameField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool OverCommit {
			get {
				return OverCommitField;
			}
			set {
				OverCommitField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid OwnerId {
			get {
				return OwnerIdField;
			}
			set {
				OwnerIdField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid ParentId {
			get {
				return ParentIdField;
			}
			set {
				ParentIdField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.ResourcePoolSetting ResourcePoolSetting {
			get {
				return ResourcePoolSettingField;
			}
			set {
				ResourcePoolSettingField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.ResourcePoolType ResourcePoolType {
			get {
				return ResourcePoolTypeField;
			}
			set {
				ResourcePoolTypeField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.ResourcePool[] ResourcePools {
			get {
				return ResourcePoolsField;
			}
			set {
				ResourcePoolsField = value;
			}
		}
	}

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.CollectionDataContractAttribute(Name="EventActionCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="EventAction")]
	public class EventActionCollection : System.Collections.Generic.List<ZenvoNor.Model.EventAction> {
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.CollectionDataContractAttribute(Name="ScenarioImageCollection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName="ScenarioImage")]
	public class ScenarioImageCollection : System.Collections.Generic.List<ZenvoNor.Model.ScenarioImage> {
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="CustomProfile", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	public class CustomProfile : object, System.Runtime.Serialization.IExtensibleDataObject {
		
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
		
		private ZenvoNor.Model.AccountProfile[] AccountProfilesField;
		
		private ZenvoNor.Model.CustomProperty[] CustomPropertiesField;
		
		private ZenvoNor.Model.FirstLogonCommand[] FirstLogonCommandsField;
		
		private System.Guid IdentifierField;
		
		private ZenvoNor.Model.NetworkCustomDefinition[] NetworkCustomDefinitionsField;
		
		private ZenvoNor.Model.OrganizedDefinition OrganizedDefinitionField;
		
		private ZenvoNor.Model.OsCustomDefinition OsCustomDefinitionField;
		
		private ZenvoNor.Model.OsCustomSetting OsCustomSettingField;
		
		private ZenvoNor.Model.OsServiceProfile[] OsServiceProfilesField;
		
		private string ProfileNameField;

		public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
			get {
				return this.extensionDataField;
			}
			set {
				this.extensionDataField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.AccountProfile[] AccountProfiles {
			get {
				return this.AccountProfilesField;
			}
			set {
				this.AccountProfilesField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.CustomProperty[] CustomProperties {
			get {
				return this.CustomPropertiesField;
			}
			set {
				this.CustomPropertiesField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.FirstLogonCommand[] FirstLogonCommands {
			get {
				return this.FirstLogonCommandsField;
			}
			set {
				this.FirstLogonCommandsField = value;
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
		public ZenvoNor.Model.NetworkCustomDefinition[] NetworkCustomDefinitions {
			get {
				return this.NetworkCustomDefinitionsField;
			}
			set {
				this.NetworkCustomDefinitionsField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.OrganizedDefinition OrganizedDefinition {
			get {
				return this.OrganizedDefinitionField;
			}
			set {
				this.OrganizedDefinitionField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.OsCustomDefinition OsCustomDefinition {
			get {
				return this.OsCustomDefinitionField;
			}
			set {
				this.OsCustomDefinitionField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.OsCustomSetting OsCustomSetting {
			get {
				return this.OsCustomSettingField;
			}
			set {
				this.OsCustomSettingField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.OsServiceProfile[] OsServiceProfiles {
			get {
				return this.OsServiceProfilesField;
			}
			set {
				this.OsServiceProfilesField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ProfileName {
			get {
				return this.ProfileNameField;
			}
			set {
				this.ProfileNameField = value;
			}
		}
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="MachineProfile", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	public class MachineProfile : object, System.Runtime.Serialization.IExtensibleDataObject {
		
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
		
		private ZenvoNor.Model.ComputerSystemProfile ComputerSystemProfileField;
		
		private ZenvoNor.Model.ResourceAllocationBase CpuProfileField;
		
		private ZenvoNor.Model.CustomSettingProfile CustomSettingProfileField;
		
		private ZenvoNor.Model.DeviceProfile[] DeviceProfilesField;
		
		private System.Guid IdentifierField;
		
		private ZenvoNor.Model.ResourceAllocationBase MemoryProfileField;
		
		private ZenvoNor.Model.NetworkProfile[] NetworkProfilesField;
		
		private string ProfileNameField;
		
		private ZenvoNor.Model.StorageProfile[] StorageProfilesField;

		public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
			get {
				return this.extensionDataField;
			}
			set {
				this.extensionDataField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.ComputerSystemProfile ComputerSystemProfile {
			get {
				return this.ComputerSystemProfileField;
			}
			set {
				this.ComputerSystemProfileField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.ResourceAllocationBase CpuProfile {
			get {
				return this.CpuProfileField;
			}
			set {
				this.CpuProfileField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.CustomSettingProfile CustomSettingProfile {
			get {
				return this.CustomSettingProfileField;
			}
			set {
				this.CustomSettingProfileField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.DeviceProfile[] DeviceProfiles {
			get {
				return this.DeviceProfilesField;
			}
			set {
				this.DeviceProfilesField = value;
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
		public ZenvoNor.Model.ResourceAllocationBase MemoryProfile {
			get {
				return this.MemoryProfileField;
			}
			set {
				this.MemoryProfileField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.NetworkProfile[] NetworkProfiles {
			get {
				return this.NetworkProfilesField;
			}
			set {
				this.NetworkProfilesField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ProfileName {
			get {
				return this.ProfileNameField;
			}
			set {
				this.ProfileNameField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public ZenvoNor.Model.StorageProfile[] StorageProfiles {
			get {
				return this.StorageProfilesField;
			}
			set {
				this.StorageProfilesField = value;
			}
		}
	}
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Runtime.Serialization.DataContractAttribute(Name="GroupMachineSummary", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	public class GroupMachineSummary : object, System.Runtime.Serialization.IExtensibleDataObject {
		
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
		
		private int DiscoveredField;
		
		private int ErrorField;
		
		private int ExecuteField;
		
		private int MaintenanceField;
		
		private int NormalField;
		
		private int OtherField;
		
		private int PoolField;
		
		private int TotalField;
		
		private int UnknownField;
		
		private int WarningField;

		public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
			get {
				return this.extensionDataField;
			}
			set {
				this.extensionDataField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Discovered {
			get {
				return this.DiscoveredField;
			}
			set {
				this.DiscoveredField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Error {
			get {
				return this.ErrorField;
			}
			set {
				this.ErrorField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Execute {
			get {
				return this.ExecuteField;
			}
			set {
				this.ExecuteField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Maintenance {
			get {
				return this.MaintenanceField;
			}
			set {
				this.MaintenanceField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Normal {
			get {
				return this.NormalField;
			}
			set {
				this.NormalField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Other {
			get {
				return this.OtherField;
			}
			set {
				this.OtherField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Pool {
			get {
				return this.PoolField;
			}
			set {
				this.PoolField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Total {
			get {
				return this.TotalField;
			}
			set {
				this.TotalField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Unknown {
			get {
				return this.UnknownField;
			}
			set {
				this.UnknownField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Warning {
			get {
				return this.WarningField;
			}
			set {
				this.WarningField = value;
			}
		}
	}
#endif
}

using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using ZenvoNor;
    using ZenvoNor.Model;
    
    
    /// <summary>
    /// There are no comments for ModelBase in the schema.
    /// </summary>
    [DataContractAttribute(Name="ModelBase", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [KnownTypeAttribute(typeof(UserAccount))]
    [KnownTypeAttribute(typeof(VirtualTenantNetworkSetting))]
    [KnownTypeAttribute(typeof(VirtualBridgeDefinition))]
    [KnownTypeAttribute(typeof(RouterDefinition))]
    [KnownTypeAttribute(typeof(IpAddressRange))]
    [KnownTypeAttribute(typeof(PacketFilteringProfile))]
    [KnownTypeAttribute(typeof(IpAddressPool))]
    [KnownTypeAttribute(typeof(VirtualNetworkDefinition))]
    [KnownTypeAttribute(typeof(Policy))]
    [KnownTypeAttribute(typeof(ResourcePoolCompound))]
    [KnownTypeAttribute(typeof(SmartGroupCondition))]
    [KnownTypeAttribute(typeof(ResourcePoolSetting))]
    [KnownTypeAttribute(typeof(ResourcePool))]
    [KnownTypeAttribute(typeof(MonitoringProfile))]
    [KnownTypeAttribute(typeof(MonitoringSetting))]
    [KnownTypeAttribute(typeof(MonitoringThreshold))]
    [KnownTypeAttribute(typeof(EventHistory))]
    [KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.JobDetail))]
    [KnownTypeAttribute(typeof(EventAction))]
    [KnownTypeAttribute(typeof(DiskArray))]
    [KnownTypeAttribute(typeof(DiskArrayDetail))]
    [KnownTypeAttribute(typeof(Machine))]
    [KnownTypeAttribute(typeof(MachineAccessHistory))]
    [KnownTypeAttribute(typeof(Parts))]
    [KnownTypeAttribute(typeof(DiskPartition))]
    [KnownTypeAttribute(typeof(DatastoreSetting))]
    [KnownTypeAttribute(typeof(StorageProfile))]
    [KnownTypeAttribute(typeof(DiskVolume))]
    [KnownTypeAttribute(typeof(DiskVolumeDetail))]
    [KnownTypeAttribute(typeof(StoragePool))]
    [KnownTypeAttribute(typeof(LogicalDiskRelation))]
    [KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.HostDiskInformation))]
    [KnownTypeAttribute(typeof(CustomProperty))]
    [KnownTypeAttribute(typeof(ComputerSystemProfile))]
    [KnownTypeAttribute(typeof(ResourceAllocationBase))]
    [KnownTypeAttribute(typeof(CustomSettingProfile))]
    [KnownTypeAttribute(typeof(DeviceProfile))]
    [KnownTypeAttribute(typeof(NetworkProfile))]
    [KnownTypeAttribute(typeof(TrafficShapingPolicy))]
    [KnownTypeAttribute(typeof(DatastoreFile))]
    [KnownTypeAttribute(typeof(ServerGroup))]
    [KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.ServerGroupDetail))]
    [KnownTypeAttribute(typeof(MachineDetail))]
    [KnownTypeAttribute(typeof(ServerDefinition))]
    [KnownTypeAttribute(typeof(Role))]
    [KnownTypeAttribute(typeof(Privilege))]
    [KnownTypeAttribute(typeof(RoleRelation))]
    [KnownTypeAttribute(typeof(ServiceProfile))]
    [KnownTypeAttribute(typeof(AccountProfile))]
    [KnownTypeAttribute(typeof(FirstLogonCommand))]
    [KnownTypeAttribute(typeof(NetworkCustomDefinition))]
    [KnownTypeAttribute(typeof(IpAddressDefinition))]
    [KnownTypeAttribute(typeof(OrganizedDefinition))]
    [KnownTypeAttribute(typeof(OsCustomDefinition))]
    [KnownTypeAttribute(typeof(OsCustomSetting))]
    [KnownTypeAttribute(typeof(OsServiceProfile))]
    [KnownTypeAttribute(typeof(PrivateVlan))]
    [KnownTypeAttribute(typeof(ServerDependency))]
    [KnownTypeAttribute(typeof(ScenarioImage))]
    [KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.SoftwareImageDetail))]
    [KnownTypeAttribute(typeof(BackupRestoreOptionDetail))]
    [KnownTypeAttribute(typeof(DeployHistory))]
    [KnownTypeAttribute(typeof(Scenario))]
    [KnownTypeAttribute(typeof(ScenarioAccessHistory))]
    [KnownTypeAttribute(typeof(ZenvoNor.DataAccess.SoftwareDetail))]
    [KnownTypeAttribute(typeof(DeployFilePermission))]
    [KnownTypeAttribute(typeof(InstalledSoftware))]
    [KnownTypeAttribute(typeof(ScenarioAssignment))]
    [KnownTypeAttribute(typeof(ScenarioRelation))]
    [KnownTypeAttribute(typeof(DevicePort))]
    [KnownTypeAttribute(typeof(DiskController))]
    [KnownTypeAttribute(typeof(DomainDefinition))]
    [KnownTypeAttribute(typeof(PolicySetting))]
    [KnownTypeAttribute(typeof(PolicyParameters))]
    [KnownTypeAttribute(typeof(PolicyAction))]
    [KnownTypeAttribute(typeof(Manager))]
    [KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.ManagementServerInformation))]
    [KnownTypeAttribute(typeof(PartsGroup))]
    [KnownTypeAttribute(typeof(NetworkDevice))]
    [KnownTypeAttribute(typeof(DeviceVlan))]
    [KnownTypeAttribute(typeof(LoadBalancerGroup))]
    [KnownTypeAttribute(typeof(PhysicalGroup))]
    [KnownTypeAttribute(typeof(Network))]
    [KnownTypeAttribute(typeof(FirewallSetting))]
    [KnownTypeAttribute(typeof(FirewallProfile))]
    [KnownTypeAttribute(typeof(RoutingDefinition))]
    [KnownTypeAttribute(typeof(VlanDefinition))]
    [KnownTypeAttribute(typeof(VirtualTenantNetwork))]
    [KnownTypeAttribute(typeof(LogicalDeviceInfo))]
    [KnownTypeAttribute(typeof(DeviceRouting))]
    [KnownTypeAttribute(typeof(VirtualNetworkScope))]
    [KnownTypeAttribute(typeof(OverlayVlanSetting))]
    [KnownTypeAttribute(typeof(NotSupportedFeature))]
    [KnownTypeAttribute(typeof(PlacementRestrictionDetail))]
    [KnownTypeAttribute(typeof(PlacementRestriction))]
    [KnownTypeAttribute(typeof(RestrictionGroup))]
    [KnownTypeAttribute(typeof(OsServiceSetting))]
    [KnownTypeAttribute(typeof(Protocol))]
    [KnownTypeAttribute(typeof(MachineAccount))]
    [KnownTypeAttribute(typeof(MachineSettings))]
    [KnownTypeAttribute(typeof(ManagementLogHistory))]
    [KnownTypeAttribute(typeof(AliveMonitoringDefinition))]
    [KnownTypeAttribute(typeof(CustomObject))]
    [KnownTypeAttribute(typeof(CustomObjectNode))]
    [KnownTypeAttribute(typeof(CustomObjectParam))]
    [KnownTypeAttribute(typeof(DependencySetting))]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DebuggerStepThrough()]
	public class ModelBase : object, IExtensibleDataObject
	{
		private ExtensionDataObject extensionDataField;
		private System.Guid ElementIdField;
		private System.Collections.Generic.Dictionary<string,string> ExtendedParametersField;
		public ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[DataMemberAttribute()]
		public System.Guid ElementId
		{
			get
			{
				return this.ElementIdField;
			}
			set
			{
				this.ElementIdField = value;
			}
		}

		[DataMemberAttribute()]
		public System.Collections.Generic.Dictionary<string,string>
			ExtendedParameters
		{
			get
			{
				return this.ExtendedParametersField;
			}
			set
			{
				this.ExtendedParametersField = value;
			}
		}
	}
}

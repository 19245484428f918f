namespace ZenvoNor.Model {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ModelBase", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ResourcePoolSetting))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MachineAccessHistory))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DatastoreSetting))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StorageProfile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DiskVolume))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DiskVolumeDetail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Machine))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LogicalDiskRelation))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.HostDiskInformation))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CustomProperty))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ComputerSystemProfile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ResourceAllocationBase))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CustomSettingProfile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DeviceProfile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NetworkProfile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(TrafficShapingPolicy))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DatastoreFile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ServerGroup))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.ServerGroupDetail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MachineDetail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ServerDefinition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(UserAccount))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Role))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Privilege))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RoleRelation))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ServiceProfile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AccountProfile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FirstLogonCommand))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NetworkCustomDefinition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(IpAddressDefinition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(OrganizedDefinition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(OsCustomDefinition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(OsCustomSetting))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(OsServiceProfile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SmartGroupCondition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PhysicalGroup))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ScenarioImage))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.SoftwareImageDetail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BackupRestoreOptionDetail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DeployHistory))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Scenario))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ScenarioAccessHistory))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.DataAccess.SoftwareDetail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DeployFilePermission))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(InstalledSoftware))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ScenarioAssignment))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ScenarioRelation))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DevicePort))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DiskController))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DomainDefinition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(VirtualNetworkDefinition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Policy))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PolicySetting))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PolicyParameters))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PolicyAction))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Manager))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.ManagementServerInformation))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PartsGroup))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NetworkDevice))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DeviceVlan))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LoadBalancerGroup))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PrivateVlan))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Network))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FirewallSetting))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FirewallProfile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PacketFilteringProfile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(IpAddressPool))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(IpAddressRange))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RouterDefinition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RoutingDefinition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(VirtualTenantNetworkSetting))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(VirtualBridgeDefinition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(VlanDefinition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(VirtualTenantNetwork))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LogicalDeviceInfo))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DeviceRouting))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(VirtualNetworkScope))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(OverlayVlanSetting))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NotSupportedFeature))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PlacementRestrictionDetail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PlacementRestriction))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RestrictionGroup))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(OsServiceSetting))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Protocol))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MachineAccount))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MachineSettings))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ManagementLogHistory))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(AliveMonitoringDefinition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CustomObject))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CustomObjectNode))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(CustomObjectParam))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DependencySetting))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ServerDependency))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ResourcePoolCompound))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ResourcePool))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StoragePool))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Parts))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MonitoringProfile))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MonitoringSetting))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MonitoringThreshold))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DiskPartition))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EventHistory))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.JobDetail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EventAction))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DiskArray))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DiskArrayDetail))]
    public class ModelBase : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid ElementIdField;
        
        private System.Collections.Generic.Dictionary<string, string> ExtendedParametersField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ElementId {
            get {
                return this.ElementIdField;
            }
            set {
                this.ElementIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<string, string> ExtendedParameters {
            get {
                return this.ExtendedParametersField;
            }
            set {
                this.ExtendedParametersField = value;
            }
        }
    }
}

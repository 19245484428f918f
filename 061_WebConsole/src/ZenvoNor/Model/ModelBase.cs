using System;
using System.Diagnostics;
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Represents SVP Data Access base class.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	[DataContract(Name = "ModelBase", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
	[KnownType(typeof(ZenvoNor.DataAccess.SoftwareDetail))]
	[KnownType(typeof(DiskArrayDetail))]
	[KnownType(typeof(Machine))]
	[KnownType(typeof(MachineAccessHistory))]
	[KnownType(typeof(Parts))]
	[KnownType(typeof(DiskPartition))]
	[KnownType(typeof(DatastoreSetting))]
	[KnownType(typeof(StorageProfile))]
	[KnownType(typeof(DiskVolume))]
	[KnownType(typeof(DiskVolumeDetail))]
	[KnownType(typeof(StoragePool))]
	[KnownType(typeof(LogicalDiskRelation))]
	[KnownType( typeof(ZenvoNor.UniversalConnector.HostDiskInformation) )]
	[KnownType(typeof(CustomProperty))]
	[KnownType(typeof(ComputerSystemProfile))]
	[KnownType(typeof(ResourceAllocationBase))]
	[KnownType(typeof(CustomSettingProfile))]
	[KnownType(typeof(DeviceProfile))]
	[KnownType(typeof(NetworkProfile))]
	[KnownType(typeof(TrafficShapingPolicy))]
	[KnownType(typeof(DatastoreFile))]
	[KnownType(typeof(ServerGroup))]
	[KnownType(typeof(ZenvoNor.UniversalConnector.ServerGroupDetail))]
	[KnownType(typeof(MachineDetail))]
	[KnownType(typeof(ServerDefinition))]
	[KnownType(typeof(UserAccount))]
	[KnownType(typeof(Role))]
	[KnownType(typeof(Privilege))]
	[KnownType(typeof(RoleRelation))]
	[KnownType(typeof(ServiceProfile))]
	[KnownType(typeof(AccountProfile))]
	[KnownType(typeof(FirstLogonCommand))]
	[KnownType(typeof(NetworkCustomDefinition))]
	[KnownType(typeof(IpAddressDefinition))]
	[KnownType(typeof(OrganizedDefinition))]
	[KnownType(typeof(OsCustomDefinition))]
	[KnownType(typeof(OsCustomSetting))]
	[KnownType(typeof(OsServiceProfile))]
	[KnownType(typeof(OsServiceSetting))]
	[KnownType(typeof(SmartGroupCondition))]
	[KnownType(typeof(PhysicalGroup))]
	[KnownType(typeof(ScenarioImage))]
	[KnownType(typeof(ZenvoNor.UniversalConnector.SoftwareImageDetail))]
	[KnownType(typeof(BackupRestoreOptionDetail))]
	[KnownType(typeof(DeployHistory))]
	[KnownType(typeof(Scenario))]
	[KnownType(typeof(ScenarioAccessHistory))]
	[DebuggerStepThroughAttribute()]
	[KnownType(typeof(DeployFilePermission))]
	[KnownType(typeof(InstalledSoftware))]
	[KnownType(typeof(ScenarioAssignment))]
	[KnownType(typeof(ScenarioRelation))]
	[KnownType( typeof(DevicePort) )]
	[KnownType(typeof(DiskController))]
	[KnownType(typeof(DomainDefinition))]
	[KnownType(typeof(VirtualNetworkDefinition))]
	[KnownType(typeof(Policy))]
	[KnownType(typeof(PolicySetting))]
	[KnownType(typeof(PolicyParameters))]
	[KnownType(typeof(PolicyAction))]
	[KnownType(typeof(Manager))]
	[KnownType(typeof(ZenvoNor.UniversalConnector.ManagementServerInformation))]
	[KnownType(typeof(PartsGroup))]
	[KnownType(typeof(NetworkDevice))]
	[KnownType(typeof(DeviceVlan))]
	[KnownType(typeof(LoadBalancerGroup))]
	[KnownType(typeof(PrivateVlan))]
	[KnownType(typeof(Network))]
	[KnownType(typeof(FirewallSetting))]
	[KnownType(typeof(FirewallProfile))]
	[KnownType(typeof(PacketFilteringProfile))]
	[KnownType(typeof(IpAddressPool))]
	[KnownType(typeof(IpAddressRange))]
	[KnownType(typeof(RouterDefinition))]
	[KnownType(typeof(RoutingDefinition))]
	[KnownType(typeof(VirtualTenantNetworkSetting))]
	[KnownType(typeof(VirtualBridgeDefinition))]
	[KnownType(typeof(VlanDefinition))]
	[KnownType(typeof(VirtualTenantNetwork))]
	[KnownType(typeof(LogicalDeviceInfo))]
	[KnownType(typeof(DeviceRouting))]
	[KnownType(typeof(VirtualNetworkScope))]
	[KnownType(typeof(OverlayVlanSetting))]
	[KnownType(typeof(NotSupportedFeature))]
	[KnownType(typeof(PlacementRestrictionDetail))]
	[KnownType(typeof(PlacementRestriction))]
	[KnownType(typeof(RestrictionGroup))]
	[KnownType(typeof(Protocol))]
	[KnownType(typeof(MachineAccount))]
	[KnownType(typeof(MachineSettings))]
	[KnownType(typeof(ManagementLogHistory))]
	[KnownType(typeof(AliveMonitoringDefinition))]
	[KnownType(typeof(CustomObject))]
	[KnownType(typeof(CustomObjectNode))]
	[KnownType(typeof(CustomObjectParam))]
	[KnownType(typeof(DependencySetting))]
	[KnownType(typeof(ServerDependency))]
	[KnownType(typeof(ResourcePoolCompound))]
	[KnownType( typeof(ResourcePoolSetting) )]
	[KnownType(typeof(ResourcePool))]
	[KnownType( typeof(MonitoringProfile) )]
	[KnownType( typeof(MonitoringSetting) )]
	[KnownType(typeof(MonitoringThreshold))]
	[KnownType(typeof(EventHistory))]
	[KnownType(typeof(ZenvoNor.UniversalConnector.JobDetail))]
	[KnownType(typeof(EventAction))]
	[KnownType(typeof(DiskArray))]
	public class ModelBase : IExtensibleDataObject
	{
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private System.Guid ElementIdField;

        private System.Collections.Generic.Dictionary<string, string> ExtendedParametersField;

        /// <summary>
        /// Returns and sets an ExtensionDataObject that contains data not currently understood by this version of the data contract.
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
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

        /// <summary>
        /// 識別子を取得または設定します。
        /// </summary>
        [DataMember()]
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

        /// <summary>
        /// 拡張プロパティを取得または設定します。
        /// </summary>
        [DataMember()]
        public System.Collections.Generic.Dictionary<string, string> ExtendedParameters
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

    /// <summary>
    /// ResourcePoolSettingを表します。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "ResourcePoolSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThroughAttribute()]
    public class ResourcePoolSetting : ModelBase
    {
        private System.Guid IdentifierField;

        private System.Guid ResourcePoolCompoundIdField;

        private VcpuAllocationType TypeField;

        private int VcpuAllocationValueField;

        /// <summary>
        /// 識別子を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public System.Guid Identifier
        {
            get
            {
                return this.IdentifierField;
            }
            set
            {
                this.IdentifierField = value;
            }
        }

        /// <summary>
        /// リソースプール情報論理構造識別名を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public System.Guid ResourcePoolCompoundId
        {
            get
            {
                return this.ResourcePoolCompoundIdField;
            }
            set
            {
                this.ResourcePoolCompoundIdField = value;
            }
        }

        /// <summary>
        /// 割り当て方法を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public VcpuAllocationType Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
            }
        }

        /// <summary>
        /// 割り当て値を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public int VcpuAllocationValue
        {
            get
            {
                return this.VcpuAllocationValueField;
            }
            set
            {
                this.VcpuAllocationValueField = value;
            }
        }
    }

    /// <summary>
    /// ResourcePoolを表します。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "ResourcePool", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThroughAttribute()]
    public class ResourcePool : ModelBase
    {
        private string AllocationConditionField;

        private string AllocationUnitsField;

        private long CapacityField;

        private long CurrentlyConsumedField;

        private bool ExcludedField;

        private System.Guid IdentifierField;

        private long MaxConsumableResourceField;

        private long ReservedField;

        private System.Guid ResourcePoolCompoundIdField;

        private ResourceType TypeField;

        private long UsedField;

        /// <summary>
        /// 割当条件を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public string AllocationCondition
        {
            get
            {
                return this.AllocationConditionField;
            }
            set
            {
                this.AllocationConditionField = value;
            }
        }

        /// <summary>
        /// リソース単位を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public string AllocationUnits
        {
            get
            {
                return this.AllocationUnitsField;
            }
            set
            {
                this.AllocationUnitsField = value;
            }
        }

        /// <summary>
        /// リソースサイズ（最大値）を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public long Capacity
        {
            get
            {
                return this.CapacityField;
            }
            set
            {
                this.CapacityField = value;
            }
        }

        /// <summary>
        /// 仮想サーバ使用サイズ総和を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public long CurrentlyConsumed
        {
            get
            {
                return this.CurrentlyConsumedField;
            }
            set
            {
                this.CurrentlyConsumedField = value;
            }
        }

        /// <summary>
        /// 対象外リソースを取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public bool Excluded
        {
            get
            {
                return this.ExcludedField;
            }
            set
            {
                this.ExcludedField = value;
            }
        }

        /// <summary>
        /// 識別子を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public System.Guid Identifier
        {
            get
            {
                return this.IdentifierField;
            }
            set
            {
                this.IdentifierField = value;
            }
        }

        /// <summary>
        /// 最大消費量を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public long MaxConsumableResource
        {
            get
            {
                return this.MaxConsumableResourceField;
            }
            set
            {
                this.MaxConsumableResourceField = value;
            }
        }

        /// <summary>
        /// リザーブサイズを取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public long Reserved
        {
            get
            {
                return this.ReservedField;
            }
            set
            {
                this.ReservedField = value;
            }
        }

        /// <summary>
        /// リソースプール情報論理構造識別名を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public System.Guid ResourcePoolCompoundId
        {
            get
            {
                return this.ResourcePoolCompoundIdField;
            }
            set
            {
                this.ResourcePoolCompoundIdField = value;
            }
        }

        /// <summary>
        /// リソースタイプを取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public ResourceType Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
            }
        }

        /// <summary>
        /// 使用サイズを取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public long Used
        {
            get
            {
                return this.UsedField;
            }
            set
            {
                this.UsedField = value;
            }
        }
    }

    /// <summary>
    /// MonitoringProfileを表します。
    /// </summary>
    [DataContractAttribute(Name = "MonitoringProfile", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    public class MonitoringProfile : ModelBase
    {
        private string DescriptionField;

        private bool EnabledField;

        private System.Guid IdentifierField;

        private MonitoringSetting[] MonitoringSettingsField;

        private string NameField;

        private ResourcePoolType ResourcePoolTypeField;

        private bool TakeOverFlagField;

        private System.Guid TargetIdField;

        private string TenantIdField;

        /// <summary>
        /// 説明を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public string Description
        {
            get
            {
                return this.DescriptionField;
            }
            set
            {
                this.DescriptionField = value;
            }
        }

        /// <summary>
        /// 有効フラグを取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public bool Enabled
        {
            get
            {
                return this.EnabledField;
            }
            set
            {
                this.EnabledField = value;
            }
        }

        /// <summary>
        /// 識別子を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public System.Guid Identifier
        {
            get
            {
                return this.IdentifierField;
            }
            set
            {
                this.IdentifierField = value;
            }
        }

        /// <summary>
        /// 監視項目コレクションを取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public MonitoringSetting[] MonitoringSettings
        {
            get
            {
                return this.MonitoringSettingsField;
            }
            set
            {
                this.MonitoringSettingsField = value;
            }
        }

        /// <summary>
        /// 名前を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }

        /// <summary>
        /// リソースプールタイプを取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public ResourcePoolType ResourcePoolType
        {
            get
            {
                return this.ResourcePoolTypeField;
            }
            set
            {
                this.ResourcePoolTypeField = value;
            }
        }

        /// <summary>
        /// 引き継ぎ対象フラグを取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public bool TakeOverFlag
        {
            get
            {
                return this.TakeOverFlagField;
            }
            set
            {
                this.TakeOverFlagField = value;
            }
        }

        /// <summary>
        /// 監視プロファイルを適用するリソースプール情報の識別名を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public System.Guid TargetId
        {
            get
            {
                return this.TargetIdField;
            }
            set
            {
                this.TargetIdField = value;
            }
        }

        /// <summary>
        /// テナント識別名を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public string TenantId
        {
            get
            {
                return this.TenantIdField;
            }
            set
            {
                this.TenantIdField = value;
            }
        }
    }

    /// <summary>
    /// MonitoringSettingを表します。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "MonitoringSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThroughAttribute()]
    public class MonitoringSetting : ModelBase
    {
        private bool EnabledField;

        private System.Guid IdentifierField;

        private int IntervalField;

        private int MetricIdField;

        private System.Guid MonitoringProfileIdField;

        private MonitoringThreshold[] MonitoringThresholdsField;

        private string NameField;

        /// <summary>
        /// 有効フラグを取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public bool Enabled
        {
            get
            {
                return this.EnabledField;
            }
            set
            {
                this.EnabledField = value;
            }
        }

        /// <summary>
        /// 識別子を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public System.Guid Identifier
        {
            get
            {
                return this.IdentifierField;
            }
            set
            {
                this.IdentifierField = value;
            }
        }

        /// <summary>
        /// 動作間隔を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public int Interval
        {
            get
            {
                return this.IntervalField;
            }
            set
            {
                this.IntervalField = value;
            }
        }

        /// <summary>
        /// 監視項目IDを取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public int MetricId
        {
            get
            {
                return this.MetricIdField;
            }
            set
            {
                this.MetricIdField = value;
            }
        }

        /// <summary>
        /// 監視プロファイルIDを取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public System.Guid MonitoringProfileId
        {
            get
            {
                return this.MonitoringProfileIdField;
            }
            set
            {
                this.MonitoringProfileIdField = value;
            }
        }

        /// <summary>
        /// しきい値リストを取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public MonitoringThreshold[] MonitoringThresholds
        {
            get
            {
                return this.MonitoringThresholdsField;
            }
            set
            {
                this.MonitoringThresholdsField = value;
            }
        }

        /// <summary>
        /// 名前を取得または設定します。
        /// </summary>
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }
    }
}

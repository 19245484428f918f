/*
 * Holds a version number and an untyped list of model objects as the unit that is serialized. The
 * KnownType attributes list the concrete types the data contract serializer may meet inside
 * DataList, and XmlRoot names the root element for XmlSerializer. SetData fills a fresh DataList
 * from either a ModelBase list or an IModelSerializable list, dropping nulls. GetData copies the
 * stored objects into a new typed list. The GetData overload used must match what DataList holds,
 * because each element is cast to that overload's element type during iteration.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections;
using ZenvoNor;


/// <summary>
/// ユーザ配布プログラム用 データシリアライズクラス
/// </summary>
namespace ZenvoNor.Model
{
    //------------------------------------------------------
    // XMLシリアライズクラス Ver3
    //------------------------------------------------------
    [XmlRoot("XmlSerializData")]
    [KnownType(typeof(InstalledSoftware))]
    [KnownType(typeof(VolumeGroup))]
    [KnownType(typeof(DiskPartition))]
    [KnownType(typeof(Sensor))]
    [KnownType(typeof(AccountProfile))]
    [KnownType(typeof(SmartGroupCondition))]
    [KnownType(typeof(OsServiceProfile))]
    [KnownType(typeof(Manager))]
    [KnownType(typeof(OsServiceSetting))]
    [KnownType(typeof(Machine))]
    [KnownType(typeof(PartsGroup))]
    [KnownType(typeof(Parts))]
    [KnownType(typeof(ExtendedParameter))]
    [KnownType(typeof(ManagerRelation))]
    [KnownType(typeof(PhysicalGroupRelation))]
    [KnownType(typeof(PartsGroupRelation))]
    [KnownType(typeof(NicTeaming))]
    [KnownType(typeof(NicTeamingRelation))]
    [KnownType(typeof(ServerGroup))]
    [KnownType(typeof(ServerDefinition))]
    [KnownType(typeof(IpAddressDefinition))]
    [KnownType(typeof(DomainDefinition))]
    [KnownType(typeof(VirtualNetworkDefinition))]
    [KnownType(typeof(NameServerDefinition))]
    [KnownType(typeof(Scenario))]
    [KnownType(typeof(ScenarioImage))]
    [KnownType(typeof(Duplicate))]
    [KnownType(typeof(PolicyRelation))]
    [KnownType(typeof(PoolMachineRelation))]
    [KnownType(typeof(ScenarioRelation))]
    [KnownType(typeof(GroupRelation))]
    [KnownType(typeof(UserAccount))]
    [KnownType(typeof(GeneralParameter))]
    [KnownType(typeof(NetworkDevice))]
    [KnownType(typeof(DevicePort))]
    [KnownType(typeof(DeviceVlan))]
    [KnownType(typeof(DeviceVlanRelation))]
    [KnownType(typeof(PortRelation))]
    [KnownType(typeof(VlanGroup))]
    [KnownType(typeof(LoadBalancerGroup))]
    [KnownType(typeof(NetworkDeviceRelation))]
    [KnownType(typeof(DeviceRouting))]
    [KnownType(typeof(RoutingRelation))]
    [KnownType(typeof(Acl))]
    [KnownType(typeof(AccessControl))]
    [KnownType(typeof(AclRelation))]
    [KnownType(typeof(LoadBalancerGroupRelation))]
    [KnownType(typeof(LinkAggregation))]
    [KnownType(typeof(LinkAggregationRelation))]
    [KnownType(typeof(AccessLink))]
    [KnownType(typeof(DiskArray))]
    [KnownType(typeof(DiskController))]
    [KnownType(typeof(DiskVolume))]
    [KnownType(typeof(DiskPartitionRelation))]
    [KnownType(typeof(DiskControllerRelation))]
    [KnownType(typeof(VolumeGroupRelation))]
    [KnownType(typeof(LogicalDiskRelation))]
    [KnownType(typeof(DiskVolumeRelation))]
    [KnownType(typeof(Policy))]
    [KnownType(typeof(PolicySetting))]
    [KnownType(typeof(PolicyAction))]
    [KnownType(typeof(PolicyParameters))]
    [KnownType(typeof(Tag))]
    [KnownType(typeof(ManagementLogHistory))]
    [KnownType(typeof(EventHistory))]
    [KnownType(typeof(EventAction))]
    [KnownType(typeof(EventActionParameter))]
    [KnownType(typeof(MachineAccount))]
    [KnownType(typeof(Protocol))]
    [KnownType(typeof(PlacementRestriction))]
    [KnownType(typeof(DeployHistory))]
    [KnownType(typeof(ScenarioImageRelation))]
    [KnownType(typeof(ComputerSystemProfile))]
    [KnownType(typeof(NetworkProfile))]
    [KnownType(typeof(StorageProfile))]
    [KnownType(typeof(SensorGroup))]
    [KnownType(typeof(PhysicalGroup))]
    [KnownType(typeof(MachineSettings))]
    [KnownType(typeof(ResourceAllocationBase))]
    [KnownType(typeof(ComputerSystemProfileRelation))]
    [KnownType(typeof(LogicalMachineRelation))]
    [KnownType(typeof(HardwarePartsStatus))]
    [KnownType(typeof(HardwarePartsStatusHistory))]
    [KnownType(typeof(ResourcePoolCompound))]
    [KnownType(typeof(ResourcePool))]
    [KnownType(typeof(ResourcePoolRelation))]
    [KnownType(typeof(ResourcePoolSetting))]
    [KnownType(typeof(DatastoreSetting))]
    [KnownType(typeof(Network))]
    [KnownType(typeof(VlanDefinition))]
    [KnownType(typeof(PrivateVlan))]
    [KnownType(typeof(OperationTarget))]
    [KnownType(typeof(OsCustomDefinition))]
    [KnownType(typeof(NetworkCustomDefinition))]
    [KnownType(typeof(OsCustomSettingRelation))]
    [KnownType(typeof(FirstLogonCommand))]
    [KnownType(typeof(MonitoringProfile))]
    [KnownType(typeof(MonitoringSetting))]
    [KnownType(typeof(Role))]
    [KnownType(typeof(RoleRelation))]
    [KnownType(typeof(Privilege))]
    [KnownType(typeof(PrivilegeRelation))]
    [KnownType(typeof(NotSupportedFeature))]
    [KnownType(typeof(DeviceProfile))]
    [KnownType(typeof(AliveMonitoringDefinition))]
    [KnownType(typeof(OsCustomSetting))]
    [KnownType(typeof(OrganizedDefinition))]
    [KnownType(typeof(IpAddressPool))]
    [KnownType(typeof(IpAddressRange))]
    [KnownType(typeof(ScenarioAccessHistory))]
    [KnownType(typeof(ResourceConsumptionRelation))]
    [KnownType(typeof(ResourceAssignmentRelation))]
    [KnownType(typeof(ServiceProfile))]
    [KnownType(typeof(MachineAccessHistory))]
    [KnownType(typeof(TrafficShapingPolicy))]
    [KnownType(typeof(MonitoringThreshold))]
    [KnownType(typeof(StoragePool))]
    [KnownType(typeof(DatastoreFile))]
    [KnownType(typeof(RestrictionGroup))]
    [KnownType(typeof(MachineConfiguration))]
    [KnownType(typeof(FirewallSetting))]
    [KnownType(typeof(FirewallSettingRelation))]
    [KnownType(typeof(FirewallProfile))]
    [KnownType(typeof(PacketFilteringProfile))]
    [KnownType(typeof(PacketFilteringRule))]
    [KnownType(typeof(AddressTranslationRule))]
    [KnownType(typeof(UserAccountRelation))]
    [KnownType(typeof(RestrictionGroupRelation))]
    [KnownType(typeof(ServerDependency))]
    [KnownType(typeof(MachineRelation))]
    [KnownType(typeof(VirtualTenantNetworkSetting))]
    [KnownType(typeof(VirtualBridgeDefinition))]
    [KnownType(typeof(VirtualTenantNetwork))]
    [KnownType(typeof(DeployImageRelation))]
    [KnownType(typeof(CustomProperty))]
    [KnownType(typeof(DependencySetting))]
    [KnownType(typeof(LogicalDeviceInfo))]
    [KnownType(typeof(DeployFilePermission))]
    [KnownType(typeof(RouterDefinition))]
    [KnownType(typeof(RoutingDefinition))]
    [KnownType(typeof(VirtualNetworkScope))]
    [KnownType(typeof(OverlayVlanSetting))]
    [KnownType(typeof(MachineProfile))]
    [KnownType(typeof(CustomProfile))]

    public class XmlSerializData
    {
        //[旧要素名] MachineGroupDataAccessor.XmlVersion
        [DataMember]
        public int Version;

        // Untyped so it can hold both ModelBase and IModelSerializable objects. Each element is
        // serialized under its runtime type, which is why the class carries the long KnownType
        // list.
        [DataMember]
        public ArrayList DataList;	//対象データ格納リスト

        //処理対象データ格納
        public void SetData(List<ModelBase> pDataList)
        {
            // Replaces any earlier contents instead of appending: calling SetData twice keeps only
            // the second list. A null pDataList throws at the foreach.
            this.DataList = new ArrayList();

            foreach (ModelBase data in pDataList)
            {
                // Nulls are skipped, so a list [a, null, b] stores two items and DataList.Count
                // can be smaller than pDataList.Count.
                if (data != null)
                {
                    this.DataList.Add(data);
                }
            }
        }

        //処理対象データ格納
        public void SetData(List<IModelSerializable> pDataList)
        {
            // Same as the ModelBase overload, but it accepts interface-typed items; it also
            // discards whatever DataList held before.
            this.DataList = new ArrayList();

            foreach (IModelSerializable data in pDataList)
            {
                if (data != null)
                {
                    this.DataList.Add(data);
                }
            }
        }

        //処理対象データ取出し
        public void GetData(out List<ModelBase> rDataList)
        {
            // A new list is built on each call and DataList is left intact, so GetData can be
            // called more than once.
            rDataList = new List<ModelBase>();

            // The foreach casts each element to ModelBase, so an element of another type throws
            // InvalidCastException. A DataList that is still null throws NullReferenceException.
            foreach (ModelBase data in this.DataList)
            {
                // Null elements, for example ones that arrive from deserialized input, are left
                // out of the result.
                if (data != null)
                {
                    rDataList.Add(data);
                }
            }
        }

        //処理対象データ取出し
        public void GetData(out List<IModelSerializable> rDataList)
        {
            rDataList = new List<IModelSerializable>();

            // Each element is cast to IModelSerializable, so any element that does not implement
            // it throws InvalidCastException partway through the loop.
            foreach (IModelSerializable data in this.DataList)
            {
                if (data != null)
                {
                    rDataList.Add(data);
                }
            }
        }
    }
}

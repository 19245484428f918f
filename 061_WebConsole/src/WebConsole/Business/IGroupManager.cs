/*
 * Declares the group-management operations the web console's business layer calls. They cover
 * server groups and their models, resource pools, hosts (server definitions), IP address
 * definitions, machines, load balancer groups, disk and LUN settings, and monitoring settings, all
 * expressed with ZenvoNor model and UniversalConnector types. Most members address their target by
 * Guid, and many calls that act on machines or resources return a string rather than void. The
 * interface holds no state and enforces no call order; any such rule comes from the implementing
 * class.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;

namespace WebConsole.Business
{
    public interface IGroupManager
    {
        /// <summary>
        /// Both disk-setting lookups take the same disk volume id but differ in the second Guid
        /// (hostId here, targetId below), and each returns a single HostDiskInformation; the array
        /// forms are EnumerateServerGroupDiskSetting and EnumerateHostDiskSetting.
        /// </summary>
        ZenvoNor.UniversalConnector.HostDiskInformation GetHostDiskSettingByDiskVolumeId(Guid diskvolumeId, Guid hostId);
        ZenvoNor.UniversalConnector.HostDiskInformation GetServerGroupDiskSettingByDiskVolumeId(Guid diskvolumeId, Guid targetId);
        ZenvoNor.Model.ServerGroupCollection EnumerateGroup();
        /// <summary>
        /// Several enumerations come in pairs, one unfiltered and one taking a ServerGroupType
        /// filter (here, EnumerateGroupTop/ByType and EnumerateSubGroup/ByType).
        /// </summary>
        ZenvoNor.Model.ServerGroupCollection EnumerateGroupByType(ZenvoNor.ServerGroupType type);
        void CreateGroup(ZenvoNor.Model.ServerGroup serverGroup);
        /// <summary>
        /// The default model is passed as a ServerGroup, so in this contract a model and its parent
        /// group share one type.
        /// </summary>
        void CreateGroupAndModel(ZenvoNor.Model.ServerGroup serverGroup, ZenvoNor.Model.ServerGroup defaultModel);
        /// <summary>
        /// The two UpdateGroup overloads differ only by the policyName string; both carry a bool
        /// that, by its name, decides whether the password is also updated.
        /// </summary>
        void UpdateGroup(ZenvoNor.Model.ServerGroup serverGroup, string policyName, bool bUpdatePassword);
        void UpdateGroup(ZenvoNor.Model.ServerGroup serverGroup, bool bUpdatePassword);
        /// <summary>
        /// GetSubResourcePool and EnumerateSubResourcePool have identical signatures. Both return a
        /// Dictionary keyed by ResourcePoolCompound, so a lookup with another instance finds an
        /// entry only if that type's equality treats the two instances as equal.
        /// </summary>
        Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetSubResourcePool(Guid resourcePoolCompoundId);
        /// <summary>
        /// Takes an array of compound ids, so several pools are removed through a single call.
        /// </summary>
        void DeleteResourcePool(Guid[] resourcePoolCompoundIds);
        Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> EnumerateSubResourcePool(Guid resourcePoolCompoundId);
        ZenvoNor.UniversalConnector.VlanDetail[] EnumerateNetworkPool(Guid groupId);
        void UpdateServerGroupAndPolicies(ZenvoNor.UniversalConnector.ServerGroupPolicyDetail groupDetail);
        void DeleteGroup(Guid serverGroupIdentifier);
        /// <summary>
        /// Takes five arguments, three of them Guids in a row (group, machine, server definition)
        /// before the bool and the pool id; swapping Guids still compiles, so argument order
        /// matters.
        /// </summary>
        string AssignResource(Guid serverGroupId, Guid machineIdentifier, Guid serverDefinitionId, bool isInstallSoft, Guid resourcePoolId);
        void RegisterMasterMachine(ZenvoNor.UniversalConnector.RegisterMachineDetail registerMachineDetail);
        ZenvoNor.Model.ServerGroup QueryGroupById(Guid serverGroupIdentifier);
        ZenvoNor.Model.ServerGroupCollection EnumerateGroupTop();
        ZenvoNor.Model.ServerGroupCollection EnumerateGroupTopByType(ZenvoNor.ServerGroupType type);
        ZenvoNor.Model.ServerGroupCollection EnumerateSubGroup(Guid serverGroupIdentifier);
        ZenvoNor.Model.ServerGroupCollection EnumerateSubGroupByType(Guid serverGroupIdentifier,ZenvoNor.ServerGroupType type);
        ZenvoNor.Model.ServerGroupCollection EnumerateTreeSubGroup(Guid serverGroupIdentifier);
        ZenvoNor.Model.MachineCollection EnumerateRunningMachineOfGroup(Guid serverGroupIdentifier);
        ZenvoNor.Model.MachineDetailCollection EnumerateUnusedMachineDetail(Guid serverGroupIdentifier);
        ZenvoNor.Model.MachineDetailCollection EnumeratePoolMachineDetailByServerGroupId(Guid serverGroupIdentifier, Guid resourcePoolId);
        /// <summary>
        /// Pairs with the method above: both take a group id and a resource pool id, and this one
        /// is named for the shared pool.
        /// </summary>
        ZenvoNor.Model.MachineDetailCollection EnumerateSharedPoolMachineDetail(Guid serverGroupIdentifier, Guid resourcePoolId);
        ZenvoNor.Model.ServerGroupCollection EnumeratePoolGroupOfMachine(Guid machineIdentifier);
        ZenvoNor.Model.ServerGroupCollection EnumeratePoolModelOfMachine(Guid machineIdentifier);
        string ResourceToGroupPool(Guid groupIdentifier, Guid[] machineIdentifier);
        /// <summary>
        /// DeleteMachineAtGroup and DeleteMachineToPoolGroup share the same parameter list. The
        /// three bools (poolFlag, IsForceRelease, isLogicalmachine) are positional and of one type,
        /// so a misordered call compiles without error.
        /// </summary>
        string DeleteMachineAtGroup(Guid serverGroupIdentifier, Guid[] machineIdentifier, bool poolFlag, bool IsForceRelease, bool isLogicalmachine);
        /// <summary>
        /// Each KeyValuePair holds two Guids with no names for their roles, so swapping Key and
        /// Value is not caught by the compiler.
        /// </summary>
        string DeleteResourceFromPool(Guid serverGroupIdentifier, KeyValuePair<Guid, Guid>[] targetList);
        string DeleteMachineToPoolGroup(Guid serverGroupIdentifier, Guid[] machineIdentifier, bool poolFlag, bool IsForceRelease, bool isLogicalmachine);
        /// <summary>
        /// Same signature as ILinkManagerManager.CollectAll: no arguments, string result.
        /// </summary>
        string CollectAll();
        ZenvoNor.Model.ServerDefinitionCollection EnumerateUnusedServerDefinitionOfGroup(Guid serverGroupIdentifier);
        ZenvoNor.Model.ServerDefinitionCollection EnumerateServerDefinitionOfGroup(Guid serverGroupIdentifier);
        ZenvoNor.Model.IpAddressDefinitionCollection EnumerateIPAddressDefinitionOfServerDefinition(Guid serverDefinitionId);
        string GetMachinePrimaryMacAddress(Guid machineIdentifier);
        /// <summary>
        /// Unlike its neighbours, this takes a whole Machine object rather than an identifier.
        /// </summary>
        ZenvoNor.Model.IpAddressDefinition GetMonitoringIPAddressDefinitionOfMachine(ZenvoNor.Model.Machine machine);
        /// <summary>
        /// The method is named for a host but its parameter is serverDefIdentifier; CreateHost also
        /// takes a ServerDefinition as its host, so host ids and server definition ids are the same
        /// kind of Guid here.
        /// </summary>
        ZenvoNor.Model.IpAddressDefinition GetPrimaryIPAddressDefinitionByHostId(Guid serverDefIdentifier);
        void DeleteServerDefinition(Guid serverDefinitionGuid);
        ZenvoNor.Model.ServerDefinition QueryServerDefinitionById(Guid serverDefinitionIdentifier);
        void CreateServerDefinition(Guid serverGroupId, ZenvoNor.Model.ServerDefinition serverDefinition);
        /// <summary>
        /// One ServerDefinition, one IpAddressDefinition and one tag are passed together with
        /// hostCount, so a single call describes a batch of hosts that share these inputs.
        /// </summary>
        void CreateHost(Guid groupId, ZenvoNor.Model.ServerDefinition host, int hostCount, ZenvoNor.Model.IpAddressDefinition ipAddressDefinition, string tag);
        void UpdateServerDefinition(ZenvoNor.Model.ServerDefinition serverDefinition, bool updatePassword);
        string GetTagByHostId(System.Guid hostIdentifier);
        void SetTagByHostId(System.Guid hostIdentifier, string tag);
        /// <summary>
        /// DeleteIPAddressDefinitionById and DeleteIPAddressDefinition have the same signature, a
        /// single definition Guid and a void result.
        /// </summary>
        void DeleteIPAddressDefinitionById(Guid iPAddressDefinitionIdentifier);
        void CreateIPAddressDefinition(Guid serverDefinitionIdentifier, ZenvoNor.Model.IpAddressDefinition ipAddressDefinition);
        void UpdateIPAddressDefinition(ZenvoNor.Model.IpAddressDefinition ipAddressDefinition);
        void DeleteIPAddressDefinition(Guid iPAddressDefinitionIdentifier);
        ZenvoNor.Model.IpAddressDefinition QueryIPAddressDefinitionById(Guid iPAddressDefinitionIdentifier);
        ZenvoNor.Model.Machine GetMachineOfServerDefinition(Guid serverDefinitionIdentifier);
        ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByLoadBalancerGroupId(Guid lbGroupIdentifier);
        ZenvoNor.Model.LoadBalancerGroupCollection EnumerateLoadBalancerGroupByServerGroupId(Guid serverGroupIdentifier);
        ZenvoNor.Model.LoadBalancerGroup QueryLoadBalancerGroup(Guid loadBalancerGroupIdentifier);
        ZenvoNor.Model.LoadBalancerGroupCollection EnumerateLoadBalancerGroup();
        /// <summary>
        /// Takes the full array of load balancer group ids for one server group in one call.
        /// </summary>
        void UpdateServerGroupLoadBalancerGroupSetting(Guid serverGroupIdentifier, Guid[] loadBalancerGroupIdentifierList);
        ZenvoNor.Model.DiskArray GetDiskArrayOfDiskVolume(ZenvoNor.Model.DiskVolume diskVolume);
        string ChangeResourceGroup(Guid sourceServerGroupIdentifier, Guid destnationServerGroupIdentifier, Guid machineIdentifier);
        string ResetHardwareStatus(Guid[] machineIdentifier);
        string ResetExecuteStatus(Guid[] machineIdentifier);
        /// <summary>
        /// Unlike the other machine operations, which return a string, this returns an array of
        /// Guids.
        /// </summary>
        Guid[] SetMaintenanceMode(Guid[] machineIdentifier, MaintenanceStatus maintenanceStatus);
        string TakeOverMachine(Guid sourceMachineId, Guid destinationMachineId);
        ZenvoNor.Model.PolicyCollection EnumeratePolicyOfGroup(Guid serverGroupIdentifier);
        /// <summary>
        /// MoveTreeNode and MoveTreeNodes differ only in taking one target or an array; both take a
        /// ViewType that selects which tree the ids belong to.
        /// </summary>
        void MoveTreeNode(ZenvoNor.DataAccess.ViewType viewType, Guid targetIdentifier, Guid destinationIdentifier);
        ZenvoNor.Model.PhysicalGroupCollection EnumerateDataCenterOfVirtualCenterId(Guid virtualCenterIdentifier);
        ZenvoNor.Model.VirtualNetworkDefinitionCollection GetVirtualNetworkDefinition(Guid groupIdentifier);
        void SetVirtualNetworkDefinitionToGroup(Guid groupIdentifier, ZenvoNor.Model.VirtualNetworkDefinitionCollection virtualNetworkList);
        ZenvoNor.Model.PolicyCollection EnumeratePolicy();
        ZenvoNor.Model.Policy GetPolicyOfGroup(Guid serverGroupIdentifier);
        ZenvoNor.Model.ManagerCollection EnumerateManagerByManagerId(Guid managerIdentifier);
        ZenvoNor.UniversalConnector.HostDiskInformation[] EnumerateServerGroupDiskSetting(Guid groupIdentifier);
        ZenvoNor.UniversalConnector.HostDiskInformation[] EnumerateHostDiskSetting(Guid hostIdentifier, Guid modelIdentifier);
        void UpdateServerGroupDiskSetting(Guid serverGroupId, ZenvoNor.UniversalConnector.HostDiskInformation[] hostDiskInformationList);
        void UpdateHostDiskSetting(Guid hostIdentifier, ZenvoNor.UniversalConnector.HostDiskInformation[] hostDiskInformationList);
        /// <summary>
        /// Options travel as a string-to-string dictionary, so the compiler does not check key
        /// names or value formats; the same applies to SetEsmproSettingsToGroup.
        /// </summary>
        void SetOptimizedPlacement(Guid groupIdentifier, Dictionary<string, string> optimizationOption);
        ZenvoNor.Model.MachineCollection EnumerateVMServerOfVMModel(Guid hostIdentifier, Guid vmModelGroupIdentifier, Guid resourcePoolId);
        Dictionary<ZenvoNor.Model.ServerDefinition, ZenvoNor.Model.MachineDetail> EnumerateHostDetailByGroupId(Guid groupIdentifier);
        void MoveTreeNodes(ZenvoNor.DataAccess.ViewType viewType, Guid[] targetIdentifiers, Guid destinationIdentifier);
        void MoveHost(Guid[] hostIds, Guid destinationModelId);
        void SetEsmproSettingsToGroup(Guid groupIdentifier, Dictionary<string, string> esmproSettings);
        ZenvoNor.UniversalConnector.GroupConfigInfo GetGroupConfigInfoByGroupId(Guid groupId);
        ZenvoNor.UniversalConnector.ModelGroupConfigInfo[] EnumerateModelGroupConfigInfoByGroupId(Guid groupId);
        ZenvoNor.UniversalConnector.HostConfigInfo[] EnumerateHostConfigInfoByGroupId(Guid groupId);
        ZenvoNor.Model.ServerDefinition[] QueryHosts(Guid[] hostIdentifiers);
        /// <summary>
        /// ReconstructMachine, RevertMachine, ApplyMachineProfile and ModifyRunningMachine share a
        /// Guid[] of machines and a string-to-int info dictionary; the first two and
        /// ModifyRunningMachine return a string, while ApplyMachineProfile returns void.
        /// </summary>
        string ReconstructMachine(Guid[] machineIds, Dictionary<string, int> info);
        string RevertMachine(Guid[] machineIds, Dictionary<string, int> info);
        void ApplyMachineProfile(Guid[] machineIds, Dictionary<string, int> info);
        /// <summary>
        /// The sharedPool flag picks between the two pool kinds seen in
        /// EnumeratePoolMachineDetailByServerGroupId and EnumerateSharedPoolMachineDetail.
        /// </summary>
        void UpdateRunningMachineToPool(Guid serverGroupIdentifier, Guid machineId, bool sharedPool);
        /// <summary>
        /// Create, update and get calls for pools and sub-pools all return the same
        /// ResourcePoolCompound-to-ServerGroup dictionary shape as GetSubResourcePool.
        /// </summary>
        Dictionary<ResourcePoolCompound, ServerGroup> CreateResourcePool(Guid groupId, ResourcePoolCompound resourcePoolCompound, Guid selectedGroupId);
        Dictionary<ResourcePoolCompound, ServerGroup> UpdateResourcePool(ResourcePoolCompound resourcePoolCompound, Guid selectedGroupId);
        Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePool(Guid groupId);
        Dictionary<ResourcePoolCompound, ServerGroup> GetResourcePoolMaxAllocatable(Guid id);
        /// <summary>
        /// The isSync flag is passed through with the group id; the contract gives it no other
        /// meaning.
        /// </summary>
        ZenvoNor.UniversalConnector.ResourcePoolSummary GetResourcePoolSummary(Guid groupId, bool isSync);
        /// <summary>
        /// Takes the parent pool id first and the target group id last; both are Guids, so their
        /// order is not checked by the compiler.
        /// </summary>
        Dictionary<ResourcePoolCompound, ServerGroup> CreateSubResourcePool(Guid parentId, ResourcePoolCompound resourcePoolCompound, Guid targetGroupId);
        ZenvoNor.Model.ServerGroup[] EnumurateResourcePoolAllocatableGroup(Guid resourcePoolCompoundId);
        Dictionary<ResourcePoolCompound, ServerGroup> UpdateSubResourcePool(ResourcePoolCompound subResourcePoolCompound, Guid targetGroupId);
        ZenvoNor.UniversalConnector.DatastoreDetail[] EnumerateStoragePool(Guid groupId);
        void ConnectNetworkSettingToGroup(Guid groupId, ZenvoNor.Model.NetworkSetting[] networkSettings);
        void DisconnectNetworkSettingFromGroup(Guid groupId, ZenvoNor.Model.NetworkSetting[] networkSettings);
        /// <summary>
        /// Combines a ModifyMachineType selector with the same machine array and info dictionary
        /// used by ReconstructMachine.
        /// </summary>
        string ModifyRunningMachine(Guid[] machineIds, ModifyMachineType machineType, Dictionary<string, int> info);
        AliveMonitoringDefinition GetAliveMonitoringDefinition(Guid targetId, Guid modelId);
        /// <summary>
        /// Returns an AliveMonitoringDefinition rather than void; SetMonitoringProfile and
        /// UpdateLunSetting follow the same pattern of returning the type they take.
        /// </summary>
        AliveMonitoringDefinition UpdateAliveMonitoringDefinition(AliveMonitoringDefinition def);
        /// <summary>
        /// The ElementType argument says what kind of element the Guid refers to.
        /// </summary>
        MonitoringProfile GetMonitoringProfile(ElementType type, Guid serverId);
        MonitoringProfile SetMonitoringProfile(ElementType type, Guid targetId, MonitoringProfile monitorProfile);
        /// <summary>
        /// The isCategoryCreate flag is the only difference from
        /// EnumerateAssignAvailableResourcePool's parameters.
        /// </summary>
        ResourcePoolCompound[] EnumerateAvailableResourcePool(Guid groupId, bool isCategoryCreate);
        Dictionary<ResourcePoolCompound, EstimatedAllocation[]> EnumerateResourcePoolwithEstimated(Guid groupId);
        ZenvoNor.Model.RegularAliveMonitoringConfiguration GetRegularAliveMonitoringConfiguration();
        ResourcePoolCompound[] EnumerateAssignAvailableResourcePool(System.Guid groupId);
        MachineProfile[] EnumerateNamedMachineProfileWithEstimated(Guid groupId, Guid resourcePoolId);
        ServerGroup GetOrganizationGroup(Guid groupId);
        LunSummary[] EnumerateLunSummary(System.Guid targetId);
        LunSetting UpdateLunSetting(LunSetting updateLun);
        LunSetting[] EnumerateLunSetting(System.Guid targetId);
        ZenvoNor.UniversalConnector.ServerGroupDetail[] EnumerateSubGroupAllByType(System.Guid categoryIdentifier, ServerGroupType type);
        /// <summary>
        /// CanChangeGroupType and CheckOperationAuthority are pure yes/no queries with no out
        /// parameters.
        /// </summary>
        bool CanChangeGroupType(Guid groupIdentifier);
        bool CheckOperationAuthority(ZenvoNor.UniversalConnector.PrivilegeKeyword[] keywordList);
        /// <summary>
        /// This is the only group lookup keyed by a path string instead of a Guid.
        /// </summary>
        ZenvoNor.Model.ServerGroup GetCategoryOrModelByPath(string fullPath);
        Dictionary<ResourceType, ResourceSummaryThreshold> GetResourceSummaryThreshold(Guid targetId);
        ServerGroup GetTopGroup(Guid groupId);
    }
}

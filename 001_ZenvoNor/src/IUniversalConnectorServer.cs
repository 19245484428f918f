// The WCF service contract that UniversalConnectorServerClient (this part) calls and
// ZenvoNor.UniversalConnector.UniversalConnectorServer (053) serves. The tree had no copy of it; it is
// written from the client's forwarding calls, one operation each, with the client's signatures.
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IUniversalConnectorServer")]
public interface IUniversalConnectorServer
{
    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetailCollection EnumerateUnusedMachineDetail(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByVMServerMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineCollection EnumerateVMServerByGroupInfo(System.Guid hostIdentifier, System.Guid vmModelGroupIdentifier, System.Guid resourcePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetailCollection EnumerateDeletableMachineDetail();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByManagedStatus(ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetail GetVMServerMachineByVMMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string GetVMServerNameByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PartsCollection EnumeratePartsByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PartsCollection EnumeratePartsByMachineIdAndType(System.Guid machineIdentifier, ZenvoNor.PartsType partsType);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PartsCollection EnumerateUnusedPartsByType(ZenvoNor.PartsType partsType);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateMachineNetworkSetting(System.Guid machineIdentifier, ZenvoNor.Model.Parts partsNic, System.Guid devicePortIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateMachineStorageSetting(System.Guid machineIdentifier, ZenvoNor.Model.Parts partsHba);

    [System.ServiceModel.OperationContractAttribute()]
    void DeletePartsByMachineId(System.Guid machineIdentifier, System.Guid[] partsIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.PartsGroup, ZenvoNor.Model.Parts> GetMachineSocketInfo(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateNetworkDevice(ZenvoNor.Model.NetworkDevice[] networkDevice, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkDeviceCollection QueryNetworkDevice(System.Guid[] networkDeviceIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDevice();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByManagerId(System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByLoadBalancerGroupId(System.Guid loadBalancerGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByMachineIdAndType(System.Guid machineIdentifier, ZenvoNor.NetworkDeviceType networkDeviceType);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateVLAN(ZenvoNor.Model.DeviceVlan deviceVlan, ZenvoNor.Model.DevicePort[] portList, System.Guid switchIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdateVLAN(ZenvoNor.Model.DeviceVlan deviceVlan, ZenvoNor.Model.DevicePort[] portList, System.Guid switchIdentifier, ZenvoNor.Model.TrafficShapingPolicy trafficshappingPolicy);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteVLAN(System.Guid[] deviceVlanIdentifierList, System.Guid switchIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DeviceVlan QueryVLAN(System.Guid vLANIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DeviceVlanCollection EnumerateVLANBySwitchId(System.Guid switchIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    ZenvoNor.Model.DeviceVlanCollection EnumerateDeviceVlanByVMServerId(System.Guid vmsMachineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DevicePortCollection EnumerateDevicePortByVlanId(System.Guid deviceVlanIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DevicePortCollection EnumerateDevicePortBySwitchId(System.Guid switchIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DevicePortCollection EnumerateDevicePortByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DevicePortCollection EnumerateUnusedDevicePortBySwitchId(System.Guid switchIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DevicePortCollection EnumerateDevicePortByPartsId(System.Guid partsIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateLoadBalancerGroup(ZenvoNor.Model.LoadBalancerGroup loadBalancerGroup, System.Guid loadBalancerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateLoadBalancerGroup(ZenvoNor.Model.LoadBalancerGroup loadBalancerGroup, System.Guid loadBalancerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteLoadBalancerGroup(System.Guid[] loadBalancerGroupIdentifierList, System.Guid loadBalancerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.LoadBalancerGroup QueryLoadBalancerGroup(System.Guid loadBalancerGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.LoadBalancerGroupCollection EnumerateLoadBalancerGroupByLoadBalancerId(System.Guid loadBalancerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.LoadBalancerGroupCollection EnumerateLoadBalancerGroupByServerGroupId(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateServerGroupLoadBalancerGroupSetting(System.Guid serverGroupIdentifier, System.Guid[] loadBalancerGroupIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.LoadBalancerGroupCollection EnumerateLoadBalancerGroup();

    [System.ServiceModel.OperationContractAttribute()]
    void CreateGroup(ZenvoNor.Model.ServerGroup serverGroup);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateGroupAndPolicy(ZenvoNor.Model.ServerGroup serverGroup, string policyName, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateGroup(ZenvoNor.Model.ServerGroup serverGroup, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    void SetPolicyToGroup(System.Guid groupIdentifier, string policyName);

    [System.ServiceModel.OperationContractAttribute()]
    void SetPoliciesToGroup(System.Guid groupIdentifier, string[] policyNameList);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteGroup(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroup QueryGroup(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.PortDetail[] EnumeratePortDetailByNetworkDeviceId(System.Guid networkDeviceId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PrivateVlan[] EnumeratePrivateVlanBydvSwitchId(System.Guid dvSwitchId);

    [System.ServiceModel.OperationContractAttribute()]
    string CreatePrivateVlan(ZenvoNor.Model.PrivateVlan privateVlan, System.Guid dvSwitchId);

    [System.ServiceModel.OperationContractAttribute()]
    string DeletePrivateVlan(System.Guid[] privateVlanIds, System.Guid dvSwitchId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PrivateVlan QueryPrivateVlan(System.Guid privateVlanId);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdatePrivateVlan(ZenvoNor.Model.PrivateVlan privateVlan);

    [System.ServiceModel.OperationContractAttribute()]
    string DisconnectVlanPort(System.Guid vlanId, System.Guid[] devicePortIds);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.NetworkDevice, ZenvoNor.UniversalConnector.PortDetail[]> EnumeratePortDetailWithNetworkDeviceByVlanId(System.Guid vlanId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.PortDetail QueryPortDetail(System.Guid devicePortId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Network[] EnumerateNetwork();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Network[] EnumerateAvailableNetwork(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkSetting[] EnumerateNetworkSetting();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkSetting QueryNetworkSetting(System.Guid networkId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkSetting QueryNetworkSettingInfo(System.Guid networkId, bool isSync);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkSetting CreateNetworkSetting(ZenvoNor.Model.NetworkSetting networkSetting, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkSetting UpdateNetworkSetting(ZenvoNor.Model.NetworkSetting networkSetting, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteNetwork(System.Guid[] networkIds);

    [System.ServiceModel.OperationContractAttribute()]
    string GetTagByNetworkId(System.Guid networkId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerGroup, ZenvoNor.UniversalConnector.VlanDetail[]> EnumerateVlanDetailSettingByNetworkId(System.Guid networkId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.VlanDetail[] EnumerateVlanDetailByVMServerId(System.Guid vmsMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkDevice[] EnumerateVirtualSwitchByVMServerId(System.Guid vmsMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkDevice[] EnumerateDistributedVirtualSwitchByDataCenterId(System.Guid dataCenterId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NetworkSetting[] EnumerateNetworkSettingByGroupId(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    void ConnectNetworkSettingToGroup(System.Guid groupId, ZenvoNor.Model.NetworkSetting[] networkSettings);

    [System.ServiceModel.OperationContractAttribute()]
    void DisconnectNetworkSettingFromGroup(System.Guid groupId, ZenvoNor.Model.NetworkSetting[] networkSettings);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<ZenvoNor.Model.NetworkDevice, ZenvoNor.UniversalConnector.PortDetail[]>> GetDifferencePortInfo(System.Guid vlanId, System.Guid[] devicePortIds);

    [System.ServiceModel.OperationContractAttribute()]
    string DisconnectPortFromVlan(System.Guid portId, System.Guid[] vlanIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.VlanDetail[] EnumerateNetworkPool(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    string[] EnumeratePortGroupNameByGroupInfo(System.Guid vmModelGroupId, System.Guid hostId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.NetworkType, string[]> EnumerateVirtualNetworkNameByGroupInfo(System.Guid groupId, System.Guid hostId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DeviceVlan[] EnumerateDeviceVlanByManagerId(System.Guid managerId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.TrafficShapingPolicy[] EnumerateTrafficShapingPolicyByVlanId(System.Guid vlanId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.LBRealServer[] EnumerateLBRealServer(System.Guid targetLbGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    string ReleaseLBRealServer(System.Guid lbGroupId, System.Guid[] targetIdList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.NetworkDetail[] EnumerateNetworkDetail(System.Guid groupId, bool isSync);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VlanSetting[] EnumerateUsedVlanInfo();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.IpAddressDetail QueryIpAddressDetailById(System.Guid ipAddressPoolId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.FirewallSetting QueryFirewallSetting(System.Guid firewallSettingId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.FirewallProfile QueryFirewallProfile(System.Guid firewallProfileId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.FirewallProfile[] EnumerateFirewallProfile();

    [System.ServiceModel.OperationContractAttribute()]
    string CollectFirewall();

    [System.ServiceModel.OperationContractAttribute()]
    void CreateFirewall(ZenvoNor.Model.NetworkDevice networkDevice);

    [System.ServiceModel.OperationContractAttribute()]
    void ReleaseFirewall(System.Guid[] networkDeviceIds);

    [System.ServiceModel.OperationContractAttribute()]
    object CreateFirewallProfile(ZenvoNor.Model.FirewallProfile firewallProfile);

    [System.ServiceModel.OperationContractAttribute()]
    object DeleteFirewallProfile(System.Guid[] firewallProfileIds);

    [System.ServiceModel.OperationContractAttribute()]
    object UpdateFirewallProfile(ZenvoNor.Model.FirewallProfile firewallProfile);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdateFirewallSettingStatus(System.Guid networkId);

    [System.ServiceModel.OperationContractAttribute()]
    string ReapplyFirewallSetting(System.Guid networkId);

    [System.ServiceModel.OperationContractAttribute()]
    string ApplyVirtualTenantNetwork(System.Guid networkId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualTenantNetwork[] EnumerateVirtualTenantNetwork();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualTenantNetwork[] EnumerateVirtualTenantNetworkByControllerId(System.Guid controllerId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualTenantNetworkInfo[] EnumerateVirtualTenantNetworkInfo();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualTenantNetworkInfo[] EnumerateVirtualTenantNetworkInfoByControllerId(System.Guid controllerId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualTenantNetworkInfo GetVirtualTenantNetworkInfo(System.Guid vtnId);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteVirtualTenantNetwork(System.Guid[] targetIds, ZenvoNor.NetworkNodeType type);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualNetworkScope[] EnumerateVxlanScope(System.Guid serverId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualNetworkScope[] EnumerateVxlanScopeInfo(System.Guid serverId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualNetworkScope QueryVirtualNetworkScope(System.Guid scopeId);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateVxlan(ZenvoNor.Model.OverlayVlanSetting vxlanSetting);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteVxlan(System.Guid vxlanId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UserAccountType LogOn(string userName, string password, string clientInformation);

    [System.ServiceModel.OperationContractAttribute()]
    void LogOff();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.License GetLicenseSummary();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.License[] EnumerateLicense();

    [System.ServiceModel.OperationContractAttribute()]
    void AddLicense(string licenseKey);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteLicense(string licenseKey);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateUserAccount(ZenvoNor.Model.UserAccount userAccount, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UserAccountType>> roles, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.UserAccount QueryUserAccount(System.Guid userAccountIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateRoleInfo(ZenvoNor.UniversalConnector.RoleInfo roleInfo);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateRoleInfo(ZenvoNor.UniversalConnector.RoleInfo roleInfo);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleInfo QueryRoleInfo(System.Guid roleInfoIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteRoleInfo(System.Guid[] roleInfoIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleInfo[] EnumerateRoleInfo();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleInfo[] EnumerateRoleInfoByUserAccountId(System.Guid userAccountIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleInfo[] EnumerateUnusedRoleInfoByUserAccountId(System.Guid userAccountIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleInfo[] EnumerateRoleInfoByGroupId(System.Guid groupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleInfo[] EnumerateUnusedRoleInfoByGroupId(System.Guid groupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void SetRoleInfoToUser(System.Guid userAccountIdentifier, System.Guid[] roleInfoIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void SetRoleInfoToGroup(System.Guid groupIdentifier, System.Guid[] roleInfoIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroupCollection EnumerateGroupByRoleInfoId(System.Guid roleInfoIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<string, string> EnumerateEnvironmentSettings();

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateEnvironmentSettings(System.Collections.Generic.Dictionary<string, string> settings);

    [System.ServiceModel.OperationContractAttribute()]
    void SendTestMail(System.Collections.Generic.Dictionary<string, string> settings);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateManager(ZenvoNor.Model.Manager manager, System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdateManager(ZenvoNor.Model.Manager manager, System.Guid managerIdentifier, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Machine GetPhysicalMachine(System.Guid logicalMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Machine GetLogicalMachine(System.Guid physicalMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Machine[] EnumerateLogicalMachine();

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.MachineDetail, ZenvoNor.Model.MachineDetail> EnumerateLogicalMachineDetail();

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.MachineDetail, ZenvoNor.Model.MachineDetail> GetLogicalMachineDetail(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteRunningVirtualMachines(System.Guid groupId, System.Guid[] hostIdList, bool deleteDisk);

    [System.ServiceModel.OperationContractAttribute()]
    string CopyVirtualMachine(ZenvoNor.Model.Machine copyMahine, System.Guid sourceMachineId, System.Guid vmsMachineId, System.Guid datastoreId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailByDiskVolumeId(System.Guid diskvolumeId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomProfile GetHostProfile(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomProfile SetHostProfile(ZenvoNor.ElementType type, System.Guid targetId, ZenvoNor.Model.CustomProfile hostProfile, System.Collections.Generic.Dictionary<string, bool> updatePasswords);

    [System.ServiceModel.OperationContractAttribute()]
    void ControlFeature(System.Guid machineIdentifier, ZenvoNor.TALTANORSupportFeatures funcValue, bool enable);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.NotSupportedFeature[] GetDisabledFeature(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    string ComprehensiveDiagnosisHardwarePartsStatus(System.Guid machineId, bool isFlagForHWStutas);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomProfile[] EnumerateHostProfile();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomProfile[] EnumerateReferenceHostProfile(System.Guid targetId, ZenvoNor.ElementType targetType);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateBmcAliveMonitoringConfiguration(ZenvoNor.Model.BmcAliveMonitoringConfiguration conf);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.AliveMonitoringDefinition UpdateAliveMonitoringDefinition(ZenvoNor.Model.AliveMonitoringDefinition def);

    [System.ServiceModel.OperationContractAttribute()]
    System.IO.Stream GetConsoleThumbnailImage(System.Guid machineIdentifier, int width, int height, bool refresh);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateCustomObject(ZenvoNor.UniversalConnector.CreateCustomObjectSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteCustomObject(ZenvoNor.UniversalConnector.DeleteCustomObjectSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomObject[] FetchCustomObject(ZenvoNor.UniversalConnector.FetchCustomObjectSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    string ChangeObjectStatus(System.Guid[] targetIds, ZenvoNor.ElementType type, string[] mode);

    [System.ServiceModel.OperationContractAttribute()]
    string ResetObjectHardwareStatus(System.Guid[] targetIds, ZenvoNor.ElementType type);

    [System.ServiceModel.OperationContractAttribute()]
    string ConnectTargetResource(System.Guid customObjectId, System.Guid resourceId, ZenvoNor.ElementType type, ZenvoNor.ObjectDirection direction);

    [System.ServiceModel.OperationContractAttribute()]
    string DisconnectTargetResource(System.Guid customObjectId, System.Guid[] resourceIds);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdateObject(System.Guid targetId, ZenvoNor.ElementType type, ZenvoNor.Model.CustomObject co, bool isPolicyUpdate);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomObject[] EnumerateCustomObject();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomObject[] EnumerateCustomObjectAll();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.CustomObjectDetail[] EnumerateCustomObjectDetail();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.CustomObjectDetail QueryCustomObjectDetail(System.Guid customObjectId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.CustomObjectNodeDetail QueryCustomObjectNodeDetail(System.Guid nodeId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PolicyCollection EnumeratePolicyOfTarget(System.Guid targetId, ZenvoNor.ElementType type);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateObjectByXml(ZenvoNor.UniversalConnector.UpdateObjectByXmlSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomProperty[] EnumerateCustomProperty(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomProperty[] EnumerateCustomPropertyByType(System.Guid targetId, ZenvoNor.CustomPropertyType type);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomProperty[] EnumerateCustomPropertyOfVirtualMachine(System.Guid vmId);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateCustomProperty(ZenvoNor.Model.CustomProperty[] customPropertyList);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateDependencySetting(ZenvoNor.Model.DependencySetting dependencySetting);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteDependencySetting(System.Guid[] dependencySettingIds);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateDependencySetting(ZenvoNor.Model.DependencySetting dependencySetting);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DependencySetting GetDependencySetting(System.Guid dependencySettingId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DependencySetting[] EnumerateDependencySetting();

    [System.ServiceModel.OperationContractAttribute()]
    void CreateServerDependency(ZenvoNor.Model.ServerDependency[] serverDependencies);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteServerDependency(System.Guid[] serverDependencyIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerDependency[] EnumerateServerDependency(System.Guid dependencySettingId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.EventHistory[] EnumerateEventHistory(System.DateTime baseDate, int index, ZenvoNor.Model.EventFilter[] filterList, System.Guid[] identifierList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.EventAction[] EnumerateEventActionByEventHistoryId(System.Guid eventHistoryIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ManagementLogHistory[] EnumerateLogHistoryByEventNumber(ZenvoNor.EventHistoryLevel level, string eventNumber);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ManagementLogHistory[] EnumerateLogHistoryByJobNumber(ZenvoNor.EventHistoryLevel level, System.Collections.Generic.KeyValuePair<int, int>[] jobNumber);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateEventConfirmed(System.Collections.Generic.KeyValuePair<System.Guid, bool>[] confirmed);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.EventHistory GetEventHistoryByEventNumber(string eventNumber);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ManagementLogHistory[] EnumerateLogHistoryByModel(System.Guid identifier, string name, ZenvoNor.ElementType type, System.Guid baseId, bool periodFlag, int maxCount, ZenvoNor.EventHistoryLevel level);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.JobDetail[] EnumerateJobHistoryByModel(System.Guid identifier, string name, ZenvoNor.ElementType type, System.Guid baseId, bool periodFlag, int maxCount);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.UniversalConnector.EventInfo, ZenvoNor.DisableEventType> EnumerateDisableEvents();

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateDisableEvent(ZenvoNor.UniversalConnector.EventInfo[] providerEventList, ZenvoNor.DisableEventType type);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateDisableEventByNumber(string[] eventNumberList, ZenvoNor.DisableEventType type);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteDisableEvent(ZenvoNor.UniversalConnector.EventInfo[] providerEventList);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.EventHistory[]> EnumerateStatusErrorEventByTargetId(System.Guid[] targetIds, ZenvoNor.StatusType statusType);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.EventHistory[] EnumerateEventHistoryOfTarget(System.Guid targetId, ZenvoNor.ElementType type);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomProfile CreateHostProfile(ZenvoNor.Model.CustomProfile hostProfile, System.Collections.Generic.Dictionary<string, bool> updatePasswords);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteHostProfile(System.Guid[] hostProfileIdList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomProfile UpdateHostProfile(ZenvoNor.Model.CustomProfile hostProfile, System.Collections.Generic.Dictionary<string, bool> updatePasswords);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineProfile[] EnumerateNamedMachineProfile();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineProfile CreateNamedMachineProfile(ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteNamedMachineProfile(System.Guid[] machineProfileIdList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineProfile UpdateNamedMachineProfile(ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineProfileSetting[] EnumerateReferenceMachineProfile();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineProfile GetNamedMachineProfileById(System.Guid namedMachineProfileId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineProfileSetting[] EnumerateReferenceMachineProfileByTargetId(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.IpAddressDefinition[] EnumerateIPAddressInfoByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string RebootMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string RebootMachineWithInfo(System.Guid[] machineIdentifierList, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    string SuspendMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string StartupMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string StartupMachineWithInfo(System.Guid[] machineIdentifierList, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    string ShutdownMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PlacementRestrictionDetail[] EnumerateLegacyRestriction(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.PlacementRestriction, ZenvoNor.OptimalPlacement.RestrictionErrorType> VerifyPlacementRestriction(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.RestrictionGroup[] EnumerateRestrictionGroup(System.Guid parentId, ZenvoNor.RestrictionGroupType type);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.RestrictionGroup GetRestrictionGroupById(System.Guid restGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerDefinition[] EnumerateServerDefinitionByRestrictionGroup(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    object SetRestrictionGroup(System.Guid id, System.Guid parentId, string name, System.Guid[] members);

    [System.ServiceModel.OperationContractAttribute()]
    object DeleteRestrictionGroup(System.Guid id);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.RestrictionType> SelectRestrictionGroupWithVMRelation(System.Guid groupId, ZenvoNor.Model.RestrictionGroup[] restrictionGroups);

    [System.ServiceModel.OperationContractAttribute()]
    object SetPlacementRestriction(ZenvoNor.Model.PlacementRestriction restriction);

    [System.ServiceModel.OperationContractAttribute()]
    object DeletePlacementRestriction(System.Guid[] placementRestrictionIds);

    [System.ServiceModel.OperationContractAttribute()]
    object DeletePlacementRestrictionByGroupId(System.Guid groupId, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    object SetHomePosition(System.Guid groupId, System.Guid sourceId, System.Guid targetId, string keyword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerDefinition, ZenvoNor.Model.ServerDefinition> ShowHomePosition(System.Guid groupId, string keyword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    string[] ShowHomePositionKeys(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    object DeleteHomePosition(System.Guid groupId, System.Guid hostId, string keyword);

    [System.ServiceModel.OperationContractAttribute()]
    string ApplyHomePosition(System.Guid groupId, System.Guid targetId, string keyword);

    [System.ServiceModel.OperationContractAttribute()]
    System.Guid[] EnumerateMachineIdBySmartGroupPath(string groupPath, string smartGroupPath);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineProfile[] EnumerateNamedMachineProfileWithEstimated(System.Guid groupId, System.Guid resourcePooolId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerDefinition, ZenvoNor.Model.MachineDetail> EnumerateHostDetailAndMonitoringIp(System.Guid[] groupIdList);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerDefinition, ZenvoNor.Model.MachineDetail> EnumerateHostDetailByGroupId(System.Guid groupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.Parts[]> EnumeratePartsByMachineIds(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DeviceSlotInformation[] EnumerateDeviceSlots(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateVirtualMachineWithCount(string vmName, System.Guid serverGroupIdentifier, System.Guid machineVmsIdentifier, System.Guid vmfsIdentifier, int count);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateEmptyMachineToGroup(ZenvoNor.Model.Machine vm, System.Guid serverGroupId, System.Guid machineVmsId, System.Guid vmfsId, System.Guid[] serverDefinitionIds, System.Guid resourcePoolId, int osNameCode, ZenvoNor.Model.DatastoreFile[] imageFiles);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateEmptyVirtualMachine(ZenvoNor.Model.Machine vm, System.Guid vmsId, ZenvoNor.Model.MachineProfile profile, int osCode);

    [System.ServiceModel.OperationContractAttribute()]
    void ReadHardwarePartsStatus(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UniversalConnector.MachineProcessor> GetMachinesSocketInfo(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualMachineFormat[] GetVirtualMachineFormatByMachineId(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualMachineFormat[] GetVirtualMachineFormatForAllocateByMachineId(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualMachineFormat GetVirtualMachineFormatByType(ZenvoNor.FileExtensionType type);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualMachineFormat[] GetVirtualMachineFormatByGroup(ZenvoNor.Model.ServerGroup serverGroup, System.Guid resourcePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualMachineFormat[] GetVirtualMachineFormatForAllocateByGroup(ZenvoNor.Model.ServerGroup serverGroup, System.Guid resourcePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineProfile ConvertToMachineProfileFromFile(ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType type);

    [System.ServiceModel.OperationContractAttribute()]
    string GetTicketForFileTransfer();

    [System.ServiceModel.OperationContractAttribute()]
    string ImportVirtualMachine(ZenvoNor.Model.Machine vm, System.Guid vmServerMachineId, ZenvoNor.Model.DirectoryContents dirContents, ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType type, ZenvoNor.Model.MachineProfile machineProfile, string fileUploadTicket);

    [System.ServiceModel.OperationContractAttribute()]
    string ExportVirtualMachine(System.Guid machineId, ZenvoNor.FileExtensionType type, string folderFullPath, string fileDownloadTicket);

    [System.ServiceModel.OperationContractAttribute()]
    string ImportVirtualMachineToGroup(ZenvoNor.Model.Machine vm, System.Guid serverGroupId, System.Guid vmServerMachineId, System.Guid datastoreId, System.Guid[] serverDefinitionIds, System.Guid resourcePoolId, ZenvoNor.Model.DirectoryContents dirContents, ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType type, string fileUploadTicket);

    [System.ServiceModel.OperationContractAttribute()]
    string ImportAndAssignVirtualMachine(ZenvoNor.Model.Machine vm, System.Guid serverGroupId, System.Guid vmServerMachineId, System.Guid datastoreId, System.Guid[] serverDefinitionIds, System.Guid resourcePoolId, ZenvoNor.Model.DirectoryContents dirContents, ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType type, string fileUploadTicket);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.CustomProfile GetHostProfileByModel(System.Guid hostId, System.Guid modelId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.OsServiceSetting[] EnumerateOsServiceSettingByMachineId(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateOsServiceSetting(ZenvoNor.Model.OsServiceSetting setting);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdateServerManager(System.Guid oldId, System.Guid newId);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdateMachineNotifySubSystem(ZenvoNor.Model.Machine machine, bool isUuid, string oldValue, string newValue);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.CheckMachineStatusResult CheckMachineStatus(string modes);

    [System.ServiceModel.OperationContractAttribute()]
    string SetMaintenanceOwner(ZenvoNor.UniversalConnector.SetMaintenanceOwnerSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    void Ping();

    [System.ServiceModel.OperationContractAttribute()]
    string GetPvmProductVersion();

    [System.ServiceModel.OperationContractAttribute()]
    string GetProductVersion();

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<string, ZenvoNor.UniversalConnector.JobInfo[]> GetJobList(string jobId);

    [System.ServiceModel.OperationContractAttribute()]
    void AddLicenseKeys(string[] licenseKeys);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateRefreshAllTarget(System.Collections.Generic.Dictionary<System.Guid, bool> managerRefreshInfo);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Manager[] EnumerateFailureManager();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DeviceVlan[] EnumerateVlan();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.JobDetail[] EnumerateJobDetail(System.Guid guid, System.DateTime dateTime, int days, System.Collections.Generic.Dictionary<string, string> search);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetailCollection Search(string searchString, bool isRunningMachine);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.TreeNodeItem[] EnumerateTreeNodeItemTop(ZenvoNor.DataAccess.ViewType viewType);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.TreeNodeItem[] EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType viewType);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.TreeNodeItem[] EnumerateChildTreeNodeItem(ZenvoNor.DataAccess.ViewType viewType, System.Guid targetIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.ManagementServerInformation[] EnumerateManagementServer();

    [System.ServiceModel.OperationContractAttribute()]
    void CreateManagementServer(ZenvoNor.UniversalConnector.ManagementServerInformation managementServerInformation);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateManagementServer(ZenvoNor.UniversalConnector.ManagementServerInformation managementServerInformation, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteManagementServer(string[] managementServerNameList);

    [System.ServiceModel.OperationContractAttribute()]
    void CollectManagementServerInformation();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.GroupMachineSummary GetGroupMachineSummary();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.OsNameInformation[] EnumerateOsNameInformation(ZenvoNor.OperatingSystemType type);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.TimeZoneInformation[] EnumerateTimeZones();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.TimeZoneInformation GetTimeZoneByDisplay(string display);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<string, string> GetViewSummary(ZenvoNor.DataAccess.ViewType viewType);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<string, string> GetConsoleInfo(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateRunningGroupOfHost(System.Guid sourceServerGroupIdentifier, System.Guid destinationServerGroupIdentifier, System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateRunningMachineToPool(System.Guid serverGroupIdentifier, System.Guid machineIdentifier, bool sharedPool);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.DataAccess.ViewType, string> GetMachineViewPath(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    bool CheckPassword(ZenvoNor.ElementType modelType, System.Guid targetId, string oldPassword);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.GroupConfigInfo GetGroupConfigInfoByGroupId(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.ModelGroupConfigInfo[] EnumerateModelGroupConfigInfoByGroupId(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.HostConfigInfo[] EnumerateHostConfigInfoByGroupId(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.SELInformation GetSELInformation(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string ClearSELRecord(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.SensorCategoryInformation[] EnumerateSensor(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void SetSensorConfiguration(System.Guid machineIdentifier, ZenvoNor.Model.SensorConfiguration[] configuration);

    [System.ServiceModel.OperationContractAttribute()]
    double? GetWattage(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void LogOnSysmonPfm(string sysmonService, string userName, string password, int port);

    [System.ServiceModel.OperationContractAttribute()]
    Caltetix.SystemMonitor.Performance.PerformanceDataSeries[] GetDataFromSysmonPfm(Caltetix.SystemMonitor.Performance.QuerySpec[] querySpec);

    [System.ServiceModel.OperationContractAttribute()]
    Caltetix.SystemMonitor.Performance.PerformanceIndicator[] EnumeratePerformanceIndicator(string sysmonService);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ManagerCollection EnumerateVirtualTop();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PhysicalGroupCollection EnumerateDataCenterByManagerId(System.Guid virtualCenterIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineCollection EnumerateVMServerByDataCenterId(System.Guid dataCenterIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateDataCenter(ZenvoNor.Model.PhysicalGroup dataCenter, System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string AddVMServer(ZenvoNor.Model.Manager vmsManager, System.Guid dataCenterIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteVMServers(System.Guid[] vmsMachineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string MoveVMServers(System.Guid[] vmsMachineIdentifierList, System.Guid sourceDataCenterIdentifier, System.Guid destinationDataCenterIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Manager GetVirtualManagerByDataCenterId(System.Guid dataCenterIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Manager GetVirtualManagerByVMServerMachineId(System.Guid vmServerMachineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Manager GetVirtualManagerByVMMachineId(System.Guid vmMachineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PlacementRestriction[] EnumeratePlacementRestriction();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PlacementRestrictionDetail[] EnumeratePlacementRestrictionDetailByGroupId(System.Guid groupID);

    [System.ServiceModel.OperationContractAttribute()]
    string ApplyOptimizedPlacementRule(System.Guid groupId, System.Guid hostId);

    [System.ServiceModel.OperationContractAttribute()]
    string ConnectVirtualMachineServer(System.Guid[] vmsMachineIds);

    [System.ServiceModel.OperationContractAttribute()]
    string ReconstructImage(System.Guid[] scenarioImageIds);

    [System.ServiceModel.OperationContractAttribute()]
    string GetDefaultImageName(System.Guid machineId, System.Guid softwareId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail GetSoftwareDetailByScenarioImageId(System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, ZenvoNor.ProtocolStatus>[] EnumerateTargetProtocolByAccount(System.Guid machineId, ZenvoNor.ConnectType type);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineAccount QueryMachineAccount(System.Guid machineAccountId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineAccount QueryMachineAccountByParentId(System.Guid parentId, ZenvoNor.ConnectType type);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineAccount[] EnumerateMachineAccount();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineAccount[] EnumerateMachineAccountByParentId(System.Guid parentId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineAccount[] EnumerateMachineAccountRelatedHost();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineAccount[] EnumerateMachineAccountByGroup(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineSummary> EnumerateMachineSummary(System.Guid[] machineIdentifiers, ZenvoNor.MachineSummaryScope scope);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineSummary> EnumerateMachineSummarySpec(ZenvoNor.Model.Machine[] machineList);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineSettings> EnumerateMachineSettings();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineSettings GetMachineSettingsByMachineId(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateMachineSpecSetting(ZenvoNor.Model.MachineSpec machineSpec);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.GroupMachineSummary GetGroupMachineSummaryById(System.Guid nodeId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailBySmartGroupIdAndManagedStatus(System.Guid smartGroupId, ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailBySmartGroupIdAndMachineType(System.Guid smartGroupId, ZenvoNor.MachineType machineType);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailBySmartSearchAndManagedStatus(System.Guid parentGroupId, ZenvoNor.Model.SmartGroupCondition smartSearch, ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailBySmartSearchAndMachineType(ZenvoNor.Model.SmartGroupCondition smartSearch, ZenvoNor.MachineType machineType, ZenvoNor.RunningStatus? runningStatus);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailByMachineIds(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetail[] EnumerateReplicaMachineDetailByScenarioImageId(System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetail GetMasterReplicaMachineDetailByScenarioImageId(System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    int GetDifferentialCloneInstalledCount(System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetail[] EnumerateDifferentialCloneVMByScenarioImageId(System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateRoleSettingByRoleId(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateAvailableRoleSettingByRoleId(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateRoleSetting(ZenvoNor.Model.Role role, ZenvoNor.Model.Privilege[] privilegeList, ZenvoNor.UniversalConnector.RoleSetting[] groupRoleSettings, ZenvoNor.UniversalConnector.RoleSetting[] userRoleSettings);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateAvailableRole(System.Guid userAccountId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateAvailableUser(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.UserGroup[] EnumerateAvailableUserGroup(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    bool CheckOperationAuthority(ZenvoNor.UniversalConnector.PrivilegeKeyword[] keywordList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.VMSummary[] EnumerateVMSummary(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateAvailableGroupNode(ZenvoNor.ElementType type);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateVMWithProfile(System.Guid groupId, ZenvoNor.Model.ServerDefinition host, int hostCount, string tag, ZenvoNor.Model.ServiceProfile serviceProfile, System.Guid machineProfileId);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateEmptyVMWithProfile(System.Guid groupId, ZenvoNor.Model.ServerDefinition host, int hostCount, string tag, bool isManual, int osCodeNumber, ZenvoNor.Model.DatastoreFile[] imageFiles, ZenvoNor.Model.ServiceProfile serviceProfile, System.Guid machineProfileId, System.Guid templeteId, ZenvoNor.Model.NetworkProfile[] networkProfiles, ZenvoNor.Model.CustomProfile customProfile, ZenvoNor.Model.DirectoryContents dirContents, ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType extension, string fileUploadTicket);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.MachineDetail, ZenvoNor.Model.MachineProfile> EnumerateVMResourceInfo(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.MachineDetail, ZenvoNor.Model.MachineSummary> EnumerateVMPerformanceInfo(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.VMSummary GetVMSummary(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineProfile[] EnumerateAvailableMachineProfile(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroup GetOrganizationGroup(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServiceProfile GetServiceProfile(ZenvoNor.Model.ServerDefinition model);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateServiceProfile(ZenvoNor.Model.ServiceProfile model);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateServiceProfile(ZenvoNor.Model.ServiceProfile model);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteServiceProfile(ZenvoNor.Model.ServiceProfile model);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, int> GetSmartGroupMachineCountByManagedStatus(System.Guid[] smartGroupIds, ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, int> GetSmartGroupMachineCountByMachineType(System.Guid[] smartGroupIds, ZenvoNor.MachineType machineType, ZenvoNor.RunningStatus? runningStatus);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.SmartGroupCondition GetSmartGroupCondition(System.Guid smartGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.SmartGroupDetail[] EnumerateSmartGroup(string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    System.Guid[] GetTargetGroup(string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateSmartGroup(System.Guid parentGroupId, ZenvoNor.Model.PhysicalGroup smartGroup, ZenvoNor.Model.SmartGroupCondition smartGroupCondition);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateSmartGroup(System.Guid parentGroupId, ZenvoNor.Model.PhysicalGroup smartGroup, ZenvoNor.Model.SmartGroupCondition smartGroupCondition);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteSmartGroup(System.Guid smartGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    void CopySmartGroup(System.Guid[] smartGroupIds);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateSmartGroupEx(string smartGroupPath, string join, string target, string formula, string[] values);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteSmartGroupEx(string groupPath, bool isLump);

    [System.ServiceModel.OperationContractAttribute()]
    void ImportSmartGroup(string fileName, string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    void ExportSmartGroup(string fileName, string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateSnapshot(System.Guid[] machineIds, ZenvoNor.Model.Snapshot snapshot);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateSnapshotWithInfo(System.Guid[] machineIds, ZenvoNor.Model.Snapshot snapshot, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Snapshot QuerySnapshot(System.Guid machineId, string snapshotName);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Snapshot[] EnumerateSnapshotByMachineId(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdateSnapshot(System.Guid machineId, string oldSnapshotName, ZenvoNor.Model.Snapshot newSnapshot);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteSnapshot(System.Guid machineId, string[] snapshotNameList);

    [System.ServiceModel.OperationContractAttribute()]
    string RevertToSnapshot(System.Guid machineId, string snapshotName);

    [System.ServiceModel.OperationContractAttribute()]
    string RevertToSnapshotWithInfo(System.Guid machineId, string snapshotName, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    string AddImage(System.Guid softwareId, ZenvoNor.Model.ScenarioImage scenarioImage, System.Guid diskPartitionId, System.Guid vmsMachineId, System.Guid masterVmId, bool isDefault);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteImage(System.Guid softwareId, System.Guid[] scenarioImageIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ScenarioImage QueryScenarioImage(System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ScenarioImage, int> EnumerateScenarioImageOfTemplate(System.Guid softwareId);

    [System.ServiceModel.OperationContractAttribute()]
    void ChangeDefaultImage(System.Guid softwareId, System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateImage(ZenvoNor.Model.ScenarioImage scenarioImage, bool isUpdateRootPassword);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ScenarioImageCollection EnumerateBackupImage();

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateBackupImage(ZenvoNor.Model.ScenarioImage scenarioImage);

    [System.ServiceModel.OperationContractAttribute()]
    void SetBackupImageType(ZenvoNor.BackupImageType type);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ScenarioImageCollection EnumerateBackupImageByMachineId(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ScenarioImageCollection EnumerateBackupImageBySoftwareId(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.BackupRestoreOptionDetail GetBackupRestoreOption(System.Guid targetId, System.Guid softwareId, ZenvoNor.ScenarioPoint scenarioPoint);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateBackupRestoreOption(System.Guid targetId, System.Guid softwareId, ZenvoNor.ScenarioPoint scenarioPoint, string backupRestoreOption);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DeployHistory[] EnumerateDeployHistoryByMachineId(System.Guid machineId, bool allFlag);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteDeployHistory(ZenvoNor.ElementType targetType, System.Guid[] targetIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetail();

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.InstalledSoftware[]> EnumerateVMMachineInstalledSoftwareByVMServerId(System.Guid vmsMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.InstalledSoftware[]> EnumerateInstalledSoftwareByMachineIds(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByDiskPartitionId(System.Guid diskPartitionId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateAvailableTemplateByVMServerId(System.Guid vmserverId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateAvailableTemplateByGroupId(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail EnumerateCommandOptions(System.Guid targetId, System.Guid softwareId, ZenvoNor.ScenarioPoint scenarioPoint);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateCommandOptions(System.Guid targetId, ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail softwareCommandOptionDetail);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail> EnumerateOptionBySoftwareIds(System.Guid[] softwareIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DeployFilePermission GetFilePermission(System.Guid targetId, System.Guid softwareId, ZenvoNor.ScenarioPoint scenarioPoint);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateFilePermission(ZenvoNor.Model.DeployFilePermission[] deployFilePermissionList);

    [System.ServiceModel.OperationContractAttribute()]
    void SetPermissionMode(ZenvoNor.PermissionMode permissionMode);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.ScenarioSetting> EnumerateBackupRestoreSettingByMachineIds(System.Guid[] machineIds, ZenvoNor.ScenarioPoint scenarioPoint);

    [System.ServiceModel.OperationContractAttribute()]
    string[] EnumerateSysPrepFilePath(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ScenarioAssignment[] EnumerateScenarioAssignment(System.Guid targetSoftwareId);

    [System.ServiceModel.OperationContractAttribute()]
    void ReleaseSoftware(ZenvoNor.Model.ScenarioRelation[] targetRelationList);

    [System.ServiceModel.OperationContractAttribute()]
    string ExportTemplate(ZenvoNor.UniversalConnector.ExportTemplateSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    string ImportTemplate(ZenvoNor.UniversalConnector.ImportTemplateSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DevicePort[] EnumerateDevicePortByDiskArrayId(System.Guid diskArrayId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskController[] EnumerateDiskControllerByDiskArrayId(System.Guid diskArrayId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskVolume QueryDiskVolume(System.Guid diskVolumeIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdAndManaged(System.Guid diskArrayIdentifier, ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskVolumeCollection EnumerateDiskVolumeOfDiskController(ZenvoNor.Model.DiskController diskController);

    [System.ServiceModel.OperationContractAttribute()]
    void ChangeDiskArrayManagedStatus(ZenvoNor.ManagedStatus managedStatus, System.Guid[] targetIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskArray QueryDiskArray(System.Guid diskArrayIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskArrayCollection EnumerateDiskArray();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskArray GetDiskArrayOfDiskVolume(ZenvoNor.Model.DiskVolume diskVolume);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskArray GetDiskArrayByDiskControllerId(System.Guid diskControllerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateDiskArray(ZenvoNor.Model.DiskArray diskArray, System.Guid managerId);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdateDiskArray(ZenvoNor.Model.DiskArray diskArray, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteDiskArray(System.Guid[] diskArrayIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskControllerCollection EnumerateDiskControllerByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskControllerCollection EnumerateDiskControllerByPartsId(System.Guid partsIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskPartitionCollection EnumerateDiskPartitionByServerDefinitionId(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskPartitionCollection EnumerateDiskPartitionByDiskVolumeId(System.Guid diskVolumeIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskPartitionCollection EnumerateDiskPartitionByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskPartitionCollection EnumerateDiskPartitionByVirtualMachineId(System.Guid machineIdentifier, bool rdmToLun);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.HostDiskInformation[] EnumerateHostDiskSetting(System.Guid hostIdentifier, System.Guid modelIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateHostDiskSetting(System.Guid hostIdentifier, ZenvoNor.UniversalConnector.HostDiskInformation[] hostDiskInformationList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerDefinitionCollection EnumerateHostByDiskVolumeId(System.Guid diskVolumeIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Parts[] EnumeratePartsByType(ZenvoNor.PartsType type);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateParts(ZenvoNor.Model.Parts[] parts);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> CreateResourcePool(System.Guid groupId, ZenvoNor.Model.ResourcePoolCompound resourcePoolCompound, System.Guid resourceGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteResourcePool(System.Guid[] resourcePoolCompoundIdList);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> UpdateResourcePool(ZenvoNor.Model.ResourcePoolCompound resourcePoolCompound, System.Guid resourceGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetResourcePool(System.Guid id);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.ResourcePoolSummary GetResourcePoolSummary(System.Guid id, bool fullMode);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.EstimatedAllocation[]> EnumerateResourcePoolwithEstimated(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ResourcePoolCompound[] EnumerateAvailableResourcePool(System.Guid groupId, bool isCategoryCreate);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ResourcePoolCompound[] EnumerateAssignAvailableResourcePool(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.LunSummary[] EnumerateLunSummary(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.LunSetting[] EnumerateLunSetting(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.LunSetting[] EnumerateAvailableRdmLunSetting(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.LunSetting UpdateLunSetting(ZenvoNor.Model.LunSetting lunSetting);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ResourcePoolCompoundCollection EnumerateResourcePoolCompound();

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.ResourceType, ZenvoNor.ResourceSummaryThreshold> GetResourceSummaryThreshold(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.ResourceType, ZenvoNor.ResourceSummaryThreshold> GetResourcePoolMonitorSetting(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    void SetResourcePoolMonitorSetting(System.Guid targetId, System.Collections.Generic.Dictionary<ZenvoNor.ResourceType, ZenvoNor.ResourceSummaryThreshold> settings);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetResourcePoolByName(string resourcePoolName);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> EnumerateSubResourcePool(System.Guid parentId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> CreateSubResourcePool(System.Guid parentId, ZenvoNor.Model.ResourcePoolCompound subResourcePoolCompound, System.Guid targetGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetSubResourcePool(System.Guid subResourcePoolCompound);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> UpdateSubResourcePool(ZenvoNor.Model.ResourcePoolCompound subResourcePoolCompound, System.Guid targetGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetResourcePoolMaxAllocatable(System.Guid rpcId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.Privilege, bool> EnumeratePrivilege(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.Privilege, bool> EnumerateInitPrivilege(ZenvoNor.RoleType type, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateRole(ZenvoNor.Model.Role role, ZenvoNor.Model.Privilege[] privilegeList);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteRole(System.Guid[] roleIdList);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateRole(ZenvoNor.Model.Role role, ZenvoNor.Model.Privilege[] privilegeList);

    [System.ServiceModel.OperationContractAttribute()]
    void CopyRole(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Role QueryRole(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Role[] EnumerateRole(string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Role[] EnumerateRoleByType(ZenvoNor.RoleType type, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Role[] EnumerateInitRole(string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Role[] EnumerateRoleByUserId(System.Guid userId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateUserAccount(ZenvoNor.Model.UserAccount user, System.Guid roleId);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteUserAccount(System.Guid userId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.UserAccountCollection EnumerateUserAccount();

    [System.ServiceModel.OperationContractAttribute()]
    string ReflectLDAPUserInformation(string userName, string password);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.ViewType[] GetViewAccessAuthority();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateRoleSettingByResourceId(System.Guid resourceId, ZenvoNor.ElementType resourceType, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateRoleSettingByUserId(System.Guid userId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleSetting GetRoleSetting(System.Guid userId, System.Guid locationId);

    [System.ServiceModel.OperationContractAttribute()]
    void AddRoleToResource(ZenvoNor.Model.RoleRelation relation);

    [System.ServiceModel.OperationContractAttribute()]
    void ReleaseRoleFromResource(ZenvoNor.Model.RoleRelation[] relationList);

    [System.ServiceModel.OperationContractAttribute()]
    void ChangeRoleToResource(ZenvoNor.Model.RoleRelation relation, System.Guid roleId);

    [System.ServiceModel.OperationContractAttribute()]
    bool CheckScreenAuthority(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateUserAccountStatus(System.Guid[] userIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.UserGroup[] EnumerateUserGroup();

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteUserGroup(System.Guid[] userGroupIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.UserGroup QueryUserGroup(System.Guid userGroupId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateUserGroup(ZenvoNor.UniversalConnector.UserGroup userGroup, System.Guid[] userGroupIds, System.Guid[] roleIds);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateUserGroup(ZenvoNor.UniversalConnector.UserGroup userGroup, System.Guid[] userGroupIds, System.Guid[] roleIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.UserGroup[] EnumerateUserGroupByUserAccountId(System.Guid userAccountId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.UserGroup[] EnumerateAvailableUserGroupByUserAccountId(System.Guid userAccountId);

    [System.ServiceModel.OperationContractAttribute()]
    void AddUserAccountToUserGroups(System.Guid userAccountId, System.Guid[] userGroupIdList);

    [System.ServiceModel.OperationContractAttribute()]
    void ReleaseUserAccountFromUserGroups(System.Guid userAccountId, System.Guid[] userGroupIdList);

    [System.ServiceModel.OperationContractAttribute()]
    void AddRoleToUserGroups(System.Guid userAccountId, System.Guid[] userGroupIdList);

    [System.ServiceModel.OperationContractAttribute()]
    void AddRoleToUserAccounts(System.Guid roleId, System.Guid[] userIdList);

    [System.ServiceModel.OperationContractAttribute()]
    void ReleaseRoleFromUserGroups(System.Guid roleId, System.Guid[] userGroupIdList);

    [System.ServiceModel.OperationContractAttribute()]
    void ReleaseRoleFromUserAccounts(System.Guid roleId, System.Guid[] userIdList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.UserGroup[] EnumerateUserGroupByRoleId(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.UserGroup[] EnumerateAvailableUserGroupByRoleId(System.Guid roleId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.UserAccountCollection EnumerateUserAccountByRoleId(System.Guid roleId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.UserAccountCollection EnumerateAvailableUserAccountByRoleId(System.Guid roleId);

    // The path's parameter has the service's name (groupFullPath): a message part of another name
    // reached the service as null. A path that names no group is refused with an ArgumentException.
    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    ZenvoNor.Model.ServerGroup QueryGroupByPath(ZenvoNor.DataAccess.ViewType viewType, string groupFullPath);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroupCollection EnumerateGroupTop();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroupCollection EnumerateGroup();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroupCollection EnumerateSubgroup(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroup GetGroupByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroupCollection EnumeratePoolGroupByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroup GetParentGroup(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroup GetGroupByServerDefinitionId(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string GetGroupFullPath(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void SetEsmproSettingToGroup(System.Guid groupIdentifier, System.Collections.Generic.Dictionary<string, string> esmproSettingOption);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateServerDefinition(System.Guid groupId, ZenvoNor.Model.ServerDefinition host);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateHost(System.Guid groupId, ZenvoNor.Model.ServerDefinition host, int hostCount, ZenvoNor.Model.IpAddressDefinition ipAddressDefinition, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateServerDefinition(ZenvoNor.Model.ServerDefinition serverDefinition, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteServerDefinition(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerDefinition QueryServerDefinition(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerDefinition[] QueryHosts(System.Guid[] hostIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerDefinitionCollection EnumerateServerDefinition();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerDefinitionCollection EnumerateServerDefinitionOfGroup(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerDefinitionCollection EnumerateUnusedServerDefinitionOfGroup(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerDefinition GetServerDefinitionByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void MoveHost(System.Guid[] hostIds, System.Guid destinationModelId);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateIPAddressDefinition(System.Guid serverDefinitionIdentifier, ZenvoNor.Model.IpAddressDefinition ipAddressDefinition);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateIPAddressDefinition(ZenvoNor.Model.IpAddressDefinition ipAddressDefinition);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteIPAddressDefinition(System.Guid iPAddressDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.IpAddressDefinition QueryIPAddressDefinition(System.Guid iPAddressDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.IpAddressDefinitionCollection EnumerateIPAddressDefinitionByServerDefinitionId(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.IpAddressDefinitionCollection EnumerateIPAddressDefinitionByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.IpAddressDefinitionCollection EnumerateIPAddressDefinitionByHostPath(string hostName, string groupFullPath);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.IpAddressDefinition GetMonitoringIPAddressDefinitionByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.IpAddressDefinition GetMonitoringIPAddressDefinitionByHostPath(string hostName, string groupFullPath);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.IpAddressDefinition GetPrimaryIPAddressDefinitionByHostId(System.Guid hostIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DomainDefinition GetDomainDefinition(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void SetOptimizedPlacement(System.Guid groupIdentifier, System.Collections.Generic.Dictionary<string, string> optimizedOption);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.VirtualNetworkDefinitionCollection GetVirtualNetworkDefinition(System.Guid groupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void SetVirtualNetworkDefinitionToGroup(System.Guid groupIdentifier, ZenvoNor.Model.VirtualNetworkDefinitionCollection virtualNetworkList);

    [System.ServiceModel.OperationContractAttribute()]
    string[] GetStandardPolicyNames();

    [System.ServiceModel.OperationContractAttribute()]
    void CreatePolicy(ZenvoNor.Model.Policy policy, string templatePolicyName);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdatePolicy(ZenvoNor.Model.Policy policy);

    [System.ServiceModel.OperationContractAttribute()]
    void DeletePolicy(ZenvoNor.Model.Policy policy);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Policy QueryPolicy(System.Guid policyIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PolicyCollection EnumeratePolicy();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PolicyCollection EnumeratePolicyOfGroup(System.Guid groupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.PolicySetting, ZenvoNor.DataAccess.PolicyActionOrder[]> GetPolicyActionOrder(System.Guid policyIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void AddPolicyOrder(System.Guid policyIdentifier, ZenvoNor.Model.PolicySetting policySetting, ZenvoNor.DataAccess.PolicyActionOrder[] orders);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdatePolicyOrder(ZenvoNor.Model.PolicySetting policySetting, ZenvoNor.DataAccess.PolicyActionOrder[] orders);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdatePolicySettingStatus(System.Guid[] eventIDs);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdatePolicyAction(ZenvoNor.DataAccess.PolicyActionOrder order);

    [System.ServiceModel.OperationContractAttribute()]
    void DeletePolicyOrder(System.Guid[] resourceEventIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.PolicyActionOrder[] EnumeratePolicyActionOrder();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PolicySetting GetWaitWithoutEvents(string description, ZenvoNor.UniversalConnector.EventInfo[] resourceEvents, ZenvoNor.UniversalConnector.EventInfo[] cancelResourceEvents, int waitTime);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PolicySetting GetCompoundEvents(ZenvoNor.Model.PolicySetting policySetting, string description, ZenvoNor.UniversalConnector.EventInfo[] EventList_A, ZenvoNor.UniversalConnector.EventInfo[] EventList_B, ZenvoNor.PolicyEventCompositType compositType, int waitTime, int happenedCount);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<string, ZenvoNor.Model.PolicySettingCollection> ConvertResourceEvents(ZenvoNor.Model.PolicySetting policySetting);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.CompoundEventsInfo ConvertCompoundEvents(ZenvoNor.Model.PolicySetting policySetting);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.CompoundEventsInfo ConvertCompoundEventsInfo(ZenvoNor.Model.PolicySetting policySetting);

    [System.ServiceModel.OperationContractAttribute()]
    void CopyDefaultPolicyTemplate(string policyName);

    [System.ServiceModel.OperationContractAttribute()]
    void CopyPolicy(string policyName);

    [System.ServiceModel.OperationContractAttribute()]
    void ExportPolicyToXml(string[] policyNames, string exportFileName);

    [System.ServiceModel.OperationContractAttribute()]
    byte[] ExportPolicyToStream(string[] policyNames);

    [System.ServiceModel.OperationContractAttribute()]
    void ImportPolicyFromXml(string importFileName);

    [System.ServiceModel.OperationContractAttribute()]
    void ExportActionTemplateToXml(string[] templateDescription, string exportFileName);

    [System.ServiceModel.OperationContractAttribute()]
    byte[] ExportActionTemplateToStream(string[] templateDescription);

    [System.ServiceModel.OperationContractAttribute()]
    void ImportActionTemplateFromXml(string importFileName);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.PolicyActionCondition DummyPolicyActionCondition(ZenvoNor.PolicyActionCondition c);

    [System.ServiceModel.OperationContractAttribute()]
    void SendEvent(ZenvoNor.UniversalConnector.ResourceEventInformation[] resourceEventInformationList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.EventInfo[] EnumerateEventInfoList();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.EventInfo[] EnumerateCategoryEventInfoList(ZenvoNor.EventCategory category);

    [System.ServiceModel.OperationContractAttribute()]
    void SetEventInfoList(ZenvoNor.UniversalConnector.EventInfo[] items);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateTemplate(ZenvoNor.Model.Scenario template, ZenvoNor.Model.CustomProfile customProfile, ZenvoNor.Model.Machine machineVM, System.Guid managerIdentifier, System.Guid diskPartitionIdentifier, string snapshotName, string scenarioImageName, bool isFixedReplica, bool isModeVm, string rootPassword);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteSoftware(System.Guid softwareIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Scenario QuerySoftware(System.Guid softwareIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ScenarioCollection EnumerateSoftware();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.InstalledSoftwareCollection EnumerateInstalledSoftwareByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail GetSoftwareDetailBySoftwareId(System.Guid ScenarioIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByServerGroupId(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByServerDefinitionId(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByVirtualManagerId(System.Guid virtualManagerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByDataCenterId(System.Guid dataCenterIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByVMServerId(System.Guid vmsMachineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateUpdateSoftwareDetailByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateSoftwareDetail(ZenvoNor.DataAccess.SoftwareDetail softwareDetail, bool isUpdateRootPassword);

    [System.ServiceModel.OperationContractAttribute()]
    void SetSoftwareAll(System.Guid targetIdentifier, ZenvoNor.Model.ScenarioRelationCollection scenarioRelationList);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<string, string> GetSoftwareSummary();

    [System.ServiceModel.OperationContractAttribute()]
    void ChangeDiskVolumeManagedStatus(ZenvoNor.ManagedStatus managedStatus, System.Guid[] targetIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void ChangeDiskVolumeSharedFlag(bool sharedFlag, System.Guid[] targetIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteManager(System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Manager QueryManager(System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ManagerCollection EnumerateManager();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ManagerCollection EnumerateManagerByType(ZenvoNor.ManagerType managerType);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ManagerCollection EnumerateManagerByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Manager GetVMServerManagerByVmsMachineId(System.Guid vmServerMachineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ManagerCollection EnumerateManagerByManagerId(System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateResource(ZenvoNor.Model.PhysicalGroup physicalGroup, System.Guid managerIdentifier, System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateResource(ZenvoNor.Model.PhysicalGroup physicalGroup, System.Guid managerIdentifier, System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteResource(System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PhysicalGroup QueryResource(System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PhysicalGroupCollection EnumerateResource();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceTop();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceByPhysicalGroupId(System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.PhysicalGroup GetParentResourceByPhysicalGroupId(System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void MoveTreeNode(ZenvoNor.DataAccess.ViewType viewType, System.Guid targetIdentifier, System.Guid destinationIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void MoveTreeNodes(ZenvoNor.DataAccess.ViewType viewType, System.Guid[] targetIdentifierList, System.Guid destinationIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateMachine(ZenvoNor.Model.Machine machine);

    [System.ServiceModel.OperationContractAttribute()]
    void ConnectPhysicalGroupByMachineId(System.Guid physicalGroupIdentifier, System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Machine QueryMachine(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetailCollection QueryMachines(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    void ChangeMachinesManagedStatus(System.Guid[] machineIds, System.Guid physicalGroupId, ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    string GetMachinePrimaryMacAddress(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineCollection EnumerateMachine();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineCollection EnumerateMachineByPhysicalGroupId(System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineCollection EnumerateMachineByPortId(System.Guid devicePortIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineCollection EnumerateRunningMachineByServerGroupId(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineCollection EnumerateRunningMachineByGroupPath(string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Machine GetMachineByServerDefinitionId(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineCollection EnumerateMachineByVMServerMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetail();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByManagerId(System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByPhysicalGroupId(System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetailCollection EnumeratePoolMachineDetailByServerGroupId(System.Guid serverGroupIdentifier, System.Guid resourcePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetailCollection EnumerateSharedPoolMachineDetail(System.Guid serverGroupIdentifier, System.Guid resourcePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineDetail GetMachineDetailByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ResourcePoolCompound GetResourcePoolCompound(System.Guid resourcePoolCompoundId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MonitoringProfile GetResourcePoolMonitoringProfile();

    [System.ServiceModel.OperationContractAttribute()]
    string[] GetPerformanceIndicatorsForReport(string definitionFile, ZenvoNor.ServerGroupType type);

    [System.ServiceModel.OperationContractAttribute()]
    string[] ImportMonitoringProfile(string FileName, bool Overwrite);

    [System.ServiceModel.OperationContractAttribute()]
    bool ExportMonitoringProfile(string FileName);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterBySmartGroupIdAndManagedStatus(ZenvoNor.Model.TagCloudSpec spec, System.Guid smartGroupId, ZenvoNor.ManagedStatus managedStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByManagedStatus(ZenvoNor.Model.TagCloudSpec spec, ZenvoNor.ManagedStatus managedStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByPhysicalGroupId(ZenvoNor.Model.TagCloudSpec spec, System.Guid physicalGroupId, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterBySmartGroupIdAndMachineType(ZenvoNor.Model.TagCloudSpec spec, System.Guid smartGroupId, ZenvoNor.MachineType machineType, System.Nullable<ZenvoNor.RunningStatus> runningStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByManagerId(ZenvoNor.Model.TagCloudSpec spec, System.Guid managerId, ZenvoNor.RunningStatus runningStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByVMServerId(ZenvoNor.Model.TagCloudSpec spec, System.Guid vmServerId, ZenvoNor.RunningStatus runningStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByDataCenterId(ZenvoNor.Model.TagCloudSpec spec, System.Guid dataCenterId, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.TagCloudCluster GetOperationTagCloudClusterByServerGroupId(ZenvoNor.Model.TagCloudSpec spec, System.Guid serverGroupId, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    string GetTagByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string GetTagByHostId(System.Guid hostIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void SetTagByMachineId(System.Guid machineIdentifier, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    void SetTagByHostId(System.Guid hostIdentifier, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    void SetTagByStoragePoolId(System.Guid storagePoolId, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    void SetTagByDiskVolumeId(System.Guid diskVolumeId, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateSoftwareTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateStorageTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateMachineTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateGroupTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateVirtualResourceTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateNetworkTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateCustomObjectTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateTreeNode(ZenvoNor.NodeType type);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateChildTALTANORNode(System.Guid parentNodeId, ZenvoNor.ElementType type);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateTopTALTANORNode(ZenvoNor.ElementType type);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateGroupAndHost();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.IntegratedTopology GetIntegratedTopology(System.Guid nodeId, ZenvoNor.IntegratedTopologyNodeType nodeType);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.PopupTopology GetPopupTopology(System.Guid nodeId, ZenvoNor.IntegratedTopologyNodeType nodeType);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskArrayPath[] GetArrayPath(ZenvoNor.Model.DiskArray array);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskArrayPath[] GetMachinePath(ZenvoNor.Model.Machine machine);

    [System.ServiceModel.OperationContractAttribute()]
    string SetHba(System.Guid diskArrayId, System.Guid diskcontrollerId, ZenvoNor.Model.Parts parts);

    [System.ServiceModel.OperationContractAttribute()]
    string ReleaseHba(System.Guid diskArrayId, System.Guid diskcontrollerId, ZenvoNor.Model.Parts parts);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.DatastoreDetail[] EnumerateStoragePool(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.StorageProfile, ZenvoNor.Model.DiskVolume[]> EnumerateStoragePoolByDiskArrayId(System.Guid diskArrayId, string poolId, string[] storagePoolTags);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.StorageProfile, ZenvoNor.Model.DiskVolume[]> EnumerateStoragePoolByDiskArrayIdEx(System.Guid diskArrayId, string poolId, string[] storagePoolTags, System.Collections.Generic.Dictionary<string, object> option);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.StoragePool[] EnumerateStoragePoolResource();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.DatastoreDetail QueryDatastoreDetail(System.Guid vmsMachineId, System.Guid datastoreId);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateDatastoreDetail(ZenvoNor.UniversalConnector.DatastoreDetail datastoreDetail);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.DatastoreDetail[] EnumerateDatastoreDetailByVMServerMachineId(System.Guid vmsMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.DatastoreDetail[] EnumerateDatastoreDetail(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DatastoreSetting QueryDatastoreSetting(ZenvoNor.ElementType type, System.Guid targetId, string datatoreName);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateDatastoreSetting(ZenvoNor.ElementType type, System.Guid targetId, ZenvoNor.Model.DatastoreSetting[] datastoreSettingList);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteDatastoreSetting(ZenvoNor.ElementType type, System.Guid targetId, string[] datastoreName);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.HostDiskInformation GetHostDiskSettingByDiskVolumeId(System.Guid diskvolumeId, System.Guid hostId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.HostDiskInformation GetServerGroupDiskSettingByDiskVolumeId(System.Guid diskvolumeId, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateDatastore(System.Guid vmsMachineId, ZenvoNor.Model.StorageProfile storageProfile);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateDatastoreEx(ZenvoNor.UniversalConnector.CreateDatastoreSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    string DisconnectDatastore(System.Guid vmsMachineId, System.Guid diskPartitionId, bool enableUnmount);

    [System.ServiceModel.OperationContractAttribute()]
    string MountDatastore(System.Guid vmsMachineId, ZenvoNor.Model.StorageProfile storageProfile);

    [System.ServiceModel.OperationContractAttribute()]
    string UnmountDatastore(System.Guid vmsMachineId, System.Guid diskPartitionId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.StorageProfile[]> EnumerateDatastoreProfile(System.Guid[] machineIdList);

    [System.ServiceModel.OperationContractAttribute()]
    string ScanDatastore(System.Guid[] machineIdList, bool isSync);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.HostDiskInformation[] EnumerateServerGroupDiskSetting(System.Guid serverGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateServerGroupDiskSetting(System.Guid serverGroupId, ZenvoNor.UniversalConnector.HostDiskInformation[] hostDiskInformationList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskPartition GetDataStoreByStorageVolumeId(System.Guid volumeId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskPartition GetDataStoreByDiskPartitionId(System.Guid diskPartitionId);

    [System.ServiceModel.OperationContractAttribute()]
    string ConnectDiskVolumeToMachine(System.Guid machineId, ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    string DisconnectDiskVolumeFromMachine(System.Guid machineId, ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    string ConnectDiskVolumeToMachines(ZenvoNor.Model.MachineProfile[] machineProfiles);

    [System.ServiceModel.OperationContractAttribute()]
    string DisconnectDiskVolumeFromMachines(ZenvoNor.Model.MachineProfile[] machineProfiles);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateDiskVolume(ZenvoNor.Model.StorageProfile storageProfile);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdateDiskVolume(ZenvoNor.Model.StorageProfile storageProfile);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteDiskVolume(System.Guid diskArryId, System.Guid[] diskVolumeIdList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.StorageProfile[] GetDiskVolumeProfile(System.Guid diskArrayId, System.Guid diskVolumeId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.StorageProfile[] GetDiskVolumeProfileEx(System.Guid diskArrayId, System.Guid diskVolumeId, System.Collections.Generic.Dictionary<string, object> option);

    [System.ServiceModel.OperationContractAttribute()]
    System.Guid[] EnumerateAlreadySettingDiskVolumeId(System.Guid diskArrayId, System.Guid parentId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskVolume[] EnumerateDiskVolumeByDiskArray(ZenvoNor.Model.DiskArray array);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskVolumeDetail GetDiskVolumeDetail(System.Guid diskVolumeId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskPartition[] UpdateRdmStorage(System.Guid vmsMachineId, ZenvoNor.DiskType diskType, ZenvoNor.LunStatus lunStatus, System.Collections.Generic.Dictionary<string, string> storageInfo);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskArrayDetail[] EnumerateDiskArrayDetail();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskArrayDetail GetDiskArrayDetail(System.Guid diskArryId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.StoragePool[] EnumerateStoragePoolForResourceByDiskArrayId(System.Nullable<System.Guid> diskArryId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskVolumeDetail[] EnumerateDiskVolumeDetailByDiskArrayId(System.Guid diskArryId, ZenvoNor.ManagedStatus status);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskVolumeDetail[] EnumerateDiskVolumeDetailByStoragePoolId(System.Guid storagePoolId, ZenvoNor.ManagedStatus status);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.StoragePool GetStoragePoolForResource(System.Guid storagePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdateStoragePool(ZenvoNor.Model.StorageProfile storageProfile);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.StorageTopology[] EnumerateStorageTopologyByDiskArray(ZenvoNor.Model.DiskArray array);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.StorageTopology[] EnumerateStorageTopologyByStoragePool(ZenvoNor.Model.DiskArray array, string poolId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.StorageTopology[] EnumerateStorageTopologyByDiskVolume(ZenvoNor.Model.DiskVolume diskVolume);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskArray(ZenvoNor.Model.DiskArray array);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByStoragePool(ZenvoNor.Model.DiskArray array, string poolId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskVolume(ZenvoNor.Model.DiskVolume diskVolume);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.StoragePoolTagSummary[] EnumerateStoragePoolTagSummary(ZenvoNor.Model.DiskArray array);

    [System.ServiceModel.OperationContractAttribute()]
    string[] EnumerateStoragePoolTag(ZenvoNor.Model.DiskArray array);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DatastoreFile[] EnumerateDatastoreFileByFolderPath(System.Guid managerId, System.Guid datastoreId, string folderPath);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DatastoreFile[] EnumerateDatastoreFileByFolderPathWithRange(System.Guid managerId, System.Guid datastoreId, string folderPath, int startIndex, int maxCount, int ticket);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DatastoreFile[] EnumerateDatastoreFileByFolderPathWithOption(System.Guid managerId, System.Guid datastoreId, string folderPath, ZenvoNor.UniversalConnector.FileSearchOption option, int ticket);

    [System.ServiceModel.OperationContractAttribute()]
    int GetTicketForDatastoreFile();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.DatastoreDetail QueryDatastoreDetailByDatastoreId(System.Guid datastoreId);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteDatastoreFile(System.Guid managerId, System.Guid datastoreId, string folderPath, ZenvoNor.Model.DatastoreFile[] datastoreFiles);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DatastoreFile[] EnumerateISODatastoreFile(System.Guid hostId, System.Guid vmModelId, System.Guid resourcePoolId, System.Guid vmsMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DatastoreFile[] EnumerateISODatastoreFileWithVmAgent(System.Guid hostId, System.Guid vmModelId, System.Guid resourcePoolId, System.Guid vmsMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    void SaveGraphSetting(ZenvoNor.UniversalConnector.GraphSetting[] graphSettings);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteGraphSetting(ZenvoNor.UniversalConnector.SettingCondition[] settingConditions);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.GraphSetting GetGraphSetting(ZenvoNor.UniversalConnector.SettingCondition[] settingConditions);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MonitoringProfile GetMonitoringProfile(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MonitoringProfile SetMonitoringProfile(ZenvoNor.ElementType type, System.Guid targetId, ZenvoNor.Model.MonitoringProfile monitorProfile);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerGroup, ZenvoNor.Model.MonitoringProfile> EnumerateMonitoringGroup(string[] managerNameList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MonitoringProfile[] EnumerateReferenceMonitoringProfile();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MonitoringProfile QueryMonitoringProfile(System.Guid targetProfileId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MonitoringProfile CreateMonitoringProfile(ZenvoNor.Model.MonitoringProfile monitorProfile);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MonitoringProfile UpdateMonitoringProfile(ZenvoNor.Model.MonitoringProfile monitorProfile);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteMonitoringProfile(System.Guid[] monitorProfileIdList);

    [System.ServiceModel.OperationContractAttribute()]
    void CopyMonitoringProfile(System.Guid[] monitorProfileIdList);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<string, int> EnumerateMonitoringSettingNames();

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<string, int> EnumerateMonitoringInterval();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MonitoringProfile[] EnumerateAvailableMonitoringProfile(System.Guid targetId, ZenvoNor.ElementType targetType);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.MonitoringHost[] EnumerateMonitoringHostByGroupIds(System.Guid[] groupIds);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskVolumeDetail[] EnumerateDiskVolumeDetailByServerDefinitionId(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MonitoringProfile GetiStorageMonitoringProfile();

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.DiskArray, ZenvoNor.Model.MonitoringProfile> EnumerateMonitoringDiskArray(string[] managerNameList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdsAndManaged(System.Guid[] diskArrayIdentifiers, ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.MonitoringProfile> EnumerateMonitoringResourcePool(string[] managerNameList);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateUserAccountSetting(ZenvoNor.Model.UserAccount user, System.Guid[] groupIds, System.Guid[] roleIds);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateRoleSetting(ZenvoNor.Model.Role role, ZenvoNor.Model.Privilege[] privilegeList, System.Guid[] userGroupIdList, System.Guid[] userIdList);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<ZenvoNor.Model.Privilege, bool>> EnumerateUserPrivilege(System.Guid userId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    void AddRolesToResource(ZenvoNor.Model.RoleRelation relation, System.Guid[] roleIdList);

    [System.ServiceModel.OperationContractAttribute()]
    void ChangeRolesToResource(ZenvoNor.Model.RoleRelation relation, System.Guid[] roleIdList);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateAvailableRoleSettingByUserId(System.Guid userId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.UserAccount QueryUserAccountByName(string userName);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.Role[] EnumerateAllRoleByUserId(System.Guid userId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateUserAccountSetting(ZenvoNor.Model.UserAccount userAccount, bool updatePassword, System.Guid[] groupIds, ZenvoNor.UniversalConnector.RoleSetting[] roleSettings);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    ZenvoNor.Model.MachineProfile GetMachineProfile(ZenvoNor.ElementType type, System.Guid targetId, System.Guid modelId);

    [System.ServiceModel.OperationContractAttribute()]
    void SetMachineProfile(ZenvoNor.ElementType type, System.Guid targetId, ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    string ReconstructMachine(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    string RevertMachine(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    string ApplyMachineProfile(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    string ChangeMachineConfiguration(System.Guid[] machineIds, ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    string ChangeMachineConfigurationWithInfo(System.Guid[] machineIds, ZenvoNor.Model.MachineProfile machineProfile, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    void ChangeMachineStatus(System.Guid[] machineIds, string mode);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineDetail[]> EnumerateVirtualMachineByDiskPartitionId(System.Guid[] diskpartitionIds);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineDetail[]> EnumerateVirtualMachineByDiskPartitionIdBySystemDisk(System.Guid[] diskpartitionIds);

    [System.ServiceModel.OperationContractAttribute()]
    string RegisterMachine(System.Guid physicalGroupId, System.Guid uuid, string name, string mac, string dpmAddress);

    [System.ServiceModel.OperationContractAttribute()]
    string RegisterMachineForce(System.Guid physicalGroupId, System.Guid uuid, string name, string mac, string dpmAddress);

    [System.ServiceModel.OperationContractAttribute()]
    string UnregisterMachine(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    void AssignLogicalMachine(System.Guid logicalMachineId, System.Guid physicalMachineId, string profileName, bool isForce);

    [System.ServiceModel.OperationContractAttribute()]
    string ReleaseLogicalMachine(System.Guid machineIdentifier, bool isForce);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.LatestJobInformation EnumerateLatestJob(System.TimeSpan interval, int count, System.Nullable<System.DateTime> jobUpdateDate, System.Nullable<System.DateTime> actionUpdateDate);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.LatestJobInformation EnumerateLatestLogHistory(int count, System.Nullable<System.DateTime> updateDate);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ManagementLogHistory[] EnumerateLogHistoryAll(ZenvoNor.EventHistoryLevel level, System.Collections.Generic.Dictionary<string, string> searchKey);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroup[] EnumerateResourcePoolAllocatableGroup(System.Guid resourcePoolCompoundId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroup[] EnumerateResourceAvailableGroup();

    [System.ServiceModel.OperationContractAttribute()]
    string NotifyMachineLocation(System.Guid targetGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Guid CopyGroup(System.Guid serverGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Guid CopyGroupWithName(System.Guid serverGroupId, string destinationName);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroup GetCategoryOrModelByPath(string fullPath);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroup GetTopGroup(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.ServerGroupDetail[] EnumerateSubGroupAllByType(System.Guid categoryIdentifier, ZenvoNor.ServerGroupType type);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateGroupAndModel(ZenvoNor.Model.ServerGroup group, ZenvoNor.Model.ServerGroup defaultModel);

    [System.ServiceModel.OperationContractAttribute()]
    bool CanChangeGroupType(System.Guid groupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateServerGroupAndPolicies(ZenvoNor.UniversalConnector.ServerGroupPolicyDetail serverGroupPolicyDetail);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string[] CreateReport(System.Guid targetId, string definitionFile, string outputFile, System.DateTime startTime, System.TimeSpan period, System.TimeSpan interval);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateMachineAccountDefinition(System.Guid serverDefinitionId, ZenvoNor.Model.MachineAccount machineAccount, ZenvoNor.Model.Protocol[] protocols, bool isOverwrite);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateMachineAccountDefinition(System.Guid serverDefinitionId, ZenvoNor.Model.MachineAccount machineAccount, System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, bool>[] protocolList);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteMachineAccountDefinition(System.Guid serverDefinitionId, ZenvoNor.ConnectType[] connectTypes);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineProfile GetLogicalMachineProfile(System.Guid serverDefinitionId);

    [System.ServiceModel.OperationContractAttribute()]
    void CreateLogicalMachineProfile(System.Guid serverDefinitionId, ZenvoNor.Model.MachineProfile profile, bool forceUpdate);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateLogicalMachineProfile(System.Guid serverDefinitionId, ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateLogicalMachineProfileWithCreate(System.Guid serverDefinitionId, ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteLogicalMachineProfile(System.Guid serverDefinitionId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Guid[] EnumerateHostIdBySmartGroupPath(string groupPath, string smartGroupPath);

    [System.ServiceModel.OperationContractAttribute()]
    string ResourceToGroupPool(System.Guid serverGroupIdentifier, System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string ResourceToSystemPool(System.Guid serverGroupIdentifier, System.Guid[] machineIdentifierList, bool poolFlag, bool isForceRelease, bool isLogicalMachineRelease);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteResourceFromPool(System.Guid serverGroupIdentifier, System.Collections.Generic.KeyValuePair<System.Guid, System.Guid>[] targetList);

    [System.ServiceModel.OperationContractAttribute()]
    string AssignResource(System.Guid serverGroupIdentifier, System.Guid machineIdentifier, System.Guid serverDefinitionIdentifier, bool isSoftwareInstall, System.Guid resourcePoolId, bool operationFlag);

    [System.ServiceModel.OperationContractAttribute()]
    string ReleaseResource(System.Guid serverGroupIdentifier, System.Guid[] machineIdentifierList, bool poolFlag, bool isForceRelease, bool isLogicalMachineRelease, bool operationFlag);

    [System.ServiceModel.OperationContractAttribute()]
    string TakeOverMachine(System.Guid sourceMachineId, System.Guid destinationMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    string ChangeResourceGroup(System.Guid sourceServerGroupIdentifier, System.Guid destinationServerGroupIdentifier, System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string DistributeSoftwareToMachine(System.Guid machineIdentifier, bool option);

    [System.ServiceModel.OperationContractAttribute()]
    string DistributeSoftwareToMachinesInGroup(System.Guid serverGroupIdentifier, bool option, bool isSequential);

    [System.ServiceModel.OperationContractAttribute()]
    string DistributeSoftwareToMachinesInGroupWithSoftware(System.Guid serverGroupIdentifier, ZenvoNor.Model.ScenarioCollection softwareList, bool isSequential);

    [System.ServiceModel.OperationContractAttribute()]
    string DistributeSoftwareToMachineWithSoftware(System.Guid machineIdentifier, ZenvoNor.Model.ScenarioCollection softwareList);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateVirtualMachine(ZenvoNor.Model.Machine machineVM, System.Guid serverGroupIdentifier, System.Guid machineVmsIdentifier, System.Guid vmfsIdentifier, System.Guid[] hostIds, System.Guid resourcePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    string CloneVirtualMachine(string machineName, System.Guid templateIdentifier, System.Guid vmsMachineIdentifier, System.Guid vmfsIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteVirtualMachine(System.Guid[] machineIdentifierList, bool deleteDisk);

    [System.ServiceModel.OperationContractAttribute()]
    string MoveVirtualMachine(System.Guid sourceVMServerIdentifier, System.Guid destinationVMServerIdentifier, System.Guid[] machineIdentifierList, System.Guid vmfsIdentifier, bool isMigrate, bool isMove, bool isFailover, bool autoPowerOn, bool isMigrateWithSuspend, bool isMoveWithShutdown, bool isMoveOnlySystemDisk, bool ignorePlacementRule);

    [System.ServiceModel.OperationContractAttribute()]
    string RecoverFailover(System.Guid sourceVMServerId);

    [System.ServiceModel.OperationContractAttribute()]
    System.Guid[] SetMaintenanceMode(System.Guid[] machineIdentifierList, ZenvoNor.MaintenanceStatus maintenanceStatus);

    [System.ServiceModel.OperationContractAttribute()]
    string ResetHardwareStatus(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string ResetExecuteStatus(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteTemplate(System.Guid[] scenarioIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string CollectAll();

    [System.ServiceModel.OperationContractAttribute()]
    string CollectManager(System.Guid[] managerIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string CollectResource(ZenvoNor.DataAccess.TreeNodeItem[] treeNodeitemList);

    [System.ServiceModel.OperationContractAttribute()]
    string CollectLoadBalancer();

    [System.ServiceModel.OperationContractAttribute()]
    string CollectStorage();

    [System.ServiceModel.OperationContractAttribute()]
    string CollectSwitch();

    [System.ServiceModel.OperationContractAttribute()]
    string CollectSoftware(ZenvoNor.ScenarioType type);

    [System.ServiceModel.OperationContractAttribute()]
    void CancelJob(string jobId);

    [System.ServiceModel.OperationContractAttribute()]
    string ChangeGroupOfMachineByPath(string destServerGroupPath, string srcServerGroupPath, string srcMachineName, int number);

    [System.ServiceModel.OperationContractAttribute()]
    string ExchangeRunningMachineOfPoolMachineByPath(string serverGroupPath, string machineName);

    [System.ServiceModel.OperationContractAttribute()]
    string RunMachineAtGroupByPath(string serverGroupPath, string machineName, int number);

    [System.ServiceModel.OperationContractAttribute()]
    string RunMachineAtGroupWithServerDefinitionByPath(string serverGroupPath, string netInfo, string machineName);

    [System.ServiceModel.OperationContractAttribute()]
    string PoolMachineAtGroupByPath(string serverGroupPath, string machineName, int number);

    [System.ServiceModel.OperationContractAttribute()]
    string SetMaintenanceStatusByGroupPath(bool status, string serverGroupPath, string machineName);

    [System.ServiceModel.OperationContractAttribute()]
    string PowerOffMachineByPath(string serverGroupPath, string[] machineNameList);

    [System.ServiceModel.OperationContractAttribute()]
    string RebootMachineByPath(string serverGroupPath, string[] machineNameList, bool isQuick);

    [System.ServiceModel.OperationContractAttribute()]
    string PowerOnMachineByPath(string serverGroupPath, string[] machineNameList, bool isQuick);

    [System.ServiceModel.OperationContractAttribute()]
    string DistributeSoftwareByPath(string serverGroupPath, bool isCompulsion, bool isSequential, string software);

    [System.ServiceModel.OperationContractAttribute()]
    string DistributeSoftwareToMachineByPath(string serverGroupPath, string machineName, bool isCompulsion, bool isSoft, string software);

    [System.ServiceModel.OperationContractAttribute()]
    string DistributeSoftwareToMachineByName(string machineName, string software);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateVMByPath(string serverGroupPath, string vmName, string vmsName, string vmfsName, string netInfo);

    [System.ServiceModel.OperationContractAttribute()]
    string MoveVMByPath(string serverGroupPath, string vmName, string netInfo);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteVMByPath(string serverGroupPath, string vmName, bool deleteDisk);

    [System.ServiceModel.OperationContractAttribute()]
    string RemoveVMByPath(string serverGroupPath, string vmName);

    [System.ServiceModel.OperationContractAttribute()]
    string MigrateVMByPath(string serverGroupPath, string machineName, string vmsName, bool isMove, bool autoPowerOn);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.ObjectModel.ReadOnlyCollection<ZenvoNor.UniversalConnector.GroupInfo> GetGroupList();

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.ObjectModel.ReadOnlyCollection<ZenvoNor.UniversalConnector.GroupInfo> GetPolicyList(string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineCollection GetMachineList(string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.ObjectModel.ReadOnlyCollection<string> GetSoftwareList(string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    void ChangeUserPassword(string userName, string oldPass, string newPass);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ServerGroup SearchPolicy(string groupName, string policyName);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.HardwarePartsStatus[] EnumerateHardwarePartsStatus(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateHardwarePartsStatusByEnum(System.Guid machineId, ZenvoNor.HardwarePartsStatusName partsName, ZenvoNor.HardwarePartsState status);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateHardwarePartsStatusByString(System.Guid machineId, string partsName, string status);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.HardwarePartsStatusHistory[] EnumerateHardwarePartsStatusHistory(ZenvoNor.DataAccess.HardwarePartsStatus partsStatus);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.DataAccess.HardwarePartsStatusHistory[] EnumerateHardwarePartsStatusHistoryAll(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteHardwarePartsStatus(System.Guid machineId, string[] partsNames);

    [System.ServiceModel.OperationContractAttribute()]
    string RegisterFilter();

    [System.ServiceModel.OperationContractAttribute()]
    string UnregisterFilter(string mngtarget);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.ManagementLogHistoryCollection EnumerateLogHistory(System.Guid guid, System.DateTime dateTime, int days, ZenvoNor.EventHistoryLevel level, System.Collections.Generic.Dictionary<string, string> search);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.UniversalConnector.JobDetail[] EnumerateJobDetailLastUpdate(System.DateTime lastUpdateTime);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> EnumerateMachineAccessHistory(bool gather, bool notCharged, bool needProfile);

    [System.ServiceModel.OperationContractAttribute()]
    void SetMachineChargedById(System.Guid[] ids);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteCharged();

    [System.ServiceModel.OperationContractAttribute()]
    System.Guid[] EnumerateMachineIdOfAccessHistory();

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> EnumerateMachineAccessHistoryDetailByMachineIds(bool gather, bool notCharged, bool needProfile, System.Guid[] ids);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> EnumerateMachineAccessHistoryDetailNotGather(bool notCharged, bool needProfile, System.Guid[] ids);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.MachineHistorySummary[] GetMachineAccessHistorySummary();

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteAccessHistoryByMode(bool noMachineDelete, int deleteOldDays);

    [System.ServiceModel.OperationContractAttribute()]
    void DeleteAccessHistoryByIds(System.Guid[] historyIds);

    [System.ServiceModel.OperationContractAttribute()]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> EnumerateDeletedMachineAccessHistory(bool gather, bool notCharged, bool needProfile);

    [System.ServiceModel.OperationContractAttribute()]
    string PowerOnMachine(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    string PowerOffMachine(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    string ResetMachine(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    string ForceResetMachine(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    string PowerCycleMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string DumpMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string AcpiShutdownMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string LedTurnOnMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string LedTurnOffMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    string RegisterMasterMachine(ZenvoNor.UniversalConnector.RegisterMachineDetail registerMachineDetail);

    [System.ServiceModel.OperationContractAttribute()]
    string FailoverVMServer(System.Guid sourceVMServerIdentifier, System.Guid destinationVMServerIdentifier, bool doMigration, bool doMove, bool doFailover, bool moveAll, bool isMigrateWithSuspend, bool isMoveWithShutdown, bool rebootRequest);

    [System.ServiceModel.OperationContractAttribute()]
    string CreateMachineAccount(System.Guid machineId, ZenvoNor.Model.MachineAccount machineAccount, ZenvoNor.TargetRange targetRange, ZenvoNor.Model.Protocol[] protocols, bool isForce, bool isOverwrite);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdateMachineAccount(System.Guid machineId, ZenvoNor.Model.MachineAccount machineAccount, ZenvoNor.TargetRange targetRange, System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, bool>[] protocolList, bool isForce);

    [System.ServiceModel.OperationContractAttribute()]
    string UpdateMachineAccountEx(ZenvoNor.UniversalConnector.UpdateMachineAccountSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteMachineAccount(System.Guid machineId, ZenvoNor.ConnectType[] connectTypeList);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteMachineAccountEx(ZenvoNor.UniversalConnector.DeleteMachineAccountSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    string CollectGroup(ZenvoNor.DataAccess.TreeNodeItem[] treeNodeitemList, ZenvoNor.CollectTargetMap collectTargetRequest, ZenvoNor.CollectPriority priority);

    [System.ServiceModel.OperationContractAttribute()]
    string RefreshMachine(System.Guid[] machineIdentifierList, ZenvoNor.CollectTargetMap collectTargetRequest, ZenvoNor.CollectPriority priority, bool isSync);

    [System.ServiceModel.OperationContractAttribute()]
    string DistributeSoftwareToMachines(System.Guid[] machineIds, ZenvoNor.Model.ScenarioCollection scenarioCollect, bool isForce, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    string BackupMachine(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    string RestoreMachine(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    string BackupMachineWithDescription(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info, System.Collections.Generic.Dictionary<string, string> backupInfo);

    [System.ServiceModel.OperationContractAttribute()]
    string RestoreMachineWithImage(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info, System.Collections.Generic.Dictionary<string, string> restoreInfo);

    [System.ServiceModel.OperationContractAttribute()]
    string DistributeSoftwareWithOption(System.Guid[] machineIds, System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail> softwareAndOption, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    string DistributeSoftwareWithBackupRestoreOption(System.Guid[] machineIds, System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail> softwareAndOption, System.Collections.Generic.Dictionary<string, int> info, System.Collections.Generic.Dictionary<System.Guid, string> backupOption, System.Collections.Generic.Dictionary<System.Guid, string> restoreOption);

    [System.ServiceModel.OperationContractAttribute()]
    string ModifyRunningMachine(System.Guid[] machineIds, ZenvoNor.ModifyMachineType modifyType, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    string DeleteDpmInformationOfMachines(System.Guid[] machineIds, bool clear, bool force, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.RegularAliveMonitoringConfiguration GetRegularAliveMonitoringConfiguration();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.BmcAliveMonitoringConfiguration GetBmcAliveMonitoringConfiguration();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.AliveMonitoringDefinition GetAliveMonitoringDefinition(System.Guid targetId, System.Guid modelId);

    [System.ServiceModel.OperationContractAttribute()]
    void UpdateRegularAliveMonitoringConfiguration(ZenvoNor.Model.RegularAliveMonitoringConfiguration conf);
}

// The WCF service contract that UniversalConnectorServerClient (this part) calls and
// ZenvoNor.UniversalConnector.UniversalConnectorServer (053) serves. The tree had no copy of it; it is
// written from the client's forwarding calls, one operation each, with the client's signatures.
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IUniversalConnectorServer")]
public interface IUniversalConnectorServer
{
    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetailCollection EnumerateUnusedMachineDetail(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByVMServerMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineCollection EnumerateVMServerByGroupInfo(System.Guid hostIdentifier, System.Guid vmModelGroupIdentifier, System.Guid resourcePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetailCollection EnumerateDeletableMachineDetail();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByManagedStatus(ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetail GetVMServerMachineByVMMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string GetVMServerNameByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PartsCollection EnumeratePartsByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PartsCollection EnumeratePartsByMachineIdAndType(System.Guid machineIdentifier, ZenvoNor.PartsType partsType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PartsCollection EnumerateUnusedPartsByType(ZenvoNor.PartsType partsType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateMachineNetworkSetting(System.Guid machineIdentifier, ZenvoNor.Model.Parts partsNic, System.Guid devicePortIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateMachineStorageSetting(System.Guid machineIdentifier, ZenvoNor.Model.Parts partsHba);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeletePartsByMachineId(System.Guid machineIdentifier, System.Guid[] partsIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.PartsGroup, ZenvoNor.Model.Parts> GetMachineSocketInfo(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateNetworkDevice(ZenvoNor.Model.NetworkDevice[] networkDevice, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkDeviceCollection QueryNetworkDevice(System.Guid[] networkDeviceIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDevice();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByManagerId(System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByLoadBalancerGroupId(System.Guid loadBalancerGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByMachineIdAndType(System.Guid machineIdentifier, ZenvoNor.NetworkDeviceType networkDeviceType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateVLAN(ZenvoNor.Model.DeviceVlan deviceVlan, ZenvoNor.Model.DevicePort[] portList, System.Guid switchIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdateVLAN(ZenvoNor.Model.DeviceVlan deviceVlan, ZenvoNor.Model.DevicePort[] portList, System.Guid switchIdentifier, ZenvoNor.Model.TrafficShapingPolicy trafficshappingPolicy);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteVLAN(System.Guid[] deviceVlanIdentifierList, System.Guid switchIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DeviceVlan QueryVLAN(System.Guid vLANIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DeviceVlanCollection EnumerateVLANBySwitchId(System.Guid switchIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DeviceVlanCollection EnumerateDeviceVlanByVMServerId(System.Guid vmsMachineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DevicePortCollection EnumerateDevicePortByVlanId(System.Guid deviceVlanIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DevicePortCollection EnumerateDevicePortBySwitchId(System.Guid switchIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DevicePortCollection EnumerateDevicePortByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DevicePortCollection EnumerateUnusedDevicePortBySwitchId(System.Guid switchIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DevicePortCollection EnumerateDevicePortByPartsId(System.Guid partsIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateLoadBalancerGroup(ZenvoNor.Model.LoadBalancerGroup loadBalancerGroup, System.Guid loadBalancerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateLoadBalancerGroup(ZenvoNor.Model.LoadBalancerGroup loadBalancerGroup, System.Guid loadBalancerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteLoadBalancerGroup(System.Guid[] loadBalancerGroupIdentifierList, System.Guid loadBalancerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.LoadBalancerGroup QueryLoadBalancerGroup(System.Guid loadBalancerGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.LoadBalancerGroupCollection EnumerateLoadBalancerGroupByLoadBalancerId(System.Guid loadBalancerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.LoadBalancerGroupCollection EnumerateLoadBalancerGroupByServerGroupId(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateServerGroupLoadBalancerGroupSetting(System.Guid serverGroupIdentifier, System.Guid[] loadBalancerGroupIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.LoadBalancerGroupCollection EnumerateLoadBalancerGroup();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateGroup(ZenvoNor.Model.ServerGroup serverGroup);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateGroupAndPolicy(ZenvoNor.Model.ServerGroup serverGroup, string policyName, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateGroup(ZenvoNor.Model.ServerGroup serverGroup, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetPolicyToGroup(System.Guid groupIdentifier, string policyName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetPoliciesToGroup(System.Guid groupIdentifier, string[] policyNameList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteGroup(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroup QueryGroup(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.PortDetail[] EnumeratePortDetailByNetworkDeviceId(System.Guid networkDeviceId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PrivateVlan[] EnumeratePrivateVlanBydvSwitchId(System.Guid dvSwitchId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreatePrivateVlan(ZenvoNor.Model.PrivateVlan privateVlan, System.Guid dvSwitchId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeletePrivateVlan(System.Guid[] privateVlanIds, System.Guid dvSwitchId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PrivateVlan QueryPrivateVlan(System.Guid privateVlanId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdatePrivateVlan(ZenvoNor.Model.PrivateVlan privateVlan);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DisconnectVlanPort(System.Guid vlanId, System.Guid[] devicePortIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.NetworkDevice, ZenvoNor.UniversalConnector.PortDetail[]> EnumeratePortDetailWithNetworkDeviceByVlanId(System.Guid vlanId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.PortDetail QueryPortDetail(System.Guid devicePortId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Network[] EnumerateNetwork();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Network[] EnumerateAvailableNetwork(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkSetting[] EnumerateNetworkSetting();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkSetting QueryNetworkSetting(System.Guid networkId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkSetting QueryNetworkSettingInfo(System.Guid networkId, bool isSync);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkSetting CreateNetworkSetting(ZenvoNor.Model.NetworkSetting networkSetting, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkSetting UpdateNetworkSetting(ZenvoNor.Model.NetworkSetting networkSetting, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteNetwork(System.Guid[] networkIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string GetTagByNetworkId(System.Guid networkId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerGroup, ZenvoNor.UniversalConnector.VlanDetail[]> EnumerateVlanDetailSettingByNetworkId(System.Guid networkId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.VlanDetail[] EnumerateVlanDetailByVMServerId(System.Guid vmsMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkDevice[] EnumerateVirtualSwitchByVMServerId(System.Guid vmsMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkDevice[] EnumerateDistributedVirtualSwitchByDataCenterId(System.Guid dataCenterId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NetworkSetting[] EnumerateNetworkSettingByGroupId(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ConnectNetworkSettingToGroup(System.Guid groupId, ZenvoNor.Model.NetworkSetting[] networkSettings);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DisconnectNetworkSettingFromGroup(System.Guid groupId, ZenvoNor.Model.NetworkSetting[] networkSettings);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<ZenvoNor.Model.NetworkDevice, ZenvoNor.UniversalConnector.PortDetail[]>> GetDifferencePortInfo(System.Guid vlanId, System.Guid[] devicePortIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DisconnectPortFromVlan(System.Guid portId, System.Guid[] vlanIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.VlanDetail[] EnumerateNetworkPool(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string[] EnumeratePortGroupNameByGroupInfo(System.Guid vmModelGroupId, System.Guid hostId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.NetworkType, string[]> EnumerateVirtualNetworkNameByGroupInfo(System.Guid groupId, System.Guid hostId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DeviceVlan[] EnumerateDeviceVlanByManagerId(System.Guid managerId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.TrafficShapingPolicy[] EnumerateTrafficShapingPolicyByVlanId(System.Guid vlanId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.LBRealServer[] EnumerateLBRealServer(System.Guid targetLbGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ReleaseLBRealServer(System.Guid lbGroupId, System.Guid[] targetIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.NetworkDetail[] EnumerateNetworkDetail(System.Guid groupId, bool isSync);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VlanSetting[] EnumerateUsedVlanInfo();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.IpAddressDetail QueryIpAddressDetailById(System.Guid ipAddressPoolId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.FirewallSetting QueryFirewallSetting(System.Guid firewallSettingId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.FirewallProfile QueryFirewallProfile(System.Guid firewallProfileId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.FirewallProfile[] EnumerateFirewallProfile();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CollectFirewall();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateFirewall(ZenvoNor.Model.NetworkDevice networkDevice);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ReleaseFirewall(System.Guid[] networkDeviceIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    object CreateFirewallProfile(ZenvoNor.Model.FirewallProfile firewallProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    object DeleteFirewallProfile(System.Guid[] firewallProfileIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    object UpdateFirewallProfile(ZenvoNor.Model.FirewallProfile firewallProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdateFirewallSettingStatus(System.Guid networkId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ReapplyFirewallSetting(System.Guid networkId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ApplyVirtualTenantNetwork(System.Guid networkId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualTenantNetwork[] EnumerateVirtualTenantNetwork();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualTenantNetwork[] EnumerateVirtualTenantNetworkByControllerId(System.Guid controllerId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualTenantNetworkInfo[] EnumerateVirtualTenantNetworkInfo();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualTenantNetworkInfo[] EnumerateVirtualTenantNetworkInfoByControllerId(System.Guid controllerId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualTenantNetworkInfo GetVirtualTenantNetworkInfo(System.Guid vtnId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteVirtualTenantNetwork(System.Guid[] targetIds, ZenvoNor.NetworkNodeType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualNetworkScope[] EnumerateVxlanScope(System.Guid serverId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualNetworkScope[] EnumerateVxlanScopeInfo(System.Guid serverId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualNetworkScope QueryVirtualNetworkScope(System.Guid scopeId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateVxlan(ZenvoNor.Model.OverlayVlanSetting vxlanSetting);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteVxlan(System.Guid vxlanId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UserAccountType LogOn(string userName, string password, string clientInformation);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void LogOff();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.License GetLicenseSummary();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.License[] EnumerateLicense();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void AddLicense(string licenseKey);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteLicense(string licenseKey);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateUserAccount(ZenvoNor.Model.UserAccount userAccount, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UserAccountType>> roles, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.UserAccount QueryUserAccount(System.Guid userAccountIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateRoleInfo(ZenvoNor.UniversalConnector.RoleInfo roleInfo);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateRoleInfo(ZenvoNor.UniversalConnector.RoleInfo roleInfo);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleInfo QueryRoleInfo(System.Guid roleInfoIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteRoleInfo(System.Guid[] roleInfoIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleInfo[] EnumerateRoleInfo();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleInfo[] EnumerateRoleInfoByUserAccountId(System.Guid userAccountIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleInfo[] EnumerateUnusedRoleInfoByUserAccountId(System.Guid userAccountIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleInfo[] EnumerateRoleInfoByGroupId(System.Guid groupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleInfo[] EnumerateUnusedRoleInfoByGroupId(System.Guid groupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetRoleInfoToUser(System.Guid userAccountIdentifier, System.Guid[] roleInfoIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetRoleInfoToGroup(System.Guid groupIdentifier, System.Guid[] roleInfoIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroupCollection EnumerateGroupByRoleInfoId(System.Guid roleInfoIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<string, string> EnumerateEnvironmentSettings();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateEnvironmentSettings(System.Collections.Generic.Dictionary<string, string> settings);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SendTestMail(System.Collections.Generic.Dictionary<string, string> settings);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateManager(ZenvoNor.Model.Manager manager, System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdateManager(ZenvoNor.Model.Manager manager, System.Guid managerIdentifier, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Machine GetPhysicalMachine(System.Guid logicalMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Machine GetLogicalMachine(System.Guid physicalMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Machine[] EnumerateLogicalMachine();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.MachineDetail, ZenvoNor.Model.MachineDetail> EnumerateLogicalMachineDetail();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.MachineDetail, ZenvoNor.Model.MachineDetail> GetLogicalMachineDetail(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteRunningVirtualMachines(System.Guid groupId, System.Guid[] hostIdList, bool deleteDisk);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CopyVirtualMachine(ZenvoNor.Model.Machine copyMahine, System.Guid sourceMachineId, System.Guid vmsMachineId, System.Guid datastoreId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailByDiskVolumeId(System.Guid diskvolumeId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomProfile GetHostProfile(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomProfile SetHostProfile(ZenvoNor.ElementType type, System.Guid targetId, ZenvoNor.Model.CustomProfile hostProfile, System.Collections.Generic.Dictionary<string, bool> updatePasswords);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ControlFeature(System.Guid machineIdentifier, ZenvoNor.TALTANORSupportFeatures funcValue, bool enable);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.NotSupportedFeature[] GetDisabledFeature(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ComprehensiveDiagnosisHardwarePartsStatus(System.Guid machineId, bool isFlagForHWStutas);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomProfile[] EnumerateHostProfile();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomProfile[] EnumerateReferenceHostProfile(System.Guid targetId, ZenvoNor.ElementType targetType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateBmcAliveMonitoringConfiguration(ZenvoNor.Model.BmcAliveMonitoringConfiguration conf);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.AliveMonitoringDefinition UpdateAliveMonitoringDefinition(ZenvoNor.Model.AliveMonitoringDefinition def);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.IO.Stream GetConsoleThumbnailImage(System.Guid machineIdentifier, int width, int height, bool refresh);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateCustomObject(ZenvoNor.UniversalConnector.CreateCustomObjectSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteCustomObject(ZenvoNor.UniversalConnector.DeleteCustomObjectSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomObject[] FetchCustomObject(ZenvoNor.UniversalConnector.FetchCustomObjectSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ChangeObjectStatus(System.Guid[] targetIds, ZenvoNor.ElementType type, string[] mode);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ResetObjectHardwareStatus(System.Guid[] targetIds, ZenvoNor.ElementType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ConnectTargetResource(System.Guid customObjectId, System.Guid resourceId, ZenvoNor.ElementType type, ZenvoNor.ObjectDirection direction);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DisconnectTargetResource(System.Guid customObjectId, System.Guid[] resourceIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdateObject(System.Guid targetId, ZenvoNor.ElementType type, ZenvoNor.Model.CustomObject co, bool isPolicyUpdate);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomObject[] EnumerateCustomObject();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomObject[] EnumerateCustomObjectAll();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.CustomObjectDetail[] EnumerateCustomObjectDetail();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.CustomObjectDetail QueryCustomObjectDetail(System.Guid customObjectId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.CustomObjectNodeDetail QueryCustomObjectNodeDetail(System.Guid nodeId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PolicyCollection EnumeratePolicyOfTarget(System.Guid targetId, ZenvoNor.ElementType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateObjectByXml(ZenvoNor.UniversalConnector.UpdateObjectByXmlSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomProperty[] EnumerateCustomProperty(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomProperty[] EnumerateCustomPropertyByType(System.Guid targetId, ZenvoNor.CustomPropertyType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomProperty[] EnumerateCustomPropertyOfVirtualMachine(System.Guid vmId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateCustomProperty(ZenvoNor.Model.CustomProperty[] customPropertyList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateDependencySetting(ZenvoNor.Model.DependencySetting dependencySetting);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteDependencySetting(System.Guid[] dependencySettingIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateDependencySetting(ZenvoNor.Model.DependencySetting dependencySetting);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DependencySetting GetDependencySetting(System.Guid dependencySettingId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DependencySetting[] EnumerateDependencySetting();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateServerDependency(ZenvoNor.Model.ServerDependency[] serverDependencies);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteServerDependency(System.Guid[] serverDependencyIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerDependency[] EnumerateServerDependency(System.Guid dependencySettingId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.EventHistory[] EnumerateEventHistory(System.DateTime baseDate, int index, ZenvoNor.Model.EventFilter[] filterList, System.Guid[] identifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.EventAction[] EnumerateEventActionByEventHistoryId(System.Guid eventHistoryIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ManagementLogHistory[] EnumerateLogHistoryByEventNumber(ZenvoNor.EventHistoryLevel level, string eventNumber);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ManagementLogHistory[] EnumerateLogHistoryByJobNumber(ZenvoNor.EventHistoryLevel level, System.Collections.Generic.KeyValuePair<int, int>[] jobNumber);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateEventConfirmed(System.Collections.Generic.KeyValuePair<System.Guid, bool>[] confirmed);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.EventHistory GetEventHistoryByEventNumber(string eventNumber);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ManagementLogHistory[] EnumerateLogHistoryByModel(System.Guid identifier, string name, ZenvoNor.ElementType type, System.Guid baseId, bool periodFlag, int maxCount, ZenvoNor.EventHistoryLevel level);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.JobDetail[] EnumerateJobHistoryByModel(System.Guid identifier, string name, ZenvoNor.ElementType type, System.Guid baseId, bool periodFlag, int maxCount);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.UniversalConnector.EventInfo, ZenvoNor.DisableEventType> EnumerateDisableEvents();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateDisableEvent(ZenvoNor.UniversalConnector.EventInfo[] providerEventList, ZenvoNor.DisableEventType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateDisableEventByNumber(string[] eventNumberList, ZenvoNor.DisableEventType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteDisableEvent(ZenvoNor.UniversalConnector.EventInfo[] providerEventList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.EventHistory[]> EnumerateStatusErrorEventByTargetId(System.Guid[] targetIds, ZenvoNor.StatusType statusType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.EventHistory[] EnumerateEventHistoryOfTarget(System.Guid targetId, ZenvoNor.ElementType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomProfile CreateHostProfile(ZenvoNor.Model.CustomProfile hostProfile, System.Collections.Generic.Dictionary<string, bool> updatePasswords);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteHostProfile(System.Guid[] hostProfileIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomProfile UpdateHostProfile(ZenvoNor.Model.CustomProfile hostProfile, System.Collections.Generic.Dictionary<string, bool> updatePasswords);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineProfile[] EnumerateNamedMachineProfile();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineProfile CreateNamedMachineProfile(ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteNamedMachineProfile(System.Guid[] machineProfileIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineProfile UpdateNamedMachineProfile(ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineProfileSetting[] EnumerateReferenceMachineProfile();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineProfile GetNamedMachineProfileById(System.Guid namedMachineProfileId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineProfileSetting[] EnumerateReferenceMachineProfileByTargetId(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.IpAddressDefinition[] EnumerateIPAddressInfoByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RebootMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RebootMachineWithInfo(System.Guid[] machineIdentifierList, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string SuspendMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string StartupMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string StartupMachineWithInfo(System.Guid[] machineIdentifierList, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ShutdownMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PlacementRestrictionDetail[] EnumerateLegacyRestriction(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.PlacementRestriction, ZenvoNor.OptimalPlacement.RestrictionErrorType> VerifyPlacementRestriction(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.RestrictionGroup[] EnumerateRestrictionGroup(System.Guid parentId, ZenvoNor.RestrictionGroupType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.RestrictionGroup GetRestrictionGroupById(System.Guid restGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerDefinition[] EnumerateServerDefinitionByRestrictionGroup(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    object SetRestrictionGroup(System.Guid id, System.Guid parentId, string name, System.Guid[] members);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    object DeleteRestrictionGroup(System.Guid id);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.RestrictionType> SelectRestrictionGroupWithVMRelation(System.Guid groupId, ZenvoNor.Model.RestrictionGroup[] restrictionGroups);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    object SetPlacementRestriction(ZenvoNor.Model.PlacementRestriction restriction);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    object DeletePlacementRestriction(System.Guid[] placementRestrictionIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    object DeletePlacementRestrictionByGroupId(System.Guid groupId, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    object SetHomePosition(System.Guid groupId, System.Guid sourceId, System.Guid targetId, string keyword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerDefinition, ZenvoNor.Model.ServerDefinition> ShowHomePosition(System.Guid groupId, string keyword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string[] ShowHomePositionKeys(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    object DeleteHomePosition(System.Guid groupId, System.Guid hostId, string keyword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ApplyHomePosition(System.Guid groupId, System.Guid targetId, string keyword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Guid[] EnumerateMachineIdBySmartGroupPath(string groupPath, string smartGroupPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineProfile[] EnumerateNamedMachineProfileWithEstimated(System.Guid groupId, System.Guid resourcePooolId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerDefinition, ZenvoNor.Model.MachineDetail> EnumerateHostDetailAndMonitoringIp(System.Guid[] groupIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerDefinition, ZenvoNor.Model.MachineDetail> EnumerateHostDetailByGroupId(System.Guid groupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.Parts[]> EnumeratePartsByMachineIds(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DeviceSlotInformation[] EnumerateDeviceSlots(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateVirtualMachineWithCount(string vmName, System.Guid serverGroupIdentifier, System.Guid machineVmsIdentifier, System.Guid vmfsIdentifier, int count);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateEmptyMachineToGroup(ZenvoNor.Model.Machine vm, System.Guid serverGroupId, System.Guid machineVmsId, System.Guid vmfsId, System.Guid[] serverDefinitionIds, System.Guid resourcePoolId, int osNameCode, ZenvoNor.Model.DatastoreFile[] imageFiles);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateEmptyVirtualMachine(ZenvoNor.Model.Machine vm, System.Guid vmsId, ZenvoNor.Model.MachineProfile profile, int osCode);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ReadHardwarePartsStatus(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UniversalConnector.MachineProcessor> GetMachinesSocketInfo(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualMachineFormat[] GetVirtualMachineFormatByMachineId(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualMachineFormat[] GetVirtualMachineFormatForAllocateByMachineId(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualMachineFormat GetVirtualMachineFormatByType(ZenvoNor.FileExtensionType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualMachineFormat[] GetVirtualMachineFormatByGroup(ZenvoNor.Model.ServerGroup serverGroup, System.Guid resourcePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualMachineFormat[] GetVirtualMachineFormatForAllocateByGroup(ZenvoNor.Model.ServerGroup serverGroup, System.Guid resourcePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineProfile ConvertToMachineProfileFromFile(ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string GetTicketForFileTransfer();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ImportVirtualMachine(ZenvoNor.Model.Machine vm, System.Guid vmServerMachineId, ZenvoNor.Model.DirectoryContents dirContents, ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType type, ZenvoNor.Model.MachineProfile machineProfile, string fileUploadTicket);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ExportVirtualMachine(System.Guid machineId, ZenvoNor.FileExtensionType type, string folderFullPath, string fileDownloadTicket);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ImportVirtualMachineToGroup(ZenvoNor.Model.Machine vm, System.Guid serverGroupId, System.Guid vmServerMachineId, System.Guid datastoreId, System.Guid[] serverDefinitionIds, System.Guid resourcePoolId, ZenvoNor.Model.DirectoryContents dirContents, ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType type, string fileUploadTicket);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ImportAndAssignVirtualMachine(ZenvoNor.Model.Machine vm, System.Guid serverGroupId, System.Guid vmServerMachineId, System.Guid datastoreId, System.Guid[] serverDefinitionIds, System.Guid resourcePoolId, ZenvoNor.Model.DirectoryContents dirContents, ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType type, string fileUploadTicket);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.CustomProfile GetHostProfileByModel(System.Guid hostId, System.Guid modelId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.OsServiceSetting[] EnumerateOsServiceSettingByMachineId(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateOsServiceSetting(ZenvoNor.Model.OsServiceSetting setting);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdateServerManager(System.Guid oldId, System.Guid newId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdateMachineNotifySubSystem(ZenvoNor.Model.Machine machine, bool isUuid, string oldValue, string newValue);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.CheckMachineStatusResult CheckMachineStatus(string modes);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string SetMaintenanceOwner(ZenvoNor.UniversalConnector.SetMaintenanceOwnerSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    void Ping();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string GetPvmProductVersion();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string GetProductVersion();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<string, ZenvoNor.UniversalConnector.JobInfo[]> GetJobList(string jobId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void AddLicenseKeys(string[] licenseKeys);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateRefreshAllTarget(System.Collections.Generic.Dictionary<System.Guid, bool> managerRefreshInfo);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Manager[] EnumerateFailureManager();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DeviceVlan[] EnumerateVlan();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.JobDetail[] EnumerateJobDetail(System.Guid guid, System.DateTime dateTime, int days, System.Collections.Generic.Dictionary<string, string> search);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetailCollection Search(string searchString, bool isRunningMachine);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.TreeNodeItem[] EnumerateTreeNodeItemTop(ZenvoNor.DataAccess.ViewType viewType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.TreeNodeItem[] EnumerateTreeNodeItemAll(ZenvoNor.DataAccess.ViewType viewType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.TreeNodeItem[] EnumerateChildTreeNodeItem(ZenvoNor.DataAccess.ViewType viewType, System.Guid targetIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.ManagementServerInformation[] EnumerateManagementServer();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateManagementServer(ZenvoNor.UniversalConnector.ManagementServerInformation managementServerInformation);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateManagementServer(ZenvoNor.UniversalConnector.ManagementServerInformation managementServerInformation, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteManagementServer(string[] managementServerNameList);

    [System.ServiceModel.OperationContractAttribute()]
    void CollectManagementServerInformation();

    [System.ServiceModel.OperationContractAttribute()]
    ZenvoNor.Model.GroupMachineSummary GetGroupMachineSummary();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.OsNameInformation[] EnumerateOsNameInformation(ZenvoNor.OperatingSystemType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.TimeZoneInformation[] EnumerateTimeZones();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.TimeZoneInformation GetTimeZoneByDisplay(string display);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<string, string> GetViewSummary(ZenvoNor.DataAccess.ViewType viewType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<string, string> GetConsoleInfo(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateRunningGroupOfHost(System.Guid sourceServerGroupIdentifier, System.Guid destinationServerGroupIdentifier, System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateRunningMachineToPool(System.Guid serverGroupIdentifier, System.Guid machineIdentifier, bool sharedPool);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.DataAccess.ViewType, string> GetMachineViewPath(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    bool CheckPassword(ZenvoNor.ElementType modelType, System.Guid targetId, string oldPassword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.GroupConfigInfo GetGroupConfigInfoByGroupId(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.ModelGroupConfigInfo[] EnumerateModelGroupConfigInfoByGroupId(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.HostConfigInfo[] EnumerateHostConfigInfoByGroupId(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.SELInformation GetSELInformation(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ClearSELRecord(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.SensorCategoryInformation[] EnumerateSensor(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetSensorConfiguration(System.Guid machineIdentifier, ZenvoNor.Model.SensorConfiguration[] configuration);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    double? GetWattage(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void LogOnSysmonPfm(string sysmonService, string userName, string password, int port);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    Caltetix.SystemMonitor.Performance.PerformanceDataSeries[] GetDataFromSysmonPfm(Caltetix.SystemMonitor.Performance.QuerySpec[] querySpec);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    Caltetix.SystemMonitor.Performance.PerformanceIndicator[] EnumeratePerformanceIndicator(string sysmonService);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ManagerCollection EnumerateVirtualTop();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PhysicalGroupCollection EnumerateDataCenterByManagerId(System.Guid virtualCenterIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineCollection EnumerateVMServerByDataCenterId(System.Guid dataCenterIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateDataCenter(ZenvoNor.Model.PhysicalGroup dataCenter, System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string AddVMServer(ZenvoNor.Model.Manager vmsManager, System.Guid dataCenterIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteVMServers(System.Guid[] vmsMachineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string MoveVMServers(System.Guid[] vmsMachineIdentifierList, System.Guid sourceDataCenterIdentifier, System.Guid destinationDataCenterIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Manager GetVirtualManagerByDataCenterId(System.Guid dataCenterIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Manager GetVirtualManagerByVMServerMachineId(System.Guid vmServerMachineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Manager GetVirtualManagerByVMMachineId(System.Guid vmMachineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PlacementRestriction[] EnumeratePlacementRestriction();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PlacementRestrictionDetail[] EnumeratePlacementRestrictionDetailByGroupId(System.Guid groupID);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ApplyOptimizedPlacementRule(System.Guid groupId, System.Guid hostId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ConnectVirtualMachineServer(System.Guid[] vmsMachineIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ReconstructImage(System.Guid[] scenarioImageIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string GetDefaultImageName(System.Guid machineId, System.Guid softwareId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail GetSoftwareDetailByScenarioImageId(System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, ZenvoNor.ProtocolStatus>[] EnumerateTargetProtocolByAccount(System.Guid machineId, ZenvoNor.ConnectType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineAccount QueryMachineAccount(System.Guid machineAccountId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineAccount QueryMachineAccountByParentId(System.Guid parentId, ZenvoNor.ConnectType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineAccount[] EnumerateMachineAccount();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineAccount[] EnumerateMachineAccountByParentId(System.Guid parentId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineAccount[] EnumerateMachineAccountRelatedHost();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineAccount[] EnumerateMachineAccountByGroup(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineSummary> EnumerateMachineSummary(System.Guid[] machineIdentifiers, ZenvoNor.MachineSummaryScope scope);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineSummary> EnumerateMachineSummarySpec(ZenvoNor.Model.Machine[] machineList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineSettings> EnumerateMachineSettings();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineSettings GetMachineSettingsByMachineId(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateMachineSpecSetting(ZenvoNor.Model.MachineSpec machineSpec);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.GroupMachineSummary GetGroupMachineSummaryById(System.Guid nodeId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailBySmartGroupIdAndManagedStatus(System.Guid smartGroupId, ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailBySmartGroupIdAndMachineType(System.Guid smartGroupId, ZenvoNor.MachineType machineType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailBySmartSearchAndManagedStatus(System.Guid parentGroupId, ZenvoNor.Model.SmartGroupCondition smartSearch, ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailBySmartSearchAndMachineType(ZenvoNor.Model.SmartGroupCondition smartSearch, ZenvoNor.MachineType machineType, ZenvoNor.RunningStatus? runningStatus);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailByMachineIds(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetail[] EnumerateReplicaMachineDetailByScenarioImageId(System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetail GetMasterReplicaMachineDetailByScenarioImageId(System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    int GetDifferentialCloneInstalledCount(System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetail[] EnumerateDifferentialCloneVMByScenarioImageId(System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateRoleSettingByRoleId(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateAvailableRoleSettingByRoleId(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateRoleSetting(ZenvoNor.Model.Role role, ZenvoNor.Model.Privilege[] privilegeList, ZenvoNor.UniversalConnector.RoleSetting[] groupRoleSettings, ZenvoNor.UniversalConnector.RoleSetting[] userRoleSettings);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateAvailableRole(System.Guid userAccountId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateAvailableUser(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.UserGroup[] EnumerateAvailableUserGroup(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    bool CheckOperationAuthority(ZenvoNor.UniversalConnector.PrivilegeKeyword[] keywordList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.VMSummary[] EnumerateVMSummary(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateAvailableGroupNode(ZenvoNor.ElementType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateVMWithProfile(System.Guid groupId, ZenvoNor.Model.ServerDefinition host, int hostCount, string tag, ZenvoNor.Model.ServiceProfile serviceProfile, System.Guid machineProfileId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateEmptyVMWithProfile(System.Guid groupId, ZenvoNor.Model.ServerDefinition host, int hostCount, string tag, bool isManual, int osCodeNumber, ZenvoNor.Model.DatastoreFile[] imageFiles, ZenvoNor.Model.ServiceProfile serviceProfile, System.Guid machineProfileId, System.Guid templeteId, ZenvoNor.Model.NetworkProfile[] networkProfiles, ZenvoNor.Model.CustomProfile customProfile, ZenvoNor.Model.DirectoryContents dirContents, ZenvoNor.Model.FileContents[] fileContents, ZenvoNor.FileExtensionType extension, string fileUploadTicket);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.MachineDetail, ZenvoNor.Model.MachineProfile> EnumerateVMResourceInfo(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.MachineDetail, ZenvoNor.Model.MachineSummary> EnumerateVMPerformanceInfo(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.VMSummary GetVMSummary(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineProfile[] EnumerateAvailableMachineProfile(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroup GetOrganizationGroup(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServiceProfile GetServiceProfile(ZenvoNor.Model.ServerDefinition model);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateServiceProfile(ZenvoNor.Model.ServiceProfile model);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateServiceProfile(ZenvoNor.Model.ServiceProfile model);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteServiceProfile(ZenvoNor.Model.ServiceProfile model);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, int> GetSmartGroupMachineCountByManagedStatus(System.Guid[] smartGroupIds, ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, int> GetSmartGroupMachineCountByMachineType(System.Guid[] smartGroupIds, ZenvoNor.MachineType machineType, ZenvoNor.RunningStatus? runningStatus);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.SmartGroupCondition GetSmartGroupCondition(System.Guid smartGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.SmartGroupDetail[] EnumerateSmartGroup(string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Guid[] GetTargetGroup(string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateSmartGroup(System.Guid parentGroupId, ZenvoNor.Model.PhysicalGroup smartGroup, ZenvoNor.Model.SmartGroupCondition smartGroupCondition);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateSmartGroup(System.Guid parentGroupId, ZenvoNor.Model.PhysicalGroup smartGroup, ZenvoNor.Model.SmartGroupCondition smartGroupCondition);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteSmartGroup(System.Guid smartGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CopySmartGroup(System.Guid[] smartGroupIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateSmartGroupEx(string smartGroupPath, string join, string target, string formula, string[] values);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteSmartGroupEx(string groupPath, bool isLump);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ImportSmartGroup(string fileName, string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ExportSmartGroup(string fileName, string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateSnapshot(System.Guid[] machineIds, ZenvoNor.Model.Snapshot snapshot);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateSnapshotWithInfo(System.Guid[] machineIds, ZenvoNor.Model.Snapshot snapshot, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Snapshot QuerySnapshot(System.Guid machineId, string snapshotName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Snapshot[] EnumerateSnapshotByMachineId(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdateSnapshot(System.Guid machineId, string oldSnapshotName, ZenvoNor.Model.Snapshot newSnapshot);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteSnapshot(System.Guid machineId, string[] snapshotNameList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RevertToSnapshot(System.Guid machineId, string snapshotName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RevertToSnapshotWithInfo(System.Guid machineId, string snapshotName, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string AddImage(System.Guid softwareId, ZenvoNor.Model.ScenarioImage scenarioImage, System.Guid diskPartitionId, System.Guid vmsMachineId, System.Guid masterVmId, bool isDefault);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteImage(System.Guid softwareId, System.Guid[] scenarioImageIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ScenarioImage QueryScenarioImage(System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ScenarioImage, int> EnumerateScenarioImageOfTemplate(System.Guid softwareId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ChangeDefaultImage(System.Guid softwareId, System.Guid scenarioImageId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateImage(ZenvoNor.Model.ScenarioImage scenarioImage, bool isUpdateRootPassword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ScenarioImageCollection EnumerateBackupImage();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateBackupImage(ZenvoNor.Model.ScenarioImage scenarioImage);

    [System.ServiceModel.OperationContractAttribute()]
    void SetBackupImageType(ZenvoNor.BackupImageType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ScenarioImageCollection EnumerateBackupImageByMachineId(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ScenarioImageCollection EnumerateBackupImageBySoftwareId(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.BackupRestoreOptionDetail GetBackupRestoreOption(System.Guid targetId, System.Guid softwareId, ZenvoNor.ScenarioPoint scenarioPoint);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateBackupRestoreOption(System.Guid targetId, System.Guid softwareId, ZenvoNor.ScenarioPoint scenarioPoint, string backupRestoreOption);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DeployHistory[] EnumerateDeployHistoryByMachineId(System.Guid machineId, bool allFlag);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteDeployHistory(ZenvoNor.ElementType targetType, System.Guid[] targetIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetail();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.InstalledSoftware[]> EnumerateVMMachineInstalledSoftwareByVMServerId(System.Guid vmsMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.InstalledSoftware[]> EnumerateInstalledSoftwareByMachineIds(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByDiskPartitionId(System.Guid diskPartitionId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateAvailableTemplateByVMServerId(System.Guid vmserverId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateAvailableTemplateByGroupId(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail EnumerateCommandOptions(System.Guid targetId, System.Guid softwareId, ZenvoNor.ScenarioPoint scenarioPoint);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateCommandOptions(System.Guid targetId, ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail softwareCommandOptionDetail);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail> EnumerateOptionBySoftwareIds(System.Guid[] softwareIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DeployFilePermission GetFilePermission(System.Guid targetId, System.Guid softwareId, ZenvoNor.ScenarioPoint scenarioPoint);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateFilePermission(ZenvoNor.Model.DeployFilePermission[] deployFilePermissionList);

    [System.ServiceModel.OperationContractAttribute()]
    void SetPermissionMode(ZenvoNor.PermissionMode permissionMode);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.ScenarioSetting> EnumerateBackupRestoreSettingByMachineIds(System.Guid[] machineIds, ZenvoNor.ScenarioPoint scenarioPoint);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string[] EnumerateSysPrepFilePath(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ScenarioAssignment[] EnumerateScenarioAssignment(System.Guid targetSoftwareId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ReleaseSoftware(ZenvoNor.Model.ScenarioRelation[] targetRelationList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ExportTemplate(ZenvoNor.UniversalConnector.ExportTemplateSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ImportTemplate(ZenvoNor.UniversalConnector.ImportTemplateSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DevicePort[] EnumerateDevicePortByDiskArrayId(System.Guid diskArrayId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskController[] EnumerateDiskControllerByDiskArrayId(System.Guid diskArrayId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskVolume QueryDiskVolume(System.Guid diskVolumeIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdAndManaged(System.Guid diskArrayIdentifier, ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskVolumeCollection EnumerateDiskVolumeOfDiskController(ZenvoNor.Model.DiskController diskController);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ChangeDiskArrayManagedStatus(ZenvoNor.ManagedStatus managedStatus, System.Guid[] targetIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskArray QueryDiskArray(System.Guid diskArrayIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskArrayCollection EnumerateDiskArray();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskArray GetDiskArrayOfDiskVolume(ZenvoNor.Model.DiskVolume diskVolume);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskArray GetDiskArrayByDiskControllerId(System.Guid diskControllerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateDiskArray(ZenvoNor.Model.DiskArray diskArray, System.Guid managerId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdateDiskArray(ZenvoNor.Model.DiskArray diskArray, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteDiskArray(System.Guid[] diskArrayIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskControllerCollection EnumerateDiskControllerByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskControllerCollection EnumerateDiskControllerByPartsId(System.Guid partsIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskPartitionCollection EnumerateDiskPartitionByServerDefinitionId(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskPartitionCollection EnumerateDiskPartitionByDiskVolumeId(System.Guid diskVolumeIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskPartitionCollection EnumerateDiskPartitionByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskPartitionCollection EnumerateDiskPartitionByVirtualMachineId(System.Guid machineIdentifier, bool rdmToLun);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.HostDiskInformation[] EnumerateHostDiskSetting(System.Guid hostIdentifier, System.Guid modelIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateHostDiskSetting(System.Guid hostIdentifier, ZenvoNor.UniversalConnector.HostDiskInformation[] hostDiskInformationList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerDefinitionCollection EnumerateHostByDiskVolumeId(System.Guid diskVolumeIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Parts[] EnumeratePartsByType(ZenvoNor.PartsType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateParts(ZenvoNor.Model.Parts[] parts);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> CreateResourcePool(System.Guid groupId, ZenvoNor.Model.ResourcePoolCompound resourcePoolCompound, System.Guid resourceGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteResourcePool(System.Guid[] resourcePoolCompoundIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> UpdateResourcePool(ZenvoNor.Model.ResourcePoolCompound resourcePoolCompound, System.Guid resourceGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetResourcePool(System.Guid id);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.ResourcePoolSummary GetResourcePoolSummary(System.Guid id, bool fullMode);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.EstimatedAllocation[]> EnumerateResourcePoolwithEstimated(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ResourcePoolCompound[] EnumerateAvailableResourcePool(System.Guid groupId, bool isCategoryCreate);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ResourcePoolCompound[] EnumerateAssignAvailableResourcePool(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.LunSummary[] EnumerateLunSummary(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.LunSetting[] EnumerateLunSetting(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.LunSetting[] EnumerateAvailableRdmLunSetting(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.LunSetting UpdateLunSetting(ZenvoNor.Model.LunSetting lunSetting);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ResourcePoolCompoundCollection EnumerateResourcePoolCompound();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.ResourceType, ZenvoNor.ResourceSummaryThreshold> GetResourceSummaryThreshold(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.ResourceType, ZenvoNor.ResourceSummaryThreshold> GetResourcePoolMonitorSetting(System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetResourcePoolMonitorSetting(System.Guid targetId, System.Collections.Generic.Dictionary<ZenvoNor.ResourceType, ZenvoNor.ResourceSummaryThreshold> settings);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetResourcePoolByName(string resourcePoolName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> EnumerateSubResourcePool(System.Guid parentId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> CreateSubResourcePool(System.Guid parentId, ZenvoNor.Model.ResourcePoolCompound subResourcePoolCompound, System.Guid targetGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetSubResourcePool(System.Guid subResourcePoolCompound);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> UpdateSubResourcePool(ZenvoNor.Model.ResourcePoolCompound subResourcePoolCompound, System.Guid targetGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.ServerGroup> GetResourcePoolMaxAllocatable(System.Guid rpcId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.Privilege, bool> EnumeratePrivilege(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.Privilege, bool> EnumerateInitPrivilege(ZenvoNor.RoleType type, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateRole(ZenvoNor.Model.Role role, ZenvoNor.Model.Privilege[] privilegeList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteRole(System.Guid[] roleIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateRole(ZenvoNor.Model.Role role, ZenvoNor.Model.Privilege[] privilegeList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CopyRole(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Role QueryRole(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Role[] EnumerateRole(string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Role[] EnumerateRoleByType(ZenvoNor.RoleType type, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Role[] EnumerateInitRole(string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Role[] EnumerateRoleByUserId(System.Guid userId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateUserAccount(ZenvoNor.Model.UserAccount user, System.Guid roleId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteUserAccount(System.Guid userId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.UserAccountCollection EnumerateUserAccount();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ReflectLDAPUserInformation(string userName, string password);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.ViewType[] GetViewAccessAuthority();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateRoleSettingByResourceId(System.Guid resourceId, ZenvoNor.ElementType resourceType, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateRoleSettingByUserId(System.Guid userId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleSetting GetRoleSetting(System.Guid userId, System.Guid locationId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void AddRoleToResource(ZenvoNor.Model.RoleRelation relation);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ReleaseRoleFromResource(ZenvoNor.Model.RoleRelation[] relationList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ChangeRoleToResource(ZenvoNor.Model.RoleRelation relation, System.Guid roleId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    bool CheckScreenAuthority(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateUserAccountStatus(System.Guid[] userIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.UserGroup[] EnumerateUserGroup();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteUserGroup(System.Guid[] userGroupIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.UserGroup QueryUserGroup(System.Guid userGroupId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateUserGroup(ZenvoNor.UniversalConnector.UserGroup userGroup, System.Guid[] userGroupIds, System.Guid[] roleIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateUserGroup(ZenvoNor.UniversalConnector.UserGroup userGroup, System.Guid[] userGroupIds, System.Guid[] roleIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.UserGroup[] EnumerateUserGroupByUserAccountId(System.Guid userAccountId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.UserGroup[] EnumerateAvailableUserGroupByUserAccountId(System.Guid userAccountId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void AddUserAccountToUserGroups(System.Guid userAccountId, System.Guid[] userGroupIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ReleaseUserAccountFromUserGroups(System.Guid userAccountId, System.Guid[] userGroupIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void AddRoleToUserGroups(System.Guid userAccountId, System.Guid[] userGroupIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void AddRoleToUserAccounts(System.Guid roleId, System.Guid[] userIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ReleaseRoleFromUserGroups(System.Guid roleId, System.Guid[] userGroupIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ReleaseRoleFromUserAccounts(System.Guid roleId, System.Guid[] userIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.UserGroup[] EnumerateUserGroupByRoleId(System.Guid roleId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.UserGroup[] EnumerateAvailableUserGroupByRoleId(System.Guid roleId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.UserAccountCollection EnumerateUserAccountByRoleId(System.Guid roleId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.UserAccountCollection EnumerateAvailableUserAccountByRoleId(System.Guid roleId);

    // The path's parameter has the service's name (groupFullPath): a message part of another name
    // reached the service as null. A path that names no group is refused with an ArgumentException.
    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroup QueryGroupByPath(ZenvoNor.DataAccess.ViewType viewType, string groupFullPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroupCollection EnumerateGroupTop();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroupCollection EnumerateGroup();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroupCollection EnumerateSubgroup(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroup GetGroupByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroupCollection EnumeratePoolGroupByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroup GetParentGroup(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroup GetGroupByServerDefinitionId(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string GetGroupFullPath(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetEsmproSettingToGroup(System.Guid groupIdentifier, System.Collections.Generic.Dictionary<string, string> esmproSettingOption);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateServerDefinition(System.Guid groupId, ZenvoNor.Model.ServerDefinition host);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateHost(System.Guid groupId, ZenvoNor.Model.ServerDefinition host, int hostCount, ZenvoNor.Model.IpAddressDefinition ipAddressDefinition, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateServerDefinition(ZenvoNor.Model.ServerDefinition serverDefinition, bool updatePassword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteServerDefinition(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerDefinition QueryServerDefinition(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerDefinition[] QueryHosts(System.Guid[] hostIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerDefinitionCollection EnumerateServerDefinition();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerDefinitionCollection EnumerateServerDefinitionOfGroup(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerDefinitionCollection EnumerateUnusedServerDefinitionOfGroup(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerDefinition GetServerDefinitionByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void MoveHost(System.Guid[] hostIds, System.Guid destinationModelId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateIPAddressDefinition(System.Guid serverDefinitionIdentifier, ZenvoNor.Model.IpAddressDefinition ipAddressDefinition);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateIPAddressDefinition(ZenvoNor.Model.IpAddressDefinition ipAddressDefinition);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteIPAddressDefinition(System.Guid iPAddressDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.IpAddressDefinition QueryIPAddressDefinition(System.Guid iPAddressDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.IpAddressDefinitionCollection EnumerateIPAddressDefinitionByServerDefinitionId(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.IpAddressDefinitionCollection EnumerateIPAddressDefinitionByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.IpAddressDefinitionCollection EnumerateIPAddressDefinitionByHostPath(string hostName, string groupFullPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.IpAddressDefinition GetMonitoringIPAddressDefinitionByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.IpAddressDefinition GetMonitoringIPAddressDefinitionByHostPath(string hostName, string groupFullPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.IpAddressDefinition GetPrimaryIPAddressDefinitionByHostId(System.Guid hostIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DomainDefinition GetDomainDefinition(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetOptimizedPlacement(System.Guid groupIdentifier, System.Collections.Generic.Dictionary<string, string> optimizedOption);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.VirtualNetworkDefinitionCollection GetVirtualNetworkDefinition(System.Guid groupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetVirtualNetworkDefinitionToGroup(System.Guid groupIdentifier, ZenvoNor.Model.VirtualNetworkDefinitionCollection virtualNetworkList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string[] GetStandardPolicyNames();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreatePolicy(ZenvoNor.Model.Policy policy, string templatePolicyName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdatePolicy(ZenvoNor.Model.Policy policy);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeletePolicy(ZenvoNor.Model.Policy policy);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Policy QueryPolicy(System.Guid policyIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PolicyCollection EnumeratePolicy();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PolicyCollection EnumeratePolicyOfGroup(System.Guid groupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.PolicySetting, ZenvoNor.DataAccess.PolicyActionOrder[]> GetPolicyActionOrder(System.Guid policyIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void AddPolicyOrder(System.Guid policyIdentifier, ZenvoNor.Model.PolicySetting policySetting, ZenvoNor.DataAccess.PolicyActionOrder[] orders);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdatePolicyOrder(ZenvoNor.Model.PolicySetting policySetting, ZenvoNor.DataAccess.PolicyActionOrder[] orders);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdatePolicySettingStatus(System.Guid[] eventIDs);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdatePolicyAction(ZenvoNor.DataAccess.PolicyActionOrder order);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeletePolicyOrder(System.Guid[] resourceEventIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.PolicyActionOrder[] EnumeratePolicyActionOrder();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PolicySetting GetWaitWithoutEvents(string description, ZenvoNor.UniversalConnector.EventInfo[] resourceEvents, ZenvoNor.UniversalConnector.EventInfo[] cancelResourceEvents, int waitTime);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PolicySetting GetCompoundEvents(ZenvoNor.Model.PolicySetting policySetting, string description, ZenvoNor.UniversalConnector.EventInfo[] EventList_A, ZenvoNor.UniversalConnector.EventInfo[] EventList_B, ZenvoNor.PolicyEventCompositType compositType, int waitTime, int happenedCount);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<string, ZenvoNor.Model.PolicySettingCollection> ConvertResourceEvents(ZenvoNor.Model.PolicySetting policySetting);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.CompoundEventsInfo ConvertCompoundEvents(ZenvoNor.Model.PolicySetting policySetting);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.CompoundEventsInfo ConvertCompoundEventsInfo(ZenvoNor.Model.PolicySetting policySetting);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CopyDefaultPolicyTemplate(string policyName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CopyPolicy(string policyName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ExportPolicyToXml(string[] policyNames, string exportFileName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    byte[] ExportPolicyToStream(string[] policyNames);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ImportPolicyFromXml(string importFileName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ExportActionTemplateToXml(string[] templateDescription, string exportFileName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    byte[] ExportActionTemplateToStream(string[] templateDescription);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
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
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateTemplate(ZenvoNor.Model.Scenario template, ZenvoNor.Model.CustomProfile customProfile, ZenvoNor.Model.Machine machineVM, System.Guid managerIdentifier, System.Guid diskPartitionIdentifier, string snapshotName, string scenarioImageName, bool isFixedReplica, bool isModeVm, string rootPassword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteSoftware(System.Guid softwareIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Scenario QuerySoftware(System.Guid softwareIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ScenarioCollection EnumerateSoftware();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.InstalledSoftwareCollection EnumerateInstalledSoftwareByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail GetSoftwareDetailBySoftwareId(System.Guid ScenarioIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByServerGroupId(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByServerDefinitionId(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByVirtualManagerId(System.Guid virtualManagerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByDataCenterId(System.Guid dataCenterIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateSoftwareDetailByVMServerId(System.Guid vmsMachineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.SoftwareDetail[] EnumerateUpdateSoftwareDetailByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateSoftwareDetail(ZenvoNor.DataAccess.SoftwareDetail softwareDetail, bool isUpdateRootPassword);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetSoftwareAll(System.Guid targetIdentifier, ZenvoNor.Model.ScenarioRelationCollection scenarioRelationList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<string, string> GetSoftwareSummary();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ChangeDiskVolumeManagedStatus(ZenvoNor.ManagedStatus managedStatus, System.Guid[] targetIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ChangeDiskVolumeSharedFlag(bool sharedFlag, System.Guid[] targetIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteManager(System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Manager QueryManager(System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ManagerCollection EnumerateManager();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ManagerCollection EnumerateManagerByType(ZenvoNor.ManagerType managerType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ManagerCollection EnumerateManagerByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Manager GetVMServerManagerByVmsMachineId(System.Guid vmServerMachineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ManagerCollection EnumerateManagerByManagerId(System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateResource(ZenvoNor.Model.PhysicalGroup physicalGroup, System.Guid managerIdentifier, System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateResource(ZenvoNor.Model.PhysicalGroup physicalGroup, System.Guid managerIdentifier, System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteResource(System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PhysicalGroup QueryResource(System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PhysicalGroupCollection EnumerateResource();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceTop();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceByPhysicalGroupId(System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.PhysicalGroup GetParentResourceByPhysicalGroupId(System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void MoveTreeNode(ZenvoNor.DataAccess.ViewType viewType, System.Guid targetIdentifier, System.Guid destinationIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void MoveTreeNodes(ZenvoNor.DataAccess.ViewType viewType, System.Guid[] targetIdentifierList, System.Guid destinationIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateMachine(ZenvoNor.Model.Machine machine);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ConnectPhysicalGroupByMachineId(System.Guid physicalGroupIdentifier, System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Machine QueryMachine(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetailCollection QueryMachines(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ChangeMachinesManagedStatus(System.Guid[] machineIds, System.Guid physicalGroupId, ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string GetMachinePrimaryMacAddress(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineCollection EnumerateMachine();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineCollection EnumerateMachineByPhysicalGroupId(System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineCollection EnumerateMachineByPortId(System.Guid devicePortIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineCollection EnumerateRunningMachineByServerGroupId(System.Guid serverGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineCollection EnumerateRunningMachineByGroupPath(string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Machine GetMachineByServerDefinitionId(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineCollection EnumerateMachineByVMServerMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetail();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByManagerId(System.Guid managerIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByPhysicalGroupId(System.Guid physicalGroupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetailCollection EnumeratePoolMachineDetailByServerGroupId(System.Guid serverGroupIdentifier, System.Guid resourcePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetailCollection EnumerateSharedPoolMachineDetail(System.Guid serverGroupIdentifier, System.Guid resourcePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineDetail GetMachineDetailByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ResourcePoolCompound GetResourcePoolCompound(System.Guid resourcePoolCompoundId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MonitoringProfile GetResourcePoolMonitoringProfile();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string[] GetPerformanceIndicatorsForReport(string definitionFile, ZenvoNor.ServerGroupType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string[] ImportMonitoringProfile(string FileName, bool Overwrite);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    bool ExportMonitoringProfile(string FileName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterBySmartGroupIdAndManagedStatus(ZenvoNor.Model.TagCloudSpec spec, System.Guid smartGroupId, ZenvoNor.ManagedStatus managedStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByManagedStatus(ZenvoNor.Model.TagCloudSpec spec, ZenvoNor.ManagedStatus managedStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByPhysicalGroupId(ZenvoNor.Model.TagCloudSpec spec, System.Guid physicalGroupId, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterBySmartGroupIdAndMachineType(ZenvoNor.Model.TagCloudSpec spec, System.Guid smartGroupId, ZenvoNor.MachineType machineType, System.Nullable<ZenvoNor.RunningStatus> runningStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByManagerId(ZenvoNor.Model.TagCloudSpec spec, System.Guid managerId, ZenvoNor.RunningStatus runningStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByVMServerId(ZenvoNor.Model.TagCloudSpec spec, System.Guid vmServerId, ZenvoNor.RunningStatus runningStatus, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.TagCloudCluster GetTagCloudClusterByDataCenterId(ZenvoNor.Model.TagCloudSpec spec, System.Guid dataCenterId, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.TagCloudCluster GetOperationTagCloudClusterByServerGroupId(ZenvoNor.Model.TagCloudSpec spec, System.Guid serverGroupId, ZenvoNor.Model.TagCloudHistory[] tagCloudHistories);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string GetTagByMachineId(System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string GetTagByHostId(System.Guid hostIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetTagByMachineId(System.Guid machineIdentifier, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetTagByHostId(System.Guid hostIdentifier, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetTagByStoragePoolId(System.Guid storagePoolId, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetTagByDiskVolumeId(System.Guid diskVolumeId, string tag);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateSoftwareTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateStorageTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateMachineTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateGroupTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateVirtualResourceTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateNetworkTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateCustomObjectTreeNode();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateTreeNode(ZenvoNor.NodeType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateChildTALTANORNode(System.Guid parentNodeId, ZenvoNor.ElementType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateTopTALTANORNode(ZenvoNor.ElementType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.TALTANORNode[] EnumerateGroupAndHost();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.IntegratedTopology GetIntegratedTopology(System.Guid nodeId, ZenvoNor.IntegratedTopologyNodeType nodeType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.PopupTopology GetPopupTopology(System.Guid nodeId, ZenvoNor.IntegratedTopologyNodeType nodeType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskArrayPath[] GetArrayPath(ZenvoNor.Model.DiskArray array);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskArrayPath[] GetMachinePath(ZenvoNor.Model.Machine machine);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string SetHba(System.Guid diskArrayId, System.Guid diskcontrollerId, ZenvoNor.Model.Parts parts);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ReleaseHba(System.Guid diskArrayId, System.Guid diskcontrollerId, ZenvoNor.Model.Parts parts);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.DatastoreDetail[] EnumerateStoragePool(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.StorageProfile, ZenvoNor.Model.DiskVolume[]> EnumerateStoragePoolByDiskArrayId(System.Guid diskArrayId, string poolId, string[] storagePoolTags);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.StorageProfile, ZenvoNor.Model.DiskVolume[]> EnumerateStoragePoolByDiskArrayIdEx(System.Guid diskArrayId, string poolId, string[] storagePoolTags, System.Collections.Generic.Dictionary<string, object> option);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.StoragePool[] EnumerateStoragePoolResource();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.DatastoreDetail QueryDatastoreDetail(System.Guid vmsMachineId, System.Guid datastoreId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateDatastoreDetail(ZenvoNor.UniversalConnector.DatastoreDetail datastoreDetail);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.DatastoreDetail[] EnumerateDatastoreDetailByVMServerMachineId(System.Guid vmsMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.DatastoreDetail[] EnumerateDatastoreDetail(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DatastoreSetting QueryDatastoreSetting(ZenvoNor.ElementType type, System.Guid targetId, string datatoreName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateDatastoreSetting(ZenvoNor.ElementType type, System.Guid targetId, ZenvoNor.Model.DatastoreSetting[] datastoreSettingList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteDatastoreSetting(ZenvoNor.ElementType type, System.Guid targetId, string[] datastoreName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.HostDiskInformation GetHostDiskSettingByDiskVolumeId(System.Guid diskvolumeId, System.Guid hostId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.HostDiskInformation GetServerGroupDiskSettingByDiskVolumeId(System.Guid diskvolumeId, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateDatastore(System.Guid vmsMachineId, ZenvoNor.Model.StorageProfile storageProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateDatastoreEx(ZenvoNor.UniversalConnector.CreateDatastoreSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DisconnectDatastore(System.Guid vmsMachineId, System.Guid diskPartitionId, bool enableUnmount);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string MountDatastore(System.Guid vmsMachineId, ZenvoNor.Model.StorageProfile storageProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UnmountDatastore(System.Guid vmsMachineId, System.Guid diskPartitionId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.StorageProfile[]> EnumerateDatastoreProfile(System.Guid[] machineIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ScanDatastore(System.Guid[] machineIdList, bool isSync);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.HostDiskInformation[] EnumerateServerGroupDiskSetting(System.Guid serverGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateServerGroupDiskSetting(System.Guid serverGroupId, ZenvoNor.UniversalConnector.HostDiskInformation[] hostDiskInformationList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskPartition GetDataStoreByStorageVolumeId(System.Guid volumeId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskPartition GetDataStoreByDiskPartitionId(System.Guid diskPartitionId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ConnectDiskVolumeToMachine(System.Guid machineId, ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DisconnectDiskVolumeFromMachine(System.Guid machineId, ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ConnectDiskVolumeToMachines(ZenvoNor.Model.MachineProfile[] machineProfiles);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DisconnectDiskVolumeFromMachines(ZenvoNor.Model.MachineProfile[] machineProfiles);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateDiskVolume(ZenvoNor.Model.StorageProfile storageProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdateDiskVolume(ZenvoNor.Model.StorageProfile storageProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteDiskVolume(System.Guid diskArryId, System.Guid[] diskVolumeIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.StorageProfile[] GetDiskVolumeProfile(System.Guid diskArrayId, System.Guid diskVolumeId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.StorageProfile[] GetDiskVolumeProfileEx(System.Guid diskArrayId, System.Guid diskVolumeId, System.Collections.Generic.Dictionary<string, object> option);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Guid[] EnumerateAlreadySettingDiskVolumeId(System.Guid diskArrayId, System.Guid parentId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskVolume[] EnumerateDiskVolumeByDiskArray(ZenvoNor.Model.DiskArray array);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskVolumeDetail GetDiskVolumeDetail(System.Guid diskVolumeId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskPartition[] UpdateRdmStorage(System.Guid vmsMachineId, ZenvoNor.DiskType diskType, ZenvoNor.LunStatus lunStatus, System.Collections.Generic.Dictionary<string, string> storageInfo);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskArrayDetail[] EnumerateDiskArrayDetail();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskArrayDetail GetDiskArrayDetail(System.Guid diskArryId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.StoragePool[] EnumerateStoragePoolForResourceByDiskArrayId(System.Nullable<System.Guid> diskArryId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskVolumeDetail[] EnumerateDiskVolumeDetailByDiskArrayId(System.Guid diskArryId, ZenvoNor.ManagedStatus status);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskVolumeDetail[] EnumerateDiskVolumeDetailByStoragePoolId(System.Guid storagePoolId, ZenvoNor.ManagedStatus status);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.StoragePool GetStoragePoolForResource(System.Guid storagePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdateStoragePool(ZenvoNor.Model.StorageProfile storageProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.StorageTopology[] EnumerateStorageTopologyByDiskArray(ZenvoNor.Model.DiskArray array);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.StorageTopology[] EnumerateStorageTopologyByStoragePool(ZenvoNor.Model.DiskArray array, string poolId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.StorageTopology[] EnumerateStorageTopologyByDiskVolume(ZenvoNor.Model.DiskVolume diskVolume);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskArray(ZenvoNor.Model.DiskArray array);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByStoragePool(ZenvoNor.Model.DiskArray array, string poolId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.StorageTopologyHierarchy EnumerateStorageTopologyHierarchyByDiskVolume(ZenvoNor.Model.DiskVolume diskVolume);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.StoragePoolTagSummary[] EnumerateStoragePoolTagSummary(ZenvoNor.Model.DiskArray array);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string[] EnumerateStoragePoolTag(ZenvoNor.Model.DiskArray array);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DatastoreFile[] EnumerateDatastoreFileByFolderPath(System.Guid managerId, System.Guid datastoreId, string folderPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DatastoreFile[] EnumerateDatastoreFileByFolderPathWithRange(System.Guid managerId, System.Guid datastoreId, string folderPath, int startIndex, int maxCount, int ticket);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DatastoreFile[] EnumerateDatastoreFileByFolderPathWithOption(System.Guid managerId, System.Guid datastoreId, string folderPath, ZenvoNor.UniversalConnector.FileSearchOption option, int ticket);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    int GetTicketForDatastoreFile();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.DatastoreDetail QueryDatastoreDetailByDatastoreId(System.Guid datastoreId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteDatastoreFile(System.Guid managerId, System.Guid datastoreId, string folderPath, ZenvoNor.Model.DatastoreFile[] datastoreFiles);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DatastoreFile[] EnumerateISODatastoreFile(System.Guid hostId, System.Guid vmModelId, System.Guid resourcePoolId, System.Guid vmsMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DatastoreFile[] EnumerateISODatastoreFileWithVmAgent(System.Guid hostId, System.Guid vmModelId, System.Guid resourcePoolId, System.Guid vmsMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SaveGraphSetting(ZenvoNor.UniversalConnector.GraphSetting[] graphSettings);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteGraphSetting(ZenvoNor.UniversalConnector.SettingCondition[] settingConditions);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.GraphSetting GetGraphSetting(ZenvoNor.UniversalConnector.SettingCondition[] settingConditions);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MonitoringProfile GetMonitoringProfile(ZenvoNor.ElementType type, System.Guid targetId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MonitoringProfile SetMonitoringProfile(ZenvoNor.ElementType type, System.Guid targetId, ZenvoNor.Model.MonitoringProfile monitorProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerGroup, ZenvoNor.Model.MonitoringProfile> EnumerateMonitoringGroup(string[] managerNameList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MonitoringProfile[] EnumerateReferenceMonitoringProfile();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MonitoringProfile QueryMonitoringProfile(System.Guid targetProfileId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MonitoringProfile CreateMonitoringProfile(ZenvoNor.Model.MonitoringProfile monitorProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MonitoringProfile UpdateMonitoringProfile(ZenvoNor.Model.MonitoringProfile monitorProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteMonitoringProfile(System.Guid[] monitorProfileIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CopyMonitoringProfile(System.Guid[] monitorProfileIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<string, int> EnumerateMonitoringSettingNames();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<string, int> EnumerateMonitoringInterval();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MonitoringProfile[] EnumerateAvailableMonitoringProfile(System.Guid targetId, ZenvoNor.ElementType targetType);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.MonitoringHost[] EnumerateMonitoringHostByGroupIds(System.Guid[] groupIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskVolumeDetail[] EnumerateDiskVolumeDetailByServerDefinitionId(System.Guid serverDefinitionIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MonitoringProfile GetiStorageMonitoringProfile();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.DiskArray, ZenvoNor.Model.MonitoringProfile> EnumerateMonitoringDiskArray(string[] managerNameList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.DiskVolumeCollection EnumerateDiskVolumeByDiskArrayIdsAndManaged(System.Guid[] diskArrayIdentifiers, ZenvoNor.ManagedStatus managedStatus);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<ZenvoNor.Model.ResourcePoolCompound, ZenvoNor.Model.MonitoringProfile> EnumerateMonitoringResourcePool(string[] managerNameList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateUserAccountSetting(ZenvoNor.Model.UserAccount user, System.Guid[] groupIds, System.Guid[] roleIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateRoleSetting(ZenvoNor.Model.Role role, ZenvoNor.Model.Privilege[] privilegeList, System.Guid[] userGroupIdList, System.Guid[] userIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<ZenvoNor.Model.Privilege, bool>> EnumerateUserPrivilege(System.Guid userId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void AddRolesToResource(ZenvoNor.Model.RoleRelation relation, System.Guid[] roleIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ChangeRolesToResource(ZenvoNor.Model.RoleRelation relation, System.Guid[] roleIdList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.RoleSetting[] EnumerateAvailableRoleSettingByUserId(System.Guid userId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.UserAccount QueryUserAccountByName(string userName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.Role[] EnumerateAllRoleByUserId(System.Guid userId, string culture);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateUserAccountSetting(ZenvoNor.Model.UserAccount userAccount, bool updatePassword, System.Guid[] groupIds, ZenvoNor.UniversalConnector.RoleSetting[] roleSettings);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineProfile GetMachineProfile(ZenvoNor.ElementType type, System.Guid targetId, System.Guid modelId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetMachineProfile(ZenvoNor.ElementType type, System.Guid targetId, ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ReconstructMachine(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RevertMachine(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ApplyMachineProfile(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ChangeMachineConfiguration(System.Guid[] machineIds, ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ChangeMachineConfigurationWithInfo(System.Guid[] machineIds, ZenvoNor.Model.MachineProfile machineProfile, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ChangeMachineStatus(System.Guid[] machineIds, string mode);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineDetail[]> EnumerateVirtualMachineByDiskPartitionId(System.Guid[] diskpartitionIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineDetail[]> EnumerateVirtualMachineByDiskPartitionIdBySystemDisk(System.Guid[] diskpartitionIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RegisterMachine(System.Guid physicalGroupId, System.Guid uuid, string name, string mac, string dpmAddress);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RegisterMachineForce(System.Guid physicalGroupId, System.Guid uuid, string name, string mac, string dpmAddress);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UnregisterMachine(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void AssignLogicalMachine(System.Guid logicalMachineId, System.Guid physicalMachineId, string profileName, bool isForce);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ReleaseLogicalMachine(System.Guid machineIdentifier, bool isForce);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.LatestJobInformation EnumerateLatestJob(System.TimeSpan interval, int count, System.Nullable<System.DateTime> jobUpdateDate, System.Nullable<System.DateTime> actionUpdateDate);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.LatestJobInformation EnumerateLatestLogHistory(int count, System.Nullable<System.DateTime> updateDate);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ManagementLogHistory[] EnumerateLogHistoryAll(ZenvoNor.EventHistoryLevel level, System.Collections.Generic.Dictionary<string, string> searchKey);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroup[] EnumerateResourcePoolAllocatableGroup(System.Guid resourcePoolCompoundId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroup[] EnumerateResourceAvailableGroup();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string NotifyMachineLocation(System.Guid targetGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Guid CopyGroup(System.Guid serverGroupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Guid CopyGroupWithName(System.Guid serverGroupId, string destinationName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroup GetCategoryOrModelByPath(string fullPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroup GetTopGroup(System.Guid groupId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.ServerGroupDetail[] EnumerateSubGroupAllByType(System.Guid categoryIdentifier, ZenvoNor.ServerGroupType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateGroupAndModel(ZenvoNor.Model.ServerGroup group, ZenvoNor.Model.ServerGroup defaultModel);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    bool CanChangeGroupType(System.Guid groupIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateServerGroupAndPolicies(ZenvoNor.UniversalConnector.ServerGroupPolicyDetail serverGroupPolicyDetail);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string[] CreateReport(System.Guid targetId, string definitionFile, string outputFile, System.DateTime startTime, System.TimeSpan period, System.TimeSpan interval);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateMachineAccountDefinition(System.Guid serverDefinitionId, ZenvoNor.Model.MachineAccount machineAccount, ZenvoNor.Model.Protocol[] protocols, bool isOverwrite);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateMachineAccountDefinition(System.Guid serverDefinitionId, ZenvoNor.Model.MachineAccount machineAccount, System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, bool>[] protocolList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteMachineAccountDefinition(System.Guid serverDefinitionId, ZenvoNor.ConnectType[] connectTypes);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineProfile GetLogicalMachineProfile(System.Guid serverDefinitionId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CreateLogicalMachineProfile(System.Guid serverDefinitionId, ZenvoNor.Model.MachineProfile profile, bool forceUpdate);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateLogicalMachineProfile(System.Guid serverDefinitionId, ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateLogicalMachineProfileWithCreate(System.Guid serverDefinitionId, ZenvoNor.Model.MachineProfile machineProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteLogicalMachineProfile(System.Guid serverDefinitionId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Guid[] EnumerateHostIdBySmartGroupPath(string groupPath, string smartGroupPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ResourceToGroupPool(System.Guid serverGroupIdentifier, System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ResourceToSystemPool(System.Guid serverGroupIdentifier, System.Guid[] machineIdentifierList, bool poolFlag, bool isForceRelease, bool isLogicalMachineRelease);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteResourceFromPool(System.Guid serverGroupIdentifier, System.Collections.Generic.KeyValuePair<System.Guid, System.Guid>[] targetList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string AssignResource(System.Guid serverGroupIdentifier, System.Guid machineIdentifier, System.Guid serverDefinitionIdentifier, bool isSoftwareInstall, System.Guid resourcePoolId, bool operationFlag);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ReleaseResource(System.Guid serverGroupIdentifier, System.Guid[] machineIdentifierList, bool poolFlag, bool isForceRelease, bool isLogicalMachineRelease, bool operationFlag);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string TakeOverMachine(System.Guid sourceMachineId, System.Guid destinationMachineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ChangeResourceGroup(System.Guid sourceServerGroupIdentifier, System.Guid destinationServerGroupIdentifier, System.Guid machineIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DistributeSoftwareToMachine(System.Guid machineIdentifier, bool option);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DistributeSoftwareToMachinesInGroup(System.Guid serverGroupIdentifier, bool option, bool isSequential);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DistributeSoftwareToMachinesInGroupWithSoftware(System.Guid serverGroupIdentifier, ZenvoNor.Model.ScenarioCollection softwareList, bool isSequential);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DistributeSoftwareToMachineWithSoftware(System.Guid machineIdentifier, ZenvoNor.Model.ScenarioCollection softwareList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateVirtualMachine(ZenvoNor.Model.Machine machineVM, System.Guid serverGroupIdentifier, System.Guid machineVmsIdentifier, System.Guid vmfsIdentifier, System.Guid[] hostIds, System.Guid resourcePoolId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CloneVirtualMachine(string machineName, System.Guid templateIdentifier, System.Guid vmsMachineIdentifier, System.Guid vmfsIdentifier);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteVirtualMachine(System.Guid[] machineIdentifierList, bool deleteDisk);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string MoveVirtualMachine(System.Guid sourceVMServerIdentifier, System.Guid destinationVMServerIdentifier, System.Guid[] machineIdentifierList, System.Guid vmfsIdentifier, bool isMigrate, bool isMove, bool isFailover, bool autoPowerOn, bool isMigrateWithSuspend, bool isMoveWithShutdown, bool isMoveOnlySystemDisk, bool ignorePlacementRule);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RecoverFailover(System.Guid sourceVMServerId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Guid[] SetMaintenanceMode(System.Guid[] machineIdentifierList, ZenvoNor.MaintenanceStatus maintenanceStatus);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ResetHardwareStatus(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ResetExecuteStatus(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteTemplate(System.Guid[] scenarioIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CollectAll();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CollectManager(System.Guid[] managerIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CollectResource(ZenvoNor.DataAccess.TreeNodeItem[] treeNodeitemList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CollectLoadBalancer();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CollectStorage();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CollectSwitch();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CollectSoftware(ZenvoNor.ScenarioType type);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void CancelJob(string jobId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ChangeGroupOfMachineByPath(string destServerGroupPath, string srcServerGroupPath, string srcMachineName, int number);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ExchangeRunningMachineOfPoolMachineByPath(string serverGroupPath, string machineName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RunMachineAtGroupByPath(string serverGroupPath, string machineName, int number);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RunMachineAtGroupWithServerDefinitionByPath(string serverGroupPath, string netInfo, string machineName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string PoolMachineAtGroupByPath(string serverGroupPath, string machineName, int number);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string SetMaintenanceStatusByGroupPath(bool status, string serverGroupPath, string machineName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string PowerOffMachineByPath(string serverGroupPath, string[] machineNameList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RebootMachineByPath(string serverGroupPath, string[] machineNameList, bool isQuick);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string PowerOnMachineByPath(string serverGroupPath, string[] machineNameList, bool isQuick);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DistributeSoftwareByPath(string serverGroupPath, bool isCompulsion, bool isSequential, string software);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DistributeSoftwareToMachineByPath(string serverGroupPath, string machineName, bool isCompulsion, bool isSoft, string software);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DistributeSoftwareToMachineByName(string machineName, string software);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateVMByPath(string serverGroupPath, string vmName, string vmsName, string vmfsName, string netInfo);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string MoveVMByPath(string serverGroupPath, string vmName, string netInfo);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteVMByPath(string serverGroupPath, string vmName, bool deleteDisk);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RemoveVMByPath(string serverGroupPath, string vmName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string MigrateVMByPath(string serverGroupPath, string machineName, string vmsName, bool isMove, bool autoPowerOn);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.ObjectModel.ReadOnlyCollection<ZenvoNor.UniversalConnector.GroupInfo> GetGroupList();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.ObjectModel.ReadOnlyCollection<ZenvoNor.UniversalConnector.GroupInfo> GetPolicyList(string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineCollection GetMachineList(string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.ObjectModel.ReadOnlyCollection<string> GetSoftwareList(string groupPath);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void ChangeUserPassword(string userName, string oldPass, string newPass);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ServerGroup SearchPolicy(string groupName, string policyName);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.HardwarePartsStatus[] EnumerateHardwarePartsStatus(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateHardwarePartsStatusByEnum(System.Guid machineId, ZenvoNor.HardwarePartsStatusName partsName, ZenvoNor.HardwarePartsState status);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateHardwarePartsStatusByString(System.Guid machineId, string partsName, string status);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.HardwarePartsStatusHistory[] EnumerateHardwarePartsStatusHistory(ZenvoNor.DataAccess.HardwarePartsStatus partsStatus);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.DataAccess.HardwarePartsStatusHistory[] EnumerateHardwarePartsStatusHistoryAll(System.Guid machineId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteHardwarePartsStatus(System.Guid machineId, string[] partsNames);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RegisterFilter();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UnregisterFilter(string mngtarget);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.ManagementLogHistoryCollection EnumerateLogHistory(System.Guid guid, System.DateTime dateTime, int days, ZenvoNor.EventHistoryLevel level, System.Collections.Generic.Dictionary<string, string> search);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.UniversalConnector.JobDetail[] EnumerateJobDetailLastUpdate(System.DateTime lastUpdateTime);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> EnumerateMachineAccessHistory(bool gather, bool notCharged, bool needProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void SetMachineChargedById(System.Guid[] ids);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteCharged();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Guid[] EnumerateMachineIdOfAccessHistory();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> EnumerateMachineAccessHistoryDetailByMachineIds(bool gather, bool notCharged, bool needProfile, System.Guid[] ids);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> EnumerateMachineAccessHistoryDetailNotGather(bool notCharged, bool needProfile, System.Guid[] ids);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.MachineHistorySummary[] GetMachineAccessHistorySummary();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteAccessHistoryByMode(bool noMachineDelete, int deleteOldDays);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void DeleteAccessHistoryByIds(System.Guid[] historyIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> EnumerateDeletedMachineAccessHistory(bool gather, bool notCharged, bool needProfile);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string PowerOnMachine(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string PowerOffMachine(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ResetMachine(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ForceResetMachine(System.Guid[] machineIds);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string PowerCycleMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DumpMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string AcpiShutdownMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string LedTurnOnMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string LedTurnOffMachine(System.Guid[] machineIdentifierList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RegisterMasterMachine(ZenvoNor.UniversalConnector.RegisterMachineDetail registerMachineDetail);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string FailoverVMServer(System.Guid sourceVMServerIdentifier, System.Guid destinationVMServerIdentifier, bool doMigration, bool doMove, bool doFailover, bool moveAll, bool isMigrateWithSuspend, bool isMoveWithShutdown, bool rebootRequest);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CreateMachineAccount(System.Guid machineId, ZenvoNor.Model.MachineAccount machineAccount, ZenvoNor.TargetRange targetRange, ZenvoNor.Model.Protocol[] protocols, bool isForce, bool isOverwrite);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdateMachineAccount(System.Guid machineId, ZenvoNor.Model.MachineAccount machineAccount, ZenvoNor.TargetRange targetRange, System.Collections.Generic.KeyValuePair<ZenvoNor.Model.Protocol, bool>[] protocolList, bool isForce);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string UpdateMachineAccountEx(ZenvoNor.UniversalConnector.UpdateMachineAccountSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteMachineAccount(System.Guid machineId, ZenvoNor.ConnectType[] connectTypeList);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteMachineAccountEx(ZenvoNor.UniversalConnector.DeleteMachineAccountSpec spec);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string CollectGroup(ZenvoNor.DataAccess.TreeNodeItem[] treeNodeitemList, ZenvoNor.CollectTargetMap collectTargetRequest, ZenvoNor.CollectPriority priority);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RefreshMachine(System.Guid[] machineIdentifierList, ZenvoNor.CollectTargetMap collectTargetRequest, ZenvoNor.CollectPriority priority, bool isSync);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DistributeSoftwareToMachines(System.Guid[] machineIds, ZenvoNor.Model.ScenarioCollection scenarioCollect, bool isForce, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string BackupMachine(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RestoreMachine(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string BackupMachineWithDescription(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info, System.Collections.Generic.Dictionary<string, string> backupInfo);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string RestoreMachineWithImage(System.Guid[] machineIds, System.Collections.Generic.Dictionary<string, int> info, System.Collections.Generic.Dictionary<string, string> restoreInfo);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DistributeSoftwareWithOption(System.Guid[] machineIds, System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail> softwareAndOption, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DistributeSoftwareWithBackupRestoreOption(System.Guid[] machineIds, System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UniversalConnector.SoftwareCommandOptionDetail> softwareAndOption, System.Collections.Generic.Dictionary<string, int> info, System.Collections.Generic.Dictionary<System.Guid, string> backupOption, System.Collections.Generic.Dictionary<System.Guid, string> restoreOption);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string ModifyRunningMachine(System.Guid[] machineIds, ZenvoNor.ModifyMachineType modifyType, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    string DeleteDpmInformationOfMachines(System.Guid[] machineIds, bool clear, bool force, System.Collections.Generic.Dictionary<string, int> info);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.RegularAliveMonitoringConfiguration GetRegularAliveMonitoringConfiguration();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.BmcAliveMonitoringConfiguration GetBmcAliveMonitoringConfiguration();

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    ZenvoNor.Model.AliveMonitoringDefinition GetAliveMonitoringDefinition(System.Guid targetId, System.Guid modelId);

    [System.ServiceModel.OperationContractAttribute()]
    [System.ServiceModel.FaultContractAttribute(typeof(System.ArgumentException))]
    [System.ServiceModel.FaultContractAttribute(typeof(ZenvoNor.UniversalConnector.ExecuteException))]
    void UpdateRegularAliveMonitoringConfiguration(ZenvoNor.Model.RegularAliveMonitoringConfiguration conf);
}

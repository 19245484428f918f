public partial class UniversalConnectorServerClient : System.ServiceModel.ClientBase<IUniversalConnectorServer>, IUniversalConnectorServer
{
    
    /// <summary>
    /// Forwards to the service through the WCF channel held by ClientBase. The first member that
    /// touches Channel creates and opens that channel, so whichever call comes first also carries
    /// any connection setup cost and setup errors.
    /// </summary>
    public ZenvoNor.Model.MachineDetailCollection EnumerateUnusedMachineDetail(System.Guid serverGroupIdentifier)
    {
        // Blocks until the reply arrives. A service fault surfaces as a FaultException and a
        // transport failure as a CommunicationException or TimeoutException, so no collection is
        // returned in either case. After a fault the client must be aborted rather than reused.
        return this.Channel.EnumerateUnusedMachineDetail(serverGroupIdentifier);
    }

    /// <summary>
    /// Like every member of this class, the argument is passed on unchanged with no checks here.
    /// Guid.Empty or an unknown identifier is therefore judged by the service, not by this client.
    /// </summary>
    public ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByVMServerMachineId(System.Guid machineIdentifier)
    {
        return this.Channel.EnumerateMachineDetailByVMServerMachineId(machineIdentifier);
    }

    /// <summary>
    /// All three parameters are Guids, so the compiler cannot catch swapped arguments. The order
    /// here is host, model group, resource pool; EnumeratePortGroupNameByGroupInfo further down
    /// takes the model group before the host.
    /// </summary>
    public ZenvoNor.Model.MachineCollection EnumerateVMServerByGroupInfo(System.Guid hostIdentifier, System.Guid vmModelGroupIdentifier, System.Guid resourcePoolId)
    {
        return this.Channel.EnumerateVMServerByGroupInfo(hostIdentifier, vmModelGroupIdentifier, resourcePoolId);
    }

    /// <summary>
    /// Takes no argument, so the contents of the returned collection depend entirely on the service
    /// side and cannot be narrowed by the caller in the request.
    /// </summary>
    public ZenvoNor.Model.MachineDetailCollection EnumerateDeletableMachineDetail()
    {
        return this.Channel.EnumerateDeletableMachineDetail();
    }

    public ZenvoNor.Model.MachineDetailCollection EnumerateMachineDetailByManagedStatus(ZenvoNor.ManagedStatus managedStatus)
    {
        return this.Channel.EnumerateMachineDetailByManagedStatus(managedStatus);
    }

    /// <summary>
    /// GetVMServerMachineByVMMachineId returns a full MachineDetail, while
    /// GetVMServerNameByMachineId below returns only a string. Each is its own round trip, so a
    /// caller that already holds the detail gains nothing by making the second call.
    /// </summary>
    public ZenvoNor.Model.MachineDetail GetVMServerMachineByVMMachineId(System.Guid machineIdentifier)
    {
        return this.Channel.GetVMServerMachineByVMMachineId(machineIdentifier);
    }

    public string GetVMServerNameByMachineId(System.Guid machineIdentifier)
    {
        return this.Channel.GetVMServerNameByMachineId(machineIdentifier);
    }

    public ZenvoNor.Model.PartsCollection EnumeratePartsByMachineId(System.Guid machineIdentifier)
    {
        return this.Channel.EnumeratePartsByMachineId(machineIdentifier);
    }

    /// <summary>
    /// Sends the parts type with the request. Filtering the result of EnumeratePartsByMachineId
    /// locally instead would move the whole parts list for the machine over the wire.
    /// </summary>
    public ZenvoNor.Model.PartsCollection EnumeratePartsByMachineIdAndType(System.Guid machineIdentifier, ZenvoNor.PartsType partsType)
    {
        return this.Channel.EnumeratePartsByMachineIdAndType(machineIdentifier, partsType);
    }

    /// <summary>
    /// Unlike the two calls above, this one takes no machine id; only the parts type is sent.
    /// </summary>
    public ZenvoNor.Model.PartsCollection EnumerateUnusedPartsByType(ZenvoNor.PartsType partsType)
    {
        return this.Channel.EnumerateUnusedPartsByType(partsType);
    }

    /// <summary>
    /// Returns nothing, so a caller learns of failure only through an exception. The Parts object,
    /// the machine id and the device port id all go in one request.
    /// </summary>
    public void UpdateMachineNetworkSetting(System.Guid machineIdentifier, ZenvoNor.Model.Parts partsNic, System.Guid devicePortIdentifier)
    {
        this.Channel.UpdateMachineNetworkSetting(machineIdentifier, partsNic, devicePortIdentifier);
    }

    /// <summary>
    /// Same shape as UpdateMachineNetworkSetting but without a device port id; only the machine id
    /// and the Parts object are sent.
    /// </summary>
    public void UpdateMachineStorageSetting(System.Guid machineIdentifier, ZenvoNor.Model.Parts partsHba)
    {
        this.Channel.UpdateMachineStorageSetting(machineIdentifier, partsHba);
    }

    /// <summary>
    /// The machine id and the parts id array travel together. A null or empty array reaches the
    /// service exactly as the caller built it.
    /// </summary>
    public void DeletePartsByMachineId(System.Guid machineIdentifier, System.Guid[] partsIdentifierList)
    {
        this.Channel.DeletePartsByMachineId(machineIdentifier, partsIdentifierList);
    }

    /// <summary>
    /// The dictionary is keyed by PartsGroup. A lookup with a separately built PartsGroup finds an
    /// entry only if that type overrides Equals and GetHashCode; otherwise read the pairs by
    /// enumeration.
    /// </summary>
    public System.Collections.Generic.Dictionary<ZenvoNor.Model.PartsGroup, ZenvoNor.Model.Parts> GetMachineSocketInfo(System.Guid machineId)
    {
        return this.Channel.GetMachineSocketInfo(machineId);
    }

    /// <summary>
    /// One updatePassword value is sent for the whole array. Devices that need different values for
    /// that flag have to go in separate calls.
    /// </summary>
    public void UpdateNetworkDevice(ZenvoNor.Model.NetworkDevice[] networkDevice, bool updatePassword)
    {
        this.Channel.UpdateNetworkDevice(networkDevice, updatePassword);
    }

    /// <summary>
    /// Takes many ids in a single request, unlike the Enumerate variants below, which each filter
    /// by one owner id.
    /// </summary>
    public ZenvoNor.Model.NetworkDeviceCollection QueryNetworkDevice(System.Guid[] networkDeviceIdentifierList)
    {
        return this.Channel.QueryNetworkDevice(networkDeviceIdentifierList);
    }

    public ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDevice()
    {
        return this.Channel.EnumerateNetworkDevice();
    }

    public ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByManagerId(System.Guid managerIdentifier)
    {
        return this.Channel.EnumerateNetworkDeviceByManagerId(managerIdentifier);
    }

    public ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByMachineId(System.Guid machineIdentifier)
    {
        return this.Channel.EnumerateNetworkDeviceByMachineId(machineIdentifier);
    }

    public ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByLoadBalancerGroupId(System.Guid loadBalancerGroupIdentifier)
    {
        return this.Channel.EnumerateNetworkDeviceByLoadBalancerGroupId(loadBalancerGroupIdentifier);
    }

    /// <summary>
    /// Sends both a machine id and a NetworkDeviceType, so the type filter is applied in the
    /// request rather than on the client.
    /// </summary>
    public ZenvoNor.Model.NetworkDeviceCollection EnumerateNetworkDeviceByMachineIdAndType(System.Guid machineIdentifier, ZenvoNor.NetworkDeviceType networkDeviceType)
    {
        return this.Channel.EnumerateNetworkDeviceByMachineIdAndType(machineIdentifier, networkDeviceType);
    }

    /// <summary>
    /// CreateVLAN, UpdateVLAN and DeleteVLAN each return a string produced by the service. This
    /// client does not inspect it, so callers must read the string themselves.
    /// </summary>
    public string CreateVLAN(ZenvoNor.Model.DeviceVlan deviceVlan, ZenvoNor.Model.DevicePort[] portList, System.Guid switchIdentifier)
    {
        return this.Channel.CreateVLAN(deviceVlan, portList, switchIdentifier);
    }

    /// <summary>
    /// Keeps the port list and switch id in the same positions as CreateVLAN and adds a
    /// TrafficShapingPolicy as the fourth argument.
    /// </summary>
    public string UpdateVLAN(ZenvoNor.Model.DeviceVlan deviceVlan, ZenvoNor.Model.DevicePort[] portList, System.Guid switchIdentifier, ZenvoNor.Model.TrafficShapingPolicy trafficshappingPolicy)
    {
        return this.Channel.UpdateVLAN(deviceVlan, portList, switchIdentifier, trafficshappingPolicy);
    }

    /// <summary>
    /// A single switch id covers the whole id array, so VLANs on different switches need one call
    /// per switch.
    /// </summary>
    public string DeleteVLAN(System.Guid[] deviceVlanIdentifierList, System.Guid switchIdentifier)
    {
        return this.Channel.DeleteVLAN(deviceVlanIdentifierList, switchIdentifier);
    }

    public ZenvoNor.Model.DeviceVlan QueryVLAN(System.Guid vLANIdentifier)
    {
        return this.Channel.QueryVLAN(vLANIdentifier);
    }

    public ZenvoNor.Model.DeviceVlanCollection EnumerateVLANBySwitchId(System.Guid switchIdentifier)
    {
        return this.Channel.EnumerateVLANBySwitchId(switchIdentifier);
    }

    public ZenvoNor.Model.DeviceVlanCollection EnumerateDeviceVlanByVMServerId(System.Guid vmsMachineIdentifier)
    {
        return this.Channel.EnumerateDeviceVlanByVMServerId(vmsMachineIdentifier);
    }

    public ZenvoNor.Model.DevicePortCollection EnumerateDevicePortByVlanId(System.Guid deviceVlanIdentifier)
    {
        return this.Channel.EnumerateDevicePortByVlanId(deviceVlanIdentifier);
    }

    public ZenvoNor.Model.DevicePortCollection EnumerateDevicePortBySwitchId(System.Guid switchIdentifier)
    {
        return this.Channel.EnumerateDevicePortBySwitchId(switchIdentifier);
    }

    public ZenvoNor.Model.DevicePortCollection EnumerateDevicePortByMachineId(System.Guid machineIdentifier)
    {
        return this.Channel.EnumerateDevicePortByMachineId(machineIdentifier);
    }

    public ZenvoNor.Model.DevicePortCollection EnumerateUnusedDevicePortBySwitchId(System.Guid switchIdentifier)
    {
        return this.Channel.EnumerateUnusedDevicePortBySwitchId(switchIdentifier);
    }

    public ZenvoNor.Model.DevicePortCollection EnumerateDevicePortByPartsId(System.Guid partsIdentifier)
    {
        return this.Channel.EnumerateDevicePortByPartsId(partsIdentifier);
    }

    /// <summary>
    /// Create and Update share an identical signature, so calling the wrong one compiles. Only the
    /// method chosen decides which service operation runs.
    /// </summary>
    public void CreateLoadBalancerGroup(ZenvoNor.Model.LoadBalancerGroup loadBalancerGroup, System.Guid loadBalancerIdentifier)
    {
        this.Channel.CreateLoadBalancerGroup(loadBalancerGroup, loadBalancerIdentifier);
    }

    public void UpdateLoadBalancerGroup(ZenvoNor.Model.LoadBalancerGroup loadBalancerGroup, System.Guid loadBalancerIdentifier)
    {
        this.Channel.UpdateLoadBalancerGroup(loadBalancerGroup, loadBalancerIdentifier);
    }

    /// <summary>
    /// Like CreateLoadBalancerGroup and UpdateLoadBalancerGroup, this takes exactly one load
    /// balancer id. Groups belonging to different load balancers need separate calls.
    /// </summary>
    public void DeleteLoadBalancerGroup(System.Guid[] loadBalancerGroupIdentifierList, System.Guid loadBalancerIdentifier)
    {
        this.Channel.DeleteLoadBalancerGroup(loadBalancerGroupIdentifierList, loadBalancerIdentifier);
    }

    public ZenvoNor.Model.LoadBalancerGroup QueryLoadBalancerGroup(System.Guid loadBalancerGroupIdentifier)
    {
        return this.Channel.QueryLoadBalancerGroup(loadBalancerGroupIdentifier);
    }

    public ZenvoNor.Model.LoadBalancerGroupCollection EnumerateLoadBalancerGroupByLoadBalancerId(System.Guid loadBalancerIdentifier)
    {
        return this.Channel.EnumerateLoadBalancerGroupByLoadBalancerId(loadBalancerIdentifier);
    }

    public ZenvoNor.Model.LoadBalancerGroupCollection EnumerateLoadBalancerGroupByServerGroupId(System.Guid serverGroupIdentifier)
    {
        return this.Channel.EnumerateLoadBalancerGroupByServerGroupId(serverGroupIdentifier);
    }

    /// <summary>
    /// Sends the complete id array for one server group in a single request. An empty array is
    /// forwarded as is.
    /// </summary>
    public void UpdateServerGroupLoadBalancerGroupSetting(System.Guid serverGroupIdentifier, System.Guid[] loadBalancerGroupIdentifierList)
    {
        this.Channel.UpdateServerGroupLoadBalancerGroupSetting(serverGroupIdentifier, loadBalancerGroupIdentifierList);
    }

    public ZenvoNor.Model.LoadBalancerGroupCollection EnumerateLoadBalancerGroup()
    {
        return this.Channel.EnumerateLoadBalancerGroup();
    }

    public void CreateGroup(ZenvoNor.Model.ServerGroup serverGroup)
    {
        this.Channel.CreateGroup(serverGroup);
    }

    /// <summary>
    /// Carries the group object, a policy name and the password flag in one request, where
    /// UpdateGroup plus SetPolicyToGroup would be two round trips.
    /// </summary>
    public void UpdateGroupAndPolicy(ZenvoNor.Model.ServerGroup serverGroup, string policyName, bool updatePassword)
    {
        this.Channel.UpdateGroupAndPolicy(serverGroup, policyName, updatePassword);
    }

    public void UpdateGroup(ZenvoNor.Model.ServerGroup serverGroup, bool updatePassword)
    {
        this.Channel.UpdateGroup(serverGroup, updatePassword);
    }

    public void SetPolicyToGroup(System.Guid groupIdentifier, string policyName)
    {
        this.Channel.SetPolicyToGroup(groupIdentifier, policyName);
    }

    /// <summary>
    /// Takes an array of policy names where SetPolicyToGroup takes one. Both are keyed by the group
    /// id.
    /// </summary>
    public void SetPoliciesToGroup(System.Guid groupIdentifier, string[] policyNameList)
    {
        this.Channel.SetPoliciesToGroup(groupIdentifier, policyNameList);
    }

    public void DeleteGroup(System.Guid serverGroupIdentifier)
    {
        this.Channel.DeleteGroup(serverGroupIdentifier);
    }

    public ZenvoNor.Model.ServerGroup QueryGroup(System.Guid serverGroupIdentifier)
    {
        return this.Channel.QueryGroup(serverGroupIdentifier);
    }

    /// <summary>
    /// Returns a plain array, whereas the methods above return collection types. Callers of this
    /// class therefore handle both shapes.
    /// </summary>
    public ZenvoNor.UniversalConnector.PortDetail[] EnumeratePortDetailByNetworkDeviceId(System.Guid networkDeviceId)
    {
        return this.Channel.EnumeratePortDetailByNetworkDeviceId(networkDeviceId);
    }

    public ZenvoNor.Model.PrivateVlan[] EnumeratePrivateVlanBydvSwitchId(System.Guid dvSwitchId)
    {
        return this.Channel.EnumeratePrivateVlanBydvSwitchId(dvSwitchId);
    }

    /// <summary>
    /// CreatePrivateVlan and DeletePrivateVlan take a switch id, but UpdatePrivateVlan below takes
    /// only the PrivateVlan object.
    /// </summary>
    public string CreatePrivateVlan(ZenvoNor.Model.PrivateVlan privateVlan, System.Guid dvSwitchId)
    {
        return this.Channel.CreatePrivateVlan(privateVlan, dvSwitchId);
    }

    public string DeletePrivateVlan(System.Guid[] privateVlanIds, System.Guid dvSwitchId)
    {
        return this.Channel.DeletePrivateVlan(privateVlanIds, dvSwitchId);
    }

    public ZenvoNor.Model.PrivateVlan QueryPrivateVlan(System.Guid privateVlanId)
    {
        return this.Channel.QueryPrivateVlan(privateVlanId);
    }

    public string UpdatePrivateVlan(ZenvoNor.Model.PrivateVlan privateVlan)
    {
        return this.Channel.UpdatePrivateVlan(privateVlan);
    }

    /// <summary>
    /// DisconnectVlanPort takes one vlan and many ports. DisconnectPortFromVlan further down is its
    /// mirror, taking one port and many vlans, so the first argument decides which side is fixed.
    /// </summary>
    public string DisconnectVlanPort(System.Guid vlanId, System.Guid[] devicePortIds)
    {
        return this.Channel.DisconnectVlanPort(vlanId, devicePortIds);
    }

    /// <summary>
    /// Port details are grouped per NetworkDevice key. As with other object-keyed dictionaries
    /// here, reading by enumeration does not depend on how the key type defines equality.
    /// </summary>
    public System.Collections.Generic.Dictionary<ZenvoNor.Model.NetworkDevice, ZenvoNor.UniversalConnector.PortDetail[]> EnumeratePortDetailWithNetworkDeviceByVlanId(System.Guid vlanId)
    {
        return this.Channel.EnumeratePortDetailWithNetworkDeviceByVlanId(vlanId);
    }

    public ZenvoNor.UniversalConnector.PortDetail QueryPortDetail(System.Guid devicePortId)
    {
        return this.Channel.QueryPortDetail(devicePortId);
    }

    public ZenvoNor.Model.Network[] EnumerateNetwork()
    {
        return this.Channel.EnumerateNetwork();
    }

    /// <summary>
    /// Pairs an ElementType with a target id. The enum and the Guid have different types, so a swap
    /// here fails to compile.
    /// </summary>
    public ZenvoNor.Model.Network[] EnumerateAvailableNetwork(ZenvoNor.ElementType type, System.Guid targetId)
    {
        return this.Channel.EnumerateAvailableNetwork(type, targetId);
    }

    public ZenvoNor.Model.NetworkSetting[] EnumerateNetworkSetting()
    {
        return this.Channel.EnumerateNetworkSetting();
    }

    public ZenvoNor.Model.NetworkSetting QueryNetworkSetting(System.Guid networkId)
    {
        return this.Channel.QueryNetworkSetting(networkId);
    }

    /// <summary>
    /// Differs from QueryNetworkSetting only by the isSync flag sent along with the network id.
    /// </summary>
    public ZenvoNor.Model.NetworkSetting QueryNetworkSettingInfo(System.Guid networkId, bool isSync)
    {
        return this.Channel.QueryNetworkSettingInfo(networkId, isSync);
    }

    /// <summary>
    /// Sends a tag string beside the setting. GetTagByNetworkId below reads a tag back by network
    /// id alone.
    /// </summary>
    public ZenvoNor.Model.NetworkSetting CreateNetworkSetting(ZenvoNor.Model.NetworkSetting networkSetting, string tag)
    {
        return this.Channel.CreateNetworkSetting(networkSetting, tag);
    }

    /// <summary>
    /// Has the same argument shape as CreateNetworkSetting and likewise returns a NetworkSetting
    /// taken from the reply.
    /// </summary>
    public ZenvoNor.Model.NetworkSetting UpdateNetworkSetting(ZenvoNor.Model.NetworkSetting networkSetting, string tag)
    {
        return this.Channel.UpdateNetworkSetting(networkSetting, tag);
    }

    /// <summary>
    /// Returns nothing, so the caller learns of failure only through an exception.
    /// </summary>
    public void DeleteNetwork(System.Guid[] networkIds)
    {
        this.Channel.DeleteNetwork(networkIds);
    }

    public string GetTagByNetworkId(System.Guid networkId)
    {
        return this.Channel.GetTagByNetworkId(networkId);
    }

    /// <summary>
    /// The dictionary is keyed by ServerGroup and maps each key to a VlanDetail array. Lookups by a
    /// newly built ServerGroup depend on that type's Equals and GetHashCode.
    /// </summary>
    public System.Collections.Generic.Dictionary<ZenvoNor.Model.ServerGroup, ZenvoNor.UniversalConnector.VlanDetail[]> EnumerateVlanDetailSettingByNetworkId(System.Guid networkId)
    {
        return this.Channel.EnumerateVlanDetailSettingByNetworkId(networkId);
    }

    public ZenvoNor.UniversalConnector.VlanDetail[] EnumerateVlanDetailByVMServerId(System.Guid vmsMachineId)
    {
        return this.Channel.EnumerateVlanDetailByVMServerId(vmsMachineId);
    }

    public ZenvoNor.Model.NetworkDevice[] EnumerateVirtualSwitchByVMServerId(System.Guid vmsMachineId)
    {
        return this.Channel.EnumerateVirtualSwitchByVMServerId(vmsMachineId);
    }

    public ZenvoNor.Model.NetworkDevice[] EnumerateDistributedVirtualSwitchByDataCenterId(System.Guid dataCenterId)
    {
        return this.Channel.EnumerateDistributedVirtualSwitchByDataCenterId(dataCenterId);
    }

    public ZenvoNor.Model.NetworkSetting[] EnumerateNetworkSettingByGroupId(System.Guid groupId)
    {
        return this.Channel.EnumerateNetworkSettingByGroupId(groupId);
    }

    /// <summary>
    /// ConnectNetworkSettingToGroup and DisconnectNetworkSettingFromGroup share one signature: a
    /// group id and a NetworkSetting array.
    /// </summary>
    public void ConnectNetworkSettingToGroup(System.Guid groupId, ZenvoNor.Model.NetworkSetting[] networkSettings)
    {
        this.Channel.ConnectNetworkSettingToGroup(groupId, networkSettings);
    }

    public void DisconnectNetworkSettingFromGroup(System.Guid groupId, ZenvoNor.Model.NetworkSetting[] networkSettings)
    {
        this.Channel.DisconnectNetworkSettingFromGroup(groupId, networkSettings);
    }

    /// <summary>
    /// Returns two nested levels: an outer string key, then a NetworkDevice-keyed map of PortDetail
    /// arrays. It takes the same argument pair as DisconnectVlanPort.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<ZenvoNor.Model.NetworkDevice, ZenvoNor.UniversalConnector.PortDetail[]>> GetDifferencePortInfo(System.Guid vlanId, System.Guid[] devicePortIds)
    {
        return this.Channel.GetDifferencePortInfo(vlanId, devicePortIds);
    }

    public string DisconnectPortFromVlan(System.Guid portId, System.Guid[] vlanIds)
    {
        return this.Channel.DisconnectPortFromVlan(portId, vlanIds);
    }

    public ZenvoNor.UniversalConnector.VlanDetail[] EnumerateNetworkPool(System.Guid groupId)
    {
        return this.Channel.EnumerateNetworkPool(groupId);
    }

    /// <summary>
    /// Argument order is model group, then host, which is the reverse of the first two Guids of
    /// EnumerateVMServerByGroupInfo.
    /// </summary>
    public string[] EnumeratePortGroupNameByGroupInfo(System.Guid vmModelGroupId, System.Guid hostId)
    {
        return this.Channel.EnumeratePortGroupNameByGroupInfo(vmModelGroupId, hostId);
    }

    /// <summary>
    /// Keyed by the NetworkType enum. Enum keys compare by value, so a direct lookup with a
    /// NetworkType constant works without enumerating.
    /// </summary>
    public System.Collections.Generic.Dictionary<ZenvoNor.NetworkType, string[]> EnumerateVirtualNetworkNameByGroupInfo(System.Guid groupId, System.Guid hostId)
    {
        return this.Channel.EnumerateVirtualNetworkNameByGroupInfo(groupId, hostId);
    }

    public ZenvoNor.Model.DeviceVlan[] EnumerateDeviceVlanByManagerId(System.Guid managerId)
    {
        return this.Channel.EnumerateDeviceVlanByManagerId(managerId);
    }

    public ZenvoNor.Model.TrafficShapingPolicy[] EnumerateTrafficShapingPolicyByVlanId(System.Guid vlanId)
    {
        return this.Channel.EnumerateTrafficShapingPolicyByVlanId(vlanId);
    }

    public ZenvoNor.UniversalConnector.LBRealServer[] EnumerateLBRealServer(System.Guid targetLbGroupId)
    {
        return this.Channel.EnumerateLBRealServer(targetLbGroupId);
    }

    /// <summary>
    /// One load balancer group id covers the whole target array.
    /// </summary>
    public string ReleaseLBRealServer(System.Guid lbGroupId, System.Guid[] targetIdList)
    {
        return this.Channel.ReleaseLBRealServer(lbGroupId, targetIdList);
    }

    /// <summary>
    /// Forwards the isSync flag in the same way as QueryNetworkSettingInfo, but for a group id and
    /// returning an array.
    /// </summary>
    public ZenvoNor.UniversalConnector.NetworkDetail[] EnumerateNetworkDetail(System.Guid groupId, bool isSync)
    {
        return this.Channel.EnumerateNetworkDetail(groupId, isSync);
    }

    public ZenvoNor.Model.VlanSetting[] EnumerateUsedVlanInfo()
    {
        return this.Channel.EnumerateUsedVlanInfo();
    }

    public ZenvoNor.Model.IpAddressDetail QueryIpAddressDetailById(System.Guid ipAddressPoolId)
    {
        return this.Channel.QueryIpAddressDetailById(ipAddressPoolId);
    }

    public ZenvoNor.Model.FirewallSetting QueryFirewallSetting(System.Guid firewallSettingId)
    {
        return this.Channel.QueryFirewallSetting(firewallSettingId);
    }

    public ZenvoNor.Model.FirewallProfile QueryFirewallProfile(System.Guid firewallProfileId)
    {
        return this.Channel.QueryFirewallProfile(firewallProfileId);
    }

    public ZenvoNor.Model.FirewallProfile[] EnumerateFirewallProfile()
    {
        return this.Channel.EnumerateFirewallProfile();
    }

    /// <summary>
    /// Takes no argument and returns a service-produced string that this client does not interpret.
    /// </summary>
    public string CollectFirewall()
    {
        return this.Channel.CollectFirewall();
    }

    public void CreateFirewall(ZenvoNor.Model.NetworkDevice networkDevice)
    {
        this.Channel.CreateFirewall(networkDevice);
    }

    public void ReleaseFirewall(System.Guid[] networkDeviceIds)
    {
        this.Channel.ReleaseFirewall(networkDeviceIds);
    }

    /// <summary>
    /// The return type is declared as object. Callers must test or cast the runtime type
    /// themselves, because the compiler checks nothing about it; the same applies to
    /// DeleteFirewallProfile and UpdateFirewallProfile.
    /// </summary>
    public object CreateFirewallProfile(ZenvoNor.Model.FirewallProfile firewallProfile)
    {
        return this.Channel.CreateFirewallProfile(firewallProfile);
    }

    public object DeleteFirewallProfile(System.Guid[] firewallProfileIds)
    {
        return this.Channel.DeleteFirewallProfile(firewallProfileIds);
    }

    public object UpdateFirewallProfile(ZenvoNor.Model.FirewallProfile firewallProfile)
    {
        return this.Channel.UpdateFirewallProfile(firewallProfile);
    }

    /// <summary>
    /// UpdateFirewallSettingStatus, ReapplyFirewallSetting and ApplyVirtualTenantNetwork all take
    /// only a network id and return a string.
    /// </summary>
    public string UpdateFirewallSettingStatus(System.Guid networkId)
    {
        return this.Channel.UpdateFirewallSettingStatus(networkId);
    }

    public string ReapplyFirewallSetting(System.Guid networkId)
    {
        return this.Channel.ReapplyFirewallSetting(networkId);
    }

    public string ApplyVirtualTenantNetwork(System.Guid networkId)
    {
        return this.Channel.ApplyVirtualTenantNetwork(networkId);
    }

    public ZenvoNor.Model.VirtualTenantNetwork[] EnumerateVirtualTenantNetwork()
    {
        return this.Channel.EnumerateVirtualTenantNetwork();
    }

    public ZenvoNor.Model.VirtualTenantNetwork[] EnumerateVirtualTenantNetworkByControllerId(System.Guid controllerId)
    {
        return this.Channel.EnumerateVirtualTenantNetworkByControllerId(controllerId);
    }

    public ZenvoNor.Model.VirtualTenantNetworkInfo[] EnumerateVirtualTenantNetworkInfo()
    {
        return this.Channel.EnumerateVirtualTenantNetworkInfo();
    }

    public ZenvoNor.Model.VirtualTenantNetworkInfo[] EnumerateVirtualTenantNetworkInfoByControllerId(System.Guid controllerId)
    {
        return this.Channel.EnumerateVirtualTenantNetworkInfoByControllerId(controllerId);
    }

    public ZenvoNor.Model.VirtualTenantNetworkInfo GetVirtualTenantNetworkInfo(System.Guid vtnId)
    {
        return this.Channel.GetVirtualTenantNetworkInfo(vtnId);
    }

    /// <summary>
    /// One NetworkNodeType value applies to every id in the array, so ids that need different types
    /// require separate calls.
    /// </summary>
    public string DeleteVirtualTenantNetwork(System.Guid[] targetIds, ZenvoNor.NetworkNodeType type)
    {
        return this.Channel.DeleteVirtualTenantNetwork(targetIds, type);
    }

    public ZenvoNor.Model.VirtualNetworkScope[] EnumerateVxlanScope(System.Guid serverId)
    {
        return this.Channel.EnumerateVxlanScope(serverId);
    }

    /// <summary>
    /// Takes the same server id as EnumerateVxlanScope and returns the same element type; each is a
    /// separate request.
    /// </summary>
    public ZenvoNor.Model.VirtualNetworkScope[] EnumerateVxlanScopeInfo(System.Guid serverId)
    {
        return this.Channel.EnumerateVxlanScopeInfo(serverId);
    }

    public ZenvoNor.Model.VirtualNetworkScope QueryVirtualNetworkScope(System.Guid scopeId)
    {
        return this.Channel.QueryVirtualNetworkScope(scopeId);
    }

    public string CreateVxlan(ZenvoNor.Model.OverlayVlanSetting vxlanSetting)
    {
        return this.Channel.CreateVxlan(vxlanSetting);
    }

    public string DeleteVxlan(System.Guid vxlanId)
    {
        return this.Channel.DeleteVxlan(vxlanId);
    }

    /// <summary>
    /// The password is placed into the outgoing request as the given string. How it is protected on
    /// the wire is set by the binding configuration, not by this method.
    /// </summary>
    public ZenvoNor.UserAccountType LogOn(string userName, string password, string clientInformation)
    {
        return this.Channel.LogOn(userName, password, clientInformation);
    }

    /// <summary>
    /// Takes no argument and is an ordinary service operation. It does not close this client; Close
    /// or Abort from ClientBase does that.
    /// </summary>
    public void LogOff()
    {
        this.Channel.LogOff();
    }

    public ZenvoNor.Model.License GetLicenseSummary()
    {
        return this.Channel.GetLicenseSummary();
    }

    public ZenvoNor.Model.License[] EnumerateLicense()
    {
        return this.Channel.EnumerateLicense();
    }

    /// <summary>
    /// AddLicense and DeleteLicense each send a single key string exactly as given.
    /// </summary>
    public void AddLicense(string licenseKey)
    {
        this.Channel.AddLicense(licenseKey);
    }

    public void DeleteLicense(string licenseKey)
    {
        this.Channel.DeleteLicense(licenseKey);
    }

    /// <summary>
    /// The roles argument is a two-level map: an outer string key, then Guid to UserAccountType.
    /// The whole map and the password flag are sent with the account in one request.
    /// </summary>
    public void UpdateUserAccount(ZenvoNor.Model.UserAccount userAccount, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<System.Guid, ZenvoNor.UserAccountType>> roles, bool updatePassword)
    {
        this.Channel.UpdateUserAccount(userAccount, roles, updatePassword);
    }

    public ZenvoNor.Model.UserAccount QueryUserAccount(System.Guid userAccountIdentifier)
    {
        return this.Channel.QueryUserAccount(userAccountIdentifier);
    }

    public void CreateRoleInfo(ZenvoNor.UniversalConnector.RoleInfo roleInfo)
    {
        this.Channel.CreateRoleInfo(roleInfo);
    }

    public void UpdateRoleInfo(ZenvoNor.UniversalConnector.RoleInfo roleInfo)
    {
        this.Channel.UpdateRoleInfo(roleInfo);
    }

    public ZenvoNor.UniversalConnector.RoleInfo QueryRoleInfo(System.Guid roleInfoIdentifier)
    {
        return this.Channel.QueryRoleInfo(roleInfoIdentifier);
    }

    public void DeleteRoleInfo(System.Guid[] roleInfoIdentifierList)
    {
        this.Channel.DeleteRoleInfo(roleInfoIdentifierList);
    }

    public ZenvoNor.UniversalConnector.RoleInfo[] EnumerateRoleInfo()
    {
        return this.Channel.EnumerateRoleInfo();
    }

    public ZenvoNor.UniversalConnector.RoleInfo[] EnumerateRoleInfoByUserAccountId(System.Guid userAccountIdentifier)
    {
        return this.Channel.EnumerateRoleInfoByUserAccountId(userAccountIdentifier);
    }

    public ZenvoNor.UniversalConnector.RoleInfo[] EnumerateUnusedRoleInfoByUserAccountId(System.Guid userAccountIdentifier)
    {
        return this.Channel.EnumerateUnusedRoleInfoByUserAccountId(userAccountIdentifier);
    }

    public ZenvoNor.UniversalConnector.RoleInfo[] EnumerateRoleInfoByGroupId(System.Guid groupIdentifier)
    {
        return this.Channel.EnumerateRoleInfoByGroupId(groupIdentifier);
    }

    public ZenvoNor.UniversalConnector.RoleInfo[] EnumerateUnusedRoleInfoByGroupId(System.Guid groupIdentifier)
    {
        return this.Channel.EnumerateUnusedRoleInfoByGroupId(groupIdentifier);
    }

    /// <summary>
    /// The second parameter is an array despite its singular name. SetRoleInfoToGroup below has the
    /// same shape with a group id in front.
    /// </summary>
    public void SetRoleInfoToUser(System.Guid userAccountIdentifier, System.Guid[] roleInfoIdentifier)
    {
        this.Channel.SetRoleInfoToUser(userAccountIdentifier, roleInfoIdentifier);
    }

    public void SetRoleInfoToGroup(System.Guid groupIdentifier, System.Guid[] roleInfoIdentifier)
    {
        this.Channel.SetRoleInfoToGroup(groupIdentifier, roleInfoIdentifier);
    }

    public ZenvoNor.Model.ServerGroupCollection EnumerateGroupByRoleInfoId(System.Guid roleInfoIdentifier)
    {
        return this.Channel.EnumerateGroupByRoleInfoId(roleInfoIdentifier);
    }

    public System.Collections.Generic.Dictionary<string, string> EnumerateEnvironmentSettings()
    {
        return this.Channel.EnumerateEnvironmentSettings();
    }

    public void UpdateEnvironmentSettings(System.Collections.Generic.Dictionary<string, string> settings)
    {
        this.Channel.UpdateEnvironmentSettings(settings);
    }

    /// <summary>
    /// Takes the same string-to-string map shape as UpdateEnvironmentSettings, so one map built by
    /// the caller fits both calls.
    /// </summary>
    public void SendTestMail(System.Collections.Generic.Dictionary<string, string> settings)
    {
        this.Channel.SendTestMail(settings);
    }

    public string CreateManager(ZenvoNor.Model.Manager manager, System.Guid managerIdentifier)
    {
        return this.Channel.CreateManager(manager, managerIdentifier);
    }

    /// <summary>
    /// Adds an updatePassword flag to the argument pair used by CreateManager.
    /// </summary>
    public string UpdateManager(ZenvoNor.Model.Manager manager, System.Guid managerIdentifier, bool updatePassword)
    {
        return this.Channel.UpdateManager(manager, managerIdentifier, updatePassword);
    }

    /// <summary>
    /// GetPhysicalMachine takes a logical machine id and GetLogicalMachine takes a physical one.
    /// Passing the wrong kind of id still compiles because both are Guids.
    /// </summary>
    public ZenvoNor.Model.Machine GetPhysicalMachine(System.Guid logicalMachineId)
    {
        return this.Channel.GetPhysicalMachine(logicalMachineId);
    }

    public ZenvoNor.Model.Machine GetLogicalMachine(System.Guid physicalMachineId)
    {
        return this.Channel.GetLogicalMachine(physicalMachineId);
    }

    public ZenvoNor.Model.Machine[] EnumerateLogicalMachine()
    {
        return this.Channel.EnumerateLogicalMachine();
    }

    /// <summary>
    /// Both key and value are MachineDetail. Reading the pairs by enumeration does not depend on
    /// whether that type overrides equality.
    /// </summary>
    public System.Collections.Generic.Dictionary<ZenvoNor.Model.MachineDetail, ZenvoNor.Model.MachineDetail> EnumerateLogicalMachineDetail()
    {
        return this.Channel.EnumerateLogicalMachineDetail();
    }

    public System.Collections.Generic.Dictionary<ZenvoNor.Model.MachineDetail, ZenvoNor.Model.MachineDetail> GetLogicalMachineDetail(System.Guid machineIdentifier)
    {
        return this.Channel.GetLogicalMachineDetail(machineIdentifier);
    }

    /// <summary>
    /// A single deleteDisk value applies to every host id in the array.
    /// </summary>
    public string DeleteRunningVirtualMachines(System.Guid groupId, System.Guid[] hostIdList, bool deleteDisk)
    {
        return this.Channel.DeleteRunningVirtualMachines(groupId, hostIdList, deleteDisk);
    }

    /// <summary>
    /// The three Guids are positional — source machine, then vmsMachineId, then datastore — so a
    /// swap compiles unnoticed.
    /// </summary>
    public string CopyVirtualMachine(ZenvoNor.Model.Machine copyMahine, System.Guid sourceMachineId, System.Guid vmsMachineId, System.Guid datastoreId)
    {
        return this.Channel.CopyVirtualMachine(copyMahine, sourceMachineId, vmsMachineId, datastoreId);
    }

    public ZenvoNor.Model.MachineDetail[] EnumerateMachineDetailByDiskVolumeId(System.Guid diskvolumeId)
    {
        return this.Channel.EnumerateMachineDetailByDiskVolumeId(diskvolumeId);
    }

    public ZenvoNor.Model.CustomProfile GetHostProfile(ZenvoNor.ElementType type, System.Guid targetId)
    {
        return this.Channel.GetHostProfile(type, targetId);
    }

    /// <summary>
    /// Takes a per-key map of bools rather than the single password flag used elsewhere. Each entry
    /// is forwarded exactly as built.
    /// </summary>
    public ZenvoNor.Model.CustomProfile SetHostProfile(ZenvoNor.ElementType type, System.Guid targetId, ZenvoNor.Model.CustomProfile hostProfile, System.Collections.Generic.Dictionary<string, bool> updatePasswords)
    {
        return this.Channel.SetHostProfile(type, targetId, hostProfile, updatePasswords);
    }

    /// <summary>
    /// Sends one feature value and an enable flag per call; several features need several calls.
    /// </summary>
    public void ControlFeature(System.Guid machineIdentifier, ZenvoNor.TALTANORSupportFeatures funcValue, bool enable)
    {
        this.Channel.ControlFeature(machineIdentifier, funcValue, enable);
    }

    public ZenvoNor.Model.NotSupportedFeature[] GetDisabledFeature(System.Guid machineId)
    {
        return this.Channel.GetDisabledFeature(machineId);
    }

    public string ComprehensiveDiagnosisHardwarePartsStatus(System.Guid machineId, bool isFlagForHWStutas)
    {
        return this.Channel.ComprehensiveDiagnosisHardwarePartsStatus(machineId, isFlagForHWStutas);
    }

    public ZenvoNor.Model.CustomProfile[] EnumerateHostProfile()
    {
        return this.Channel.EnumerateHostProfile();
    }

    /// <summary>
    /// Takes the target id before the type, the reverse of GetHostProfile. Because one argument is
    /// a Guid and the other an enum, a swap here fails to compile instead of querying the wrong
    /// target.
    /// </summary>
    public ZenvoNor.Model.CustomProfile[] EnumerateReferenceHostProfile(System.Guid targetId, ZenvoNor.ElementType targetType)
    {
        return this.Channel.EnumerateReferenceHostProfile(targetId, targetType);
    }
}

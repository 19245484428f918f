using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor;
using ZenvoNor.UniversalConnector;

namespace WebConsole.Business
{
    /// <summary>
    /// Defines the network device operations. These cover switches and their VLANs and ports, load
    /// balancer groups and real servers, network settings tied to groups, private VLANs, firewalls
    /// and profiles, and virtual tenant networks. Several write methods take the owning switch or
    /// load balancer ID next to the child IDs, for example DeleteVLAN(vlanIds, switchId). All child
    /// IDs in one call are meant for that single parent device.
    /// </summary>
    public interface INetworkDeviceManager
    {
        #region NetworkDevice

        /// <summary>
        /// NetworkService(EnumerateVLAN).
        /// </summary>
        /// <returns></returns>
        DeviceVlan[] EnumerateVlan();

        /// <summary>
        /// NetworkService(ReleaseNetworkDevice).
        /// </summary>
        /// <returns></returns>
        void ReleaseNetworkDevice(System.Guid[] networkDeviceIdentifier);

        /// <summary>
        /// NetworkService(CreateVLAN).
        /// </summary>
        /// <param name="deviceVlan"></param>
        /// <param name="portList"></param>
        /// <param name="switchIdentifier"></param>
        void CreateVLAN(DeviceVlan deviceVlan, DevicePort[] portList, Guid switchIdentifier);

        /// <summary>
        /// NetworkService(UpdateNetworkDevice).
        /// </summary>
        /// <param name="networkDevice"></param>
        void UpdateNetworkDevice(NetworkDevice[] networkDevice);

        /// <summary>
        /// NetworkService(QueryNetworkDevice).
        /// </summary>
        /// <param name="networkDeviceIdentifier"></param>
        /// <returns></returns>
        NetworkDeviceCollection QueryNetworkDevice(Guid[] networkDeviceIdentifier);

        /// <summary>
        /// NetworkService(EnumerateNetworkDevice).
        /// </summary>
        /// <returns></returns>
        NetworkDeviceCollection EnumerateNetworkDevice();

        /// <summary>
        /// NetworkService(EnumerateManagedNetworkDevice).
        /// </summary>
        /// <returns></returns>
        NetworkDeviceCollection EnumerateManagedSwitch();

        /// <summary>
        /// NetworkService(EnumerateNetworkDeviceByType).
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        NetworkDeviceCollection EnumerateNetworkDeviceByType(NetworkDeviceType type);

        /// <summary>
        /// NetworkService(EnumerateNetworkDeviceByManagerId).
        /// </summary>
        /// <param name="managerIdentifier"></param>
        /// <returns></returns>
        NetworkDeviceCollection EnumerateNetworkDeviceByManagerId(Guid managerIdentifier);

        /// <summary>
        /// NetworkService(EnumerateNetworkDeviceByMachineId).
        /// </summary>
        /// <param name="machineIdentifier"></param>
        /// <returns></returns>
        NetworkDeviceCollection EnumerateNetworkDeviceByMachineId(Guid machineIdentifier);

        /// <summary>
        /// NetworkService(EnumerateNetworkDeviceByLoadBalancerGroupId).
        /// </summary>
        /// <param name="loadBalancerGroupIdentifier"></param>
        /// <returns></returns>
        NetworkDeviceCollection EnumerateNetworkDeviceByLoadBalancerGroupId(Guid loadBalancerGroupIdentifier);

        /// <summary>
        /// NetworkService(EnumerateVLANBySwitchId).
        /// </summary>
        /// <param name="switchIdentifier"></param>
        /// <returns></returns>
        DeviceVlanCollection EnumerateVLANBySwitchId(Guid switchIdentifier);

        /// <summary>
        /// NetworkService(EnumerateDevicePortBySwitchId).
        /// </summary>
        /// <param name="switchIdentifier"></param>
        /// <returns></returns>
        DevicePortCollection EnumerateDevicePortBySwitchId(Guid switchIdentifier);

        /// <summary>
        /// NetworkService(EnumerateDevicePortByVlanId).
        /// </summary>
        /// <param name="deviceVlanIdentifier"></param>
        /// <returns></returns>
        DevicePortCollection EnumerateDevicePortByVlanId(Guid deviceVlanIdentifier);

        /// <summary>
        /// NetworkService(DeleteVLAN).
        /// </summary>
        /// <param name="deviceVlanIdentifierList"></param>
        /// <param name="switchIdentifier"></param>
        /// <returns></returns>
        void DeleteVLAN(Guid[] deviceVlanIdentifierList, Guid switchIdentifier);

        #endregion

        #region LoadBalancer

        /// <summary>
        /// LoadBalancerService(EnumerateLoadBalancerGroupByLoadBalancerId).
        /// </summary>
        /// <param name="loadBalancerIdentifier"></param>
        /// <returns></returns>
        LoadBalancerGroupCollection EnumerateLoadBalancerGroupByLoadBalancerId(Guid loadBalancerIdentifier);

        /// <summary>
        /// LoadBalancerService(QueryLoadBalancerGroup).
        /// </summary>
        /// <param name="loadBalancerGroupIdentifier"></param>
        /// <returns></returns>
        LoadBalancerGroup QueryLoadBalancerGroup(Guid loadBalancerGroupIdentifier);

        /// <summary>
        /// LoadBalancerService(CreateLoadBalancerGroup).
        /// </summary>
        /// <param name="loadBalancerGroup"></param>
        /// <param name="loadBalancerIdentifier"></param>
        void CreateLoadBalancerGroup(LoadBalancerGroup loadBalancerGroup, Guid loadBalancerIdentifier);

        /// <summary>
        /// LoadBalancerService(UpdateLoadBalancerGroup).
        /// </summary>
        /// <param name="loadBalancerGroup"></param>
        /// <param name="loadBalancerIdentifier"></param>
        void UpdateLoadBalancerGroup(LoadBalancerGroup loadBalancerGroup, Guid loadBalancerIdentifier);

        /// <summary>
        /// LoadBalancerService(DeleteLoadBalancerGroup).
        /// </summary>
        /// <param name="loadBalancerGroupIdentifierList"></param>
        /// <param name="loadBalancerIdentifier"></param>
        void DeleteLoadBalancerGroup(Guid[] loadBalancerGroupIdentifierList, Guid loadBalancerIdentifier);

        /// <summary>
        /// Delete the specific real server from a specific lb.
        /// </summary>
        /// <param name="lbGroupId"></param>
        /// <param name="realServerIds"></param>
        void ReleaseLBRealServer(Guid lbGroupId, Guid[] realServerIds);

        /// <summary>
        /// Enumerate all LB real servers.
        /// </summary>
        /// <param name="LBGIdentifier"></param>
        /// <returns></returns>
        LBRealServer[] EnumerateLBRealServer(Guid LBGIdentifier);

        #endregion

        /// <summary>
        /// Get Network Device List by id list.
        /// </summary>
        /// <param name="nwDeviceIds"></param>
        List<NetworkDevice> QuerySelectedNwDevice(string nwDeviceIds);

        /// <summary>
        /// Get Network Device List by id list.
        /// </summary>
        /// <param name="nwDeviceIds"></param>
        /// <param name="isManaged"></param>
        List<NetworkDevice> QuerySelectedNwDevice(string nwDeviceIds, bool isManaged);

        /// <summary>
        /// NetworkService(QueryVLAN).
        /// </summary>
        /// <param name="vLANIdentifier"></param>
        /// <returns></returns>
        DeviceVlan QueryVLAN(Guid vLANIdentifier);

        /// <summary>
        /// NetworkService(UpdateVLAN).
        /// </summary>
        /// <param name="deviceVlan"></param>
        /// <param name="portList"></param>
        /// <param name="switchIdentifier"></param>
        /// <returns></returns>
        void UpdateVLAN(DeviceVlan deviceVlan, DevicePort[] portList, Guid switchIdentifier);

        /// <summary>
        /// Collect LoadBalancer.
        /// </summary>
        string CollectLoadBalancer();

        /// <summary>
        /// Collect Switch.
        /// </summary>
        string CollectSwitch();

        /// <summary>
        /// Get NetworkDevice list of a specified type of a machine.
        /// </summary>
        /// <param name="machineIdentifier">machine identifier</param>
        /// <param name="networkDeviceType">network device type</param>
        NetworkDeviceCollection EnumerateNetworkDeviceByMachineIdAndType(Guid machineIdentifier, NetworkDeviceType networkDeviceType);

        /// <summary>
        /// Gets all the LoadBalancers that managed by the  managementServer.
        /// </summary>
        /// <returns>returned NetworkDevice Array.</returns>
        NetworkDevice[] EnumerateManagedLoadBalancer();

        /// <summary>
        /// Gets all the LoadBalancers that not managed by the  managementServer.
        /// </summary>
        /// <returns>NetworkDevice Array</returns>
        NetworkDevice[] EnumerateUnManagedLoadBalancer();

        /// <summary>
        /// Gets the NetworkDevices that managed by the managementServer and filtered by specified types.
        /// </summary>
        /// <returns>NetworkDevice Array</returns>
        NetworkDevice[] EnumerateManagedNetworkDeviceByType(NetworkDeviceType[] type);

        /// <summary>
        /// Counterpart of EnumerateManagedNetworkDeviceByType that returns the unmanaged devices.
        /// It takes an array of NetworkDeviceType, so one call can filter by several types at once.
        /// The managed and unmanaged forms should accept the same type filter so the two lists stay
        /// comparable.
        /// </summary>
        NetworkDevice[] EnumerateUnManagedNetworkDeviceByType(NetworkDeviceType[] type);

        /// <summary>
        /// Create the NetworkSetting.
        /// </summary>
        /// <param name="networksetting"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        void CreateNetworkSetting(NetworkSetting networksetting, string tag);

        /// <summary>
        /// Update the network Setting.
        /// </summary>
        /// <param name="networksetting"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        void UpdateNetworkSetting(NetworkSetting networksetting, string tag);

        /// <summary>
        /// Enumerate All the Network Settings.
        /// </summary>
        /// <returns></returns>
        NetworkSetting[] EnumerateNetworkSetting();

        /// <summary>
        /// Delete NetworkSetting.
        /// </summary>
        /// <param name="networkIds">networkIds</param>
        void DeleteNetwork(Guid[] networkIds);

        /// <summary>
        /// Get PrivateVlan information by switch ID.
        /// </summary>
        /// <param name="switchId">the ID of switch</param>
        /// <returns>An array of PrivateVlan objects</returns>
        PrivateVlan[] EnumeratePrivateVlanBySwitchId(Guid switchId);

        /// <summary>
        /// Update the PrivateVlan.
        /// </summary>
        /// <param name="privateVlan">the Private VLAN</param>
        /// <returns></returns>
        void UpdatePrivateVlan(PrivateVlan privateVlan);

        /// <summary>
        /// Query the PrivateVlan.
        /// </summary>
        /// <param name="privateVlanId">ID of the private VLAN</param>
        /// <returns>A PrivateVlan object</returns>
        PrivateVlan QueryPrivateVlan(Guid privateVlanId);

        /// <summary>
        /// Create the PrivateVlan.
        /// </summary>
        /// <param name="privateVlan">privateVlan info</param>
        /// <param name="dvSwitchId">vSwitch id</param>
        void CreatePrivateVlan(PrivateVlan privateVlan,Guid dvSwitchId);

        /// <summary>
        /// Delete the PrivateVlan.
        /// </summary>
        /// <param name="privateVlanIds">an array of private vlan's IDs</param>
        /// <param name="switchId">the ID of switch</param>
        void DeletePrivateVlan(Guid[] privateVlanIds,Guid switchId);

        /// <summary>
        /// Get PortDetail by Individual VLAN Info.
        /// </summary>
        /// <param name="vlanId">the ID of the vlan</param>
        /// <returns>A Dictionary with NetworkDevice object as the key and an array of PortDetail objects as the value.</returns>
        Dictionary<NetworkDevice, PortDetail[]> EnumeratePortDetailWithNetworkDeviceByVlanId(Guid vlanId);

        /// <summary>
        /// Disconnect the port from the vlan.
        /// </summary>
        /// <param name="vlanId">the ID of vlan</param>
        /// <param name="portIds">an array of IDs of specified ports</param>
        void DisconnectVlanPort(Guid vlanId, Guid[] portIds);

        /// <summary>
        /// Get PortDetail by switch.
        /// </summary>
        /// <param name="networkDeviceId">the ID of switch</param>
        /// <returns>An array of PortDetail objects.</returns>
        PortDetail[] EnumeratePortDetailByNetworkDeviceId(Guid networkDeviceId);

        /// <summary>
        /// Query the NetworkSetting by network id.
        /// </summary>
        /// <param name="networkId">network id</param>
        NetworkSetting QueryNetworkSetting(Guid networkId);

        /// <summary>
        /// Gets NetworkSetting.
        /// </summary>
        /// <param name="networkId">network id</param>
        /// <param name="isSync">whether sync data</param>
        NetworkSetting QueryNetworkSettingInfo(Guid networkId, bool isSync);

        /// <summary>
        /// Gets the vlan detail settings by network id.
        /// </summary>
        /// <param name="networkId">network id</param>
        Dictionary<ServerGroup, VlanDetail[]> EnumerateVlanDetailSettingByNetworkId(Guid networkId);

        /// <summary>
        /// Query the port detail by port id.
        /// </summary>
        /// <param name="portId">port id</param>
        PortDetail QueryPortDetail(Guid portId);

        /// <summary>
        /// Disconnect port from vlan.
        /// </summary>
        /// <param name="portId">port id</param>
        /// <param name="valnIds">vlan id</param>
        void DisconnectPortFromVlan(Guid portId, Guid[] valnIds);

        /// <summary>
        /// Get the network setting by group id.
        /// </summary>
        /// <param name="groupId">group id</param>
        NetworkSetting[] EnumerateNetworkSettingByGroupId(Guid groupId);
        
        /// <summary>
        /// Connect network setting to group. 
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="networkSettings"></param>
        void ConnectNetworkSettingToGroup(Guid groupId, NetworkSetting[] networkSettings);

        /// <summary>
        /// Disconnect network setting from group.
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="networkSettings"></param>
        void DisconnectNetworkSettingFromGroup(Guid groupId, NetworkSetting[] networkSettings);

        /// <summary>
        /// Enumerate virtual switch by vm server id.
        /// </summary>
        /// <param name="vmsMachineId">the machine ID</param>
        /// <returns>An array of NetworkDevice objects</returns>
        NetworkDevice[] EnumerateVirtualSwitchByVMServerId(Guid vmsMachineId);

        /// <summary>
        /// Enumerate vlan by vm server id.
        /// </summary>
        /// <param name="vmsMachineId">the machine ID</param>
        /// <returns>An array of VlanDetail objects</returns>
        VlanDetail[] EnumerateVlanlDetailByVMServerId(Guid vmsMachineId);

        /// <summary>
        /// Gets the difference port info between device ports and the ports of VLAN.
        /// </summary>
        /// <param name="vlanId">the ID of the VLAN</param>
        /// <param name="devicePortIds">the IDs of device port</param>
        /// <returns>A dictionary info with a dictionary object（Using switch's Identifier as Keys and port info as Value）</returns>
        Dictionary<string, Dictionary<NetworkDevice, PortDetail[]>> GetDifferencePortInfo(Guid vlanId, Guid[] devicePortIds);

        /// <summary>
        /// Get PortGroup Info by Group Id and host id.
        /// </summary>
        /// <param name="vmModelGroupId">group id</param>
        /// <param name="hostId">host id</param>
        /// <returns></returns>
        string[] EnumeratePortGroupNameByGroupInfo(Guid vmModelGroupId, Guid hostId);

        /// <summary>
        /// Gets the tag of a specified Network by its ID
        /// </summary>
        /// <param name="networkId">the ID of the Network</param>
        /// <returns>The tag of the Network</returns>
        string GetTagByNetworkId(Guid networkId);

        /// <summary>
        /// Enumerate virtual network Name by groupInfo
        /// </summary>
        /// <param name="groupId">the ID of group</param>
        /// <param name="hostId">the ID of host</param>
        /// <returns>Dictionary</returns>
        Dictionary<NetworkType, string[]> EnumerateVirtualNetworkNameByGroupInfo(Guid groupId, Guid hostId);

        /// <summary>
        /// Gets the network detail info.
        /// </summary>
        /// <param name="groupId">the ID of group</param>
        /// <param name="isSync">whether sync data</param>
        /// <returns>network detail list</returns>
        NetworkDetail[] EnumerateNetworkDetail(Guid groupId, bool isSync);

        /// <summary>
        /// Gets the available network by element.
        /// </summary>
        /// <param name="type">the network domain type</param>
        /// <param name="targetId">the target id of the elment</param>
        /// <returns>An array of Network objects.</returns>
        Network[] EnumerateAvailableNetwork(ElementType type, Guid targetId);

        /// <summary>
        /// Gets used vlan info.
        /// </summary>
        /// <returns>An array of VlanSetting objects</returns>
        VlanSetting[] EnumerateUsedVlanInfo();

        /// <summary>
        /// EnumerateFireWallProfile
        /// </summary>
        /// <returns></returns>
        FirewallProfile[] EnumerateFireWallProfile();

        /// <summary>
        /// Firewall Service CreateFireWall
        /// </summary>
        /// <param name="networkDevice"></param>
        void CreateFireWall(NetworkDevice networkDevice);

        /// <summary>
        /// Get ip address detail by ip address pool id.
        /// </summary>
        /// <param name="ipAddressPoolId"></param>
        /// <returns></returns>
        IpAddressDetail QueryIpAddressDetailById(Guid ipAddressPoolId);

        /// <summary>
        /// Create the FireWall Profile
        /// </summary>
        /// <param name="fireWallProfile"></param>
        /// <returns></returns>
        void CreateFirewallProfile(FirewallProfile fireWallProfile);

        /// <summary>
        /// Update Firewall Setting Status
        /// </summary>
        /// <param name="networkSettingId"></param>
        void UpdateFirewallSettingStatus(Guid networkSettingId);

        /// <summary>
        /// Reapply Firewall Setting.
        /// </summary>
        /// <param name="networkSettingId"></param>
        void ReapplyFirewallSetting(Guid networkSettingId);
        
        /// <summary>
        /// Delete the firewallprofile
        /// </summary>
        /// <param name="firewallProfileIds"></param>
        void DeleteFireWallProfile(Guid[] firewallProfileIds);

        /// <summary>
        /// collect Firewall infomation
        /// </summary>
        void CollectFirewall();

        /// <summary>
        /// Query FireWallProfile by id.
        /// </summary>
        /// <param name="fireWallProfileId">fireWallProfileId</param>
        /// <returns></returns>
        FirewallProfile QueryFirewallProfile(Guid fireWallProfileId);
      
        /// <summary>
        /// Update FireWallProfile.
        /// </summary>
        /// <param name="fireWallProfile"></param>
        void UpdateFirewallProfile(FirewallProfile fireWallProfile);

        /// <summary>
        /// ReleaseFirewall
        /// </summary>
        /// <param name="networkDeviceIds"></param>
        void ReleaseFirewall(Guid[] networkDeviceIds);

        /// <summary>
        /// EnumerateVirtualTenantNetwork
        /// </summary>
        /// <returns></returns>
        VirtualTenantNetwork[] EnumerateVirtualTenantNetwork();

        /// <summary>
        /// ApplyVirtualTenantNetwork
        /// </summary>
        /// <param name="networkid"></param>
        void ApplyVirtualTenantNetwork(Guid networkid);

        /// <summary>
        /// EnumerateVirtualTenantNetworkByControllerId
        /// </summary>
        /// <param name="controlllerid"></param>
        /// <returns></returns>
        VirtualTenantNetwork[] EnumerateVirtualTenantNetworkByControllerId(Guid controlllerid);

        /// <summary>
        /// GetVirtualTenantNetworkInfo
        /// </summary>
        /// <param name="vtnID"></param>
        /// <returns></returns>
        VirtualTenantNetworkInfo GetVirtualTenantNetworkInfo(Guid vtnID);

        /// <summary>
        /// Deletes virtual tenant network elements by ID. The single NetworkNodeType argument
        /// applies to every ID in targetIds, so elements of different node types need separate
        /// calls.
        /// </summary>
        void DeleteVirtualTenantNetwork(Guid[] targetIds,NetworkNodeType type);

    }
}

/*
 * Gives the web console its network operations: devices, VLANs, private VLANs, firewall profiles,
 * load balancer groups, network settings and virtual tenant networks. Each operation goes through
 * the inherited WcfClient. Most methods make one remote call and return its result as is. A few
 * methods do real work on the client side. The managed, unmanaged and by-type listings fetch the
 * whole device list and filter it here by ManagedStatus and NetworkDeviceType.
 * QuerySelectedNwDevice matches devices against a string of ids. ReleaseNetworkDevice reads
 * devices, sets them to Discovered and writes them back. The class declares no fields of its own,
 * so each method depends only on its arguments and on what the service answers.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Web.Util;
using System.ServiceModel;

namespace WebConsole.Business
{
    /// <summary>
    /// Thin facade over the remote service client. Almost every method forwards one call and
    /// rethrows any FaultException as TALTANORException, so callers only need to handle the console's
    /// own exception type. Faults of other types, such as communication or timeout errors, are not
    /// caught here and reach the caller unchanged.
    /// </summary>
    class NetworkDeviceManager : AbstractManager ,INetworkDeviceManager
    {
        #region EnumerateVirtualTenantNetworkByControllerId

        /// <summary>
        /// The controller id goes to the service unchanged, and the array the service returns is
        /// handed straight back. No filtering or reordering happens here.
        /// </summary>
        public VirtualTenantNetwork[] EnumerateVirtualTenantNetworkByControllerId(Guid controlllerid)
        {
            try
            {
                // A service fault is rethrown as TALTANORException wrapping the original fault, which
                // keeps its details for the page layer. No other exception type is translated.
                return WcfClient.EnumerateVirtualTenantNetworkByControllerId(controlllerid);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        #endregion

        #region ApplyVirtualTenantNetwork
        /// <summary>
        /// ApplyVirtualTenantNetwork
        /// </summary>
        public void ApplyVirtualTenantNetwork(Guid networkid)
        {
            try
            {
               // The call returns nothing. A caller knows the apply succeeded only because no
               // exception came out of this method.
               WcfClient.ApplyVirtualTenantNetwork(networkid);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        #endregion

        #region ReleaseFirewall
        /// <summary>
        /// 释放FW识别[WS CALL]
        /// </summary>
        /// <param name="networkDeviceIds">被选中的FW识别数组</param>
        public void ReleaseFirewall(Guid[] networkDeviceIds)
        {
            try
            {
                // All selected ids go to the service in a single call. If that call faults, the
                // resulting exception does not say which ids, if any, were already released.
                WcfClient.ReleaseFirewall(networkDeviceIds);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region UpdateFirewallProfile
        /// <summary>
        /// 更新FW属性(包括同网络设定一起更新)[WS CALL]
        /// </summary>
        /// <param name="fireWallProfile">要更新的FWProfile</param>
        public void UpdateFirewallProfile(FirewallProfile fireWallProfile)
        {
            try
            {
                // The profile object is sent exactly as the caller built it. No field is checked,
                // defaulted or copied before the call.
                WcfClient.UpdateFirewallProfile(fireWallProfile);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region QueryFirewallProfile
        /// <summary>
        /// 按FWProfile识别取得FWProfile[WS CALL]
        /// </summary>
        /// <param name="fireWallProfileId">FWProfile识别</param>
        public FirewallProfile QueryFirewallProfile(Guid fireWallProfileId)
        {
            try
            {
                // The result is returned from inside the try block, so there is no local default
                // value. The caller gets either the service's profile or an exception.
                return WcfClient.QueryFirewallProfile(fireWallProfileId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region CollectFirewall
        /// <summary>
        /// 防火墙收集 [WS CALL]
        /// </summary>
        public void CollectFirewall()
        {
            try
            {
                // This takes no arguments, so the service alone decides what gets collected.
                // Unlike CollectLoadBalancer and CollectSwitch, this collection call returns
                // nothing to the caller.
                WcfClient.CollectFirewall();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region DeleteFirewallProfile
        /// <summary>
        /// 删除FWProfile [WS CALL]
        /// </summary>
        /// <param name="firewallProfileIds">FWProfile识别数组</param>
        public void DeleteFireWallProfile(Guid[] firewallProfileIds)
        {
            try
            {
                // The public method is spelled DeleteFireWallProfile, with a capital W, while the
                // client method is DeleteFirewallProfile. Callers of this class must use the
                // capital-W spelling. All ids in the array are deleted in one remote call.
                WcfClient.DeleteFirewallProfile(firewallProfileIds);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region UpdateFirewallSettingStatus
        /// <summary>
        /// 更新FW网络设定状态[WS CALL]
        /// </summary>
        /// <param name="networkSettingId">网络设定识别</param>
        public void UpdateFirewallSettingStatus(Guid networkSettingId)
        {
            try
            {
                // This takes the same kind of network setting id as ReapplyFirewallSetting. The
                // two are separate service operations, and neither method calls the other.
                WcfClient.UpdateFirewallSettingStatus(networkSettingId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region ReapplyFirewallSetting
        /// <summary>
        /// 更新FW通讯设定 [WS CALL]
        /// </summary>
        /// <param name="networkSettingId">网络设定识别</param>
        public void ReapplyFirewallSetting(Guid networkSettingId)
        {
            try
            {
                // This is a single remote call keyed by the network setting id. Nothing here
                // checks the setting's current state before asking the service to reapply it.
                WcfClient.ReapplyFirewallSetting(networkSettingId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region CreateFirewallProfile
        /// <summary>
        /// 创建FWProfile[WS CALL]
        /// </summary>
        /// <param name="fireWallProfile">新创建的FWProfile</param>
        public void CreateFirewallProfile(FirewallProfile fireWallProfile)
        {
            try
            {
                // Nothing is returned, so any identifier the service assigns to the new profile is
                // not visible through this method. To see the stored profile, a caller has to list
                // profiles again, for example with EnumerateFireWallProfile.
                WcfClient.CreateFirewallProfile(fireWallProfile);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region GetTagByNetworkId

        ///<summary>
        /// 根据指定的Network Id查询tag值
        ///</summary>
        ///
        ///<param name="networkId">要查询的Network Id</param>
        ///
        /// <returns>Tag String</returns>
        public string GetTagByNetworkId(Guid networkId)
        {
            try
            {
                // The tag comes back as a plain string. CreateNetworkSetting and
                // UpdateNetworkSetting take a tag string of the same type next to the setting.
                return WcfClient.GetTagByNetworkId(networkId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        #endregion

        #region EnumeratePortGroupNameByGroupInfo

        /// <summary>
        /// 列举指定虚拟机型群组上Service Console Network
        /// </summary>
        /// <param name="vmModelGroupId">虚拟机型群组</param>
        /// <returns>Service Console Network组名</returns>
        public string[] EnumeratePortGroupNameByGroupInfo(Guid vmModelGroupId,Guid hostId)
        {
            try
            {
                // Both the group id and the hostId go to the service, even though the
                // documentation above lists only the group id.
                return WcfClient.EnumeratePortGroupNameByGroupInfo(vmModelGroupId, hostId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateVirtualNetworkNameByGroupInfo

        /// <summary>
        /// 列举指定服务器群组上的网络信息
        /// </summary>
        /// <param name="groupId">服务器群组</param>
        /// <param name="hostId">宿主机</param>
        /// <returns>网络信息</returns>
        /// Singleline网络根据标记不进行区分，只列出单条数据
        public Dictionary<NetworkType, string[]> EnumerateVirtualNetworkNameByGroupInfo(Guid groupId, Guid hostId)
        {
            try
            {
                // The dictionary is keyed by NetworkType and comes back as the service built it.
                // Each value is an array of names.
                return WcfClient.EnumerateVirtualNetworkNameByGroupInfo(groupId, hostId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region
        /// <summary>
        /// 查询指定groupID的对应配置信息(虚拟交换机名|端口组名列表)
        /// </summary>
        public NetworkDetail[] EnumerateNetworkDetail(Guid groupId,bool isSync)
        {
            try
            {
                // The isSync flag is forwarded unchanged, and its effect is decided by the
                // service. QueryNetworkSettingInfo takes a flag with the same name.
                return WcfClient.EnumerateNetworkDetail(groupId,isSync);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region  查询Vlan属性页中绑定完毕的端口信息
        /// <summary>
        /// Returns a two-level map. The outer key is a string, and each value maps a NetworkDevice
        /// to its PortDetail array. The inner map has the same shape that
        /// EnumeratePortDetailWithNetworkDeviceByVlanId returns.
        /// </summary>
        public Dictionary<string, Dictionary<NetworkDevice, PortDetail[]>> GetDifferencePortInfo(Guid vlanId, Guid[] devicePortIds)
        {
            try
            {
                return WcfClient.GetDifferencePortInfo(vlanId, devicePortIds);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumeratePortDetailByNetworkDeviceId

        /// <summary>
        /// 根据交换机id查询port信息
        /// </summary>
        /// <param name="networkDeviceId">交换机id</param>
        public PortDetail[] EnumeratePortDetailByNetworkDeviceId(Guid networkDeviceId)
        {
            try
            {
                // Returns the switch's port details straight from the service. There is no
                // grouping by VLAN here, unlike the VLAN-keyed lookups below.
                return WcfClient.EnumeratePortDetailByNetworkDeviceId(networkDeviceId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region DisconnectVlanPort

        /// <summary>
        /// 解绑vlan和port
        /// </summary>
        /// <param name="vlanId">vlan id</param>
        /// <param name="portIds">port ids</param>
        public void DisconnectVlanPort(Guid vlanId, Guid[] portIds)
        {
            try
            {
                // This unbinds one VLAN from many ports. DisconnectPortFromVlan does the reverse,
                // unbinding one port from many VLANs.
                WcfClient.DisconnectVlanPort(vlanId, portIds);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumeratePortDetailWithNetworkDeviceByVlanId

        /// <summary>
        /// 根据　vlan id 查询 port 信息(循环查询端口名显示到页面)
        /// </summary>
        /// <param name="vlanId">vlan id</param>
        public Dictionary<NetworkDevice, PortDetail[]> EnumeratePortDetailWithNetworkDeviceByVlanId(Guid vlanId)
        {
            try
            {
                // The keys are NetworkDevice objects from the service. Callers read the ports
                // device by device from this map.
                return WcfClient.EnumeratePortDetailWithNetworkDeviceByVlanId(vlanId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateNetworkSetting

        /// <summary>
        /// 列举网络设定
        /// </summary>
        public NetworkSetting[] EnumerateNetworkSetting()
        {
            try
            {
                // Lists every network setting, with no filter. EnumerateNetworkSettingByGroupId
                // narrows the list to one server group.
                return WcfClient.EnumerateNetworkSetting();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region DeleteNetwork

        /// <summary>
        ///  删除由IDディ指定的网络设定。
        /// 如果没有可删除的网络设定那么将抛出异常
        /// </summary>
        /// <param name="networkIds">要删除的网络设定的id列表</param>
        public void DeleteNetwork(Guid[] networkIds)
        {
            try
            {
                // The whole id array is sent in one call. No check for empty or duplicate ids is
                // done here.
                WcfClient.DeleteNetwork(networkIds);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateAvailableNetwork

        /// <summary>
        /// 列举指定实例拥有的所有网络信息
        /// </summary>
        public Network[] EnumerateAvailableNetwork(ElementType type, Guid targetId)
        {
            try
            {
                // The element type and the target id travel together. The service uses the pair to
                // decide which instance's networks to list.
                return WcfClient.EnumerateAvailableNetwork(type, targetId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region GetVirtaulTenantNetworkInfo

        /// <summary>
        /// 查询指定vtn的管理信息
        /// </summary>
        /// <param name="vtnID">vtn的id</param>
        public VirtualTenantNetworkInfo GetVirtualTenantNetworkInfo(Guid vtnID)
        {
            try
            {
                // Returns the management information object for one virtual tenant network,
                // exactly as the service supplies it.
                return WcfClient.GetVirtualTenantNetworkInfo(vtnID);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumeratePrivateVlanBySwitchId

        /// <summary>
        /// The switch id is forwarded to the client method EnumeratePrivateVlanBydvSwitchId, which
        /// names it as a dvSwitch id.
        /// </summary>
        public PrivateVlan[] EnumeratePrivateVlanBySwitchId(Guid switchId)
        {

             PrivateVlan[] privateVlans = null;
            try
            {
                privateVlans = WcfClient.EnumeratePrivateVlanBydvSwitchId(switchId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            };
            // This line is reached only when the remote call completed, because the catch always
            // throws. So privateVlans holds the client's result here, not the null it started
            // with.
            return privateVlans;
        }
        #endregion

        #region UpdatePrivateVlan

        public void UpdatePrivateVlan(PrivateVlan privateVlan)
        {
            try
            {
                // The private VLAN object is sent as given. The switch it belongs to is not passed
                // here, unlike in CreatePrivateVlan and DeletePrivateVlan.
                WcfClient.UpdatePrivateVlan(privateVlan);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region QueryPrivateVlan

        /// <summary>
        /// This uses the same pattern as EnumeratePrivateVlanBySwitchId: a null start value, a
        /// client call, then a return that is reached only after a successful call.
        /// </summary>
        public PrivateVlan QueryPrivateVlan(Guid vlanDefinitionId)
        {
            PrivateVlan privateVlan = null;
            try
            {
               privateVlan= WcfClient.QueryPrivateVlan( vlanDefinitionId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            };
            return privateVlan;
        }
        #endregion

        #region CreatePrivateVlan

        public void CreatePrivateVlan(PrivateVlan privateVlan, Guid switchId)
        {
            try
            {
                // The switch id travels separately from the private VLAN object, so the new VLAN
                // is created on the switch the caller names.
                WcfClient.CreatePrivateVlan(privateVlan, switchId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region DeletePrivateVlan

        /// <summary>
        /// 删除Private Vlans
        /// </summary>
        /// <param name="privateVlanIds">要删除的Private Vlan id</param>
        public void DeletePrivateVlan(Guid[] privateVlanIds,Guid dvSwitchId)
        {
            try
            {
                // The ids and the dvSwitch id go to the service together, so every id in one call
                // is handled against that single switch.
                WcfClient.DeletePrivateVlan(privateVlanIds, dvSwitchId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region CreateNetworkSetting

        ///<summary>
        ///  创建网络设定
        ///</summary>
        ///
        public void CreateNetworkSetting(NetworkSetting networksetting, string tag)
        {
            try
            {
                // The tag is passed next to the setting and is not written into the NetworkSetting
                // object here.
                WcfClient.CreateNetworkSetting(networksetting, tag);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region UpdateNetworkSetting

        ///<summary>
        ///  更新网络设定
        ///</summary>
        ///
        public void UpdateNetworkSetting(NetworkSetting networksetting, string tag)
        {
            try
            {
                // This mirrors CreateNetworkSetting, with the same two arguments passed unchanged
                // to the update operation.
                WcfClient.UpdateNetworkSetting(networksetting, tag);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateUnManagedNetworkDeviceByType
        /// <summary>
        /// Fetches every network device in one client call and filters the result here. The work
        /// therefore grows with the total number of devices, not with the number of matches.
        /// </summary>
        public NetworkDevice[] EnumerateUnManagedNetworkDeviceByType(NetworkDeviceType[] types)
        {
            try
            {
                List<NetworkDevice> networkDevices = new List<NetworkDevice>();
                // This calls WcfClient directly rather than the EnumerateNetworkDevice wrapper, so
                // a fault from the listing is caught by this method's own catch block.
                NetworkDeviceCollection ndc = WcfClient.EnumerateNetworkDevice();
                foreach (NetworkDevice nd in ndc)
                {
                    // Null entries are skipped before ManagedStatus is read. Discovered is the
                    // status this listing treats as unmanaged, and it is also the status
                    // ReleaseNetworkDevice sets.
                    if (nd != null && ManagedStatus.Discovered.Equals(nd.ManagedStatus))
                    {
                        // If types is empty, nothing matches and the method returns an empty
                        // array. A null types array throws NullReferenceException, which is not
                        // turned into TALTANORException.
                        foreach (NetworkDeviceType networkDeviceType in types)
                        {
                            // Example: types = {GeneralSwitch, GeneralSwitch} and one Discovered
                            // GeneralSwitch device. The first match adds the device, and break
                            // ends the inner loop, so the device appears once even though its type
                            // is listed twice.
                            if (networkDeviceType.Equals(nd.Type))
                            {
                                networkDevices.Add(nd);
                                break;
                            }
                        }
                    }
                }
                // Devices come out in the order the service enumerated them. Only the filter
                // decides which ones are kept.
                return networkDevices.ToArray();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateManagedNetworkDeviceByType
        /// <summary>
        /// This differs from EnumerateUnManagedNetworkDeviceByType only in the status it tests:
        /// Managed instead of Discovered. Together the two methods split non-null devices of the
        /// given types by those two statuses. A device with any other status appears in neither.
        /// </summary>
        public NetworkDevice[] EnumerateManagedNetworkDeviceByType(NetworkDeviceType[] types)
        {
            try
            {
                List<NetworkDevice> networkDevices = new List<NetworkDevice>();
                NetworkDeviceCollection ndc = WcfClient.EnumerateNetworkDevice();
                foreach ( NetworkDevice nd in ndc) {
                    if (nd !=null && ManagedStatus.Managed.Equals(nd.ManagedStatus))
                    {
                        // The type test compares each requested type with the device's own type
                        // through Equals. The break below keeps a device from being added twice
                        // when types repeats a value.
                        foreach (NetworkDeviceType networkDeviceType in types)
                        {
                            if (networkDeviceType.Equals(nd.Type))
                            {
                                networkDevices.Add(nd);
                                break;
                            }
                        }
                    }
                }
                // The list is turned into a new array, so later changes to the returned array do
                // not affect the list built here.
                return networkDevices.ToArray();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateManagedLoadBalancer

        /// <summary>
        /// Keeps a device only when its type is LoadBalancer and its status is Managed. Both tests
        /// must pass.
        /// </summary>
        public NetworkDevice[] EnumerateManagedLoadBalancer()
        {
            try
            {
                List<NetworkDevice> listlb = new List<NetworkDevice>();
                NetworkDeviceCollection ndc = WcfClient.EnumerateNetworkDevice();

                foreach (NetworkDevice n in ndc)
                {
                    // Example: a LoadBalancer in Discovered state fails the status test, so it is
                    // left out here. EnumerateUnManagedLoadBalancer returns that same device.
                    if (NetworkDeviceType.LoadBalancer.Equals(n.Type)
                        && ManagedStatus.Managed.Equals(n.ManagedStatus))
                    {
                        listlb.Add(n);
                    }
                }

                return listlb.ToArray();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);

            }
        }
        /// <summary>
        /// This is the Discovered counterpart of EnumerateManagedLoadBalancer. It uses the same
        /// single listing call and the same type test.
        /// </summary>
        public NetworkDevice[] EnumerateUnManagedLoadBalancer()
        {
            try
            {
                List<NetworkDevice> listlb = new List<NetworkDevice>();
                NetworkDeviceCollection ndc = WcfClient.EnumerateNetworkDevice();

                foreach (NetworkDevice n in ndc)
                {
                    if (NetworkDeviceType.LoadBalancer.Equals(n.Type)
                        && ManagedStatus.Discovered.Equals(n.ManagedStatus))
                    {
                        listlb.Add(n);
                    }
                }

                return listlb.ToArray();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);

            }
        }
        #endregion

        #region UpdateNetworkDevice
        /// <summary>
        /// 管理选中网络设备
        /// </summary>
        /// <param name="networkDevice">选中的网络设备数组</param>
        public void UpdateNetworkDevice(NetworkDevice[] networkDevice)
        {
            try
            {
                // The second client argument is always false here. Callers of this method cannot
                // change it.
                WcfClient.UpdateNetworkDevice(networkDevice, false);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region QueryNetworkDevice
        /// <summary>
        /// 取得指定的NetworkDevice
        /// </summary>
        /// <param name="networkDeviceIdentifier">NetworkDevice_ID</param>
        public NetworkDeviceCollection QueryNetworkDevice(Guid[] networkDeviceIdentifier)
        {
            // The empty collection is replaced by the client's result before the return line. If
            // the call faults, the method throws, so the empty value is never returned on failure.
            NetworkDeviceCollection networkDevice = new NetworkDeviceCollection();
            try
            {
                networkDevice = WcfClient.QueryNetworkDevice(networkDeviceIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return networkDevice;
        }
        #endregion

        #region EnumerateNetworkDevice
        /// <summary>
        /// 列出所有网络设备(在配置资源|网络设备中列出)
        /// </summary>
        public NetworkDeviceCollection EnumerateNetworkDevice()
        {
            // This wrapper is what QuerySelectedNwDevice and EnumerateManagedSwitch call. The
            // other device listings in this class call WcfClient.EnumerateNetworkDevice directly.
            NetworkDeviceCollection networkDevice = new NetworkDeviceCollection();
            try
            {
                networkDevice = WcfClient.EnumerateNetworkDevice();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return networkDevice;
        }
        #endregion

        #region EnumerateNetworkDeviceByManagerId
        /// <summary>
        /// 根据网络管理工具id列举其管理的设备
        /// </summary>
        /// <param name="managerIdentifier">网络管理工具识别</param>
        public NetworkDeviceCollection EnumerateNetworkDeviceByManagerId(Guid managerIdentifier)
        {
            // The filtering by manager happens on the service side. The collection is returned
            // without any local filter.
            NetworkDeviceCollection networkDevice = new NetworkDeviceCollection();
            try
            {
                networkDevice = WcfClient.EnumerateNetworkDeviceByManagerId(managerIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return networkDevice;
        }
        #endregion

        #region EnumerateNetworkDeviceByMachineId
        /// <summary>
        /// 根据机器id查询该机器上的网络设备列表
        /// </summary>
        /// <param name="machineIdentifier">机器id</param>
        public NetworkDeviceCollection EnumerateNetworkDeviceByMachineId(Guid machineIdentifier)
        {
            // The devices are looked up on the service by the machine id alone.
            // EnumerateNetworkDeviceByMachineIdAndType adds a type filter.
            NetworkDeviceCollection networkDevice = new NetworkDeviceCollection();
            try
            {
                networkDevice = WcfClient.EnumerateNetworkDeviceByMachineId(machineIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return networkDevice;
        }
        #endregion

        #region EnumerateNetworkDeviceByLoadBalancerGroupId
        /// <summary>
        /// 根据负载平衡器组识别查询负载平衡器备选列表(在负载平衡组的属性页面中调用)
        /// </summary>
        /// <param name="loadBalancerGroupIdentifier">LBG_ID</param>
        public NetworkDeviceCollection EnumerateNetworkDeviceByLoadBalancerGroupId(Guid loadBalancerGroupIdentifier)
        {
            // The candidate list for the group comes entirely from the service. No status or type
            // filter is added here.
            NetworkDeviceCollection networkDevice = new NetworkDeviceCollection();
            try
            {
                networkDevice = WcfClient.EnumerateNetworkDeviceByLoadBalancerGroupId(loadBalancerGroupIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return networkDevice;

        }
        #endregion

        #region EnumerateVLANBySwitchId
        /// <summary>
        /// 根据switch_id 查询vlan信息
        /// </summary>
        /// <param name="switchIdentifier">交换机识别</param>
        public DeviceVlanCollection EnumerateVLANBySwitchId(Guid switchIdentifier)
        {
            // This follows the same initialise-then-replace pattern: on success the caller gets
            // the service's VLAN collection.
            DeviceVlanCollection vlans = new DeviceVlanCollection();
            try
            {
                vlans = WcfClient.EnumerateVLANBySwitchId(switchIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return vlans;

        }
        #endregion

        #region EnumerateDevicePortByVlanId
        /// <summary>
        /// 根据vlan id 查询vlan的端口
        /// </summary>
        /// <param name="deviceVlanIdentifier">VLAN识别</param>
        public DevicePortCollection EnumerateDevicePortByVlanId(Guid deviceVlanIdentifier)
        {
            // The ports returned are those of one VLAN. EnumerateDevicePortBySwitchId lists every
            // port of a switch.
            DevicePortCollection ports = new DevicePortCollection();
            try
            {
                ports = WcfClient.EnumerateDevicePortByVlanId(deviceVlanIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return ports;

        }
        #endregion

        #region DeleteVLAN
        /// <summary>
        /// 根据vlan id 删除vlan,交换机可以为wall或者blade
        /// </summary>
        /// <param name="deviceVlanIdentifierList">要删除的VLAN识别数组</param>
        public void DeleteVLAN(Guid[] deviceVlanIdentifierList, Guid switchIdentifier)
        {
            try
            {
                // The switch id must accompany the VLAN ids, so one call deletes VLANs from a
                // single switch.
                WcfClient.DeleteVLAN(deviceVlanIdentifierList, switchIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateLoadBalancerGroupByLoadBalancerId
        /// <summary>
        /// 根据LB id 查询lb组
        /// </summary>
        /// <param name="loadBalancerIdentifier">负载平衡器识别</param>
        public LoadBalancerGroupCollection EnumerateLoadBalancerGroupByLoadBalancerId(Guid loadBalancerIdentifier)
        {
            // The caller gets the client's group collection. The initial empty collection matters
            // only if the assignment is never reached, and in that case the method throws instead.
            LoadBalancerGroupCollection lbgc = new LoadBalancerGroupCollection();
            try
            {
                lbgc = WcfClient.EnumerateLoadBalancerGroupByLoadBalancerId(loadBalancerIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return lbgc;
        }
        #endregion

        #region QueryLoadBalancerGroup
        /// <summary>
        /// 查询指定的负载平衡器组
        /// </summary>
        /// <param name="loadBalancerGroupIdentifier">LBG_ID</param>
        public LoadBalancerGroup QueryLoadBalancerGroup(Guid loadBalancerGroupIdentifier)
        {
            // The new LoadBalancerGroup instance is overwritten by the service's answer. A caller
            // never receives the default-constructed object.
            LoadBalancerGroup lbg = new LoadBalancerGroup();
            try
            {
                lbg = WcfClient.QueryLoadBalancerGroup(loadBalancerGroupIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return lbg;
        }
        #endregion

        #region CreateLoadBalancerGroup
        /// <summary>
        /// 创建AccessPath 和负载平衡组
        /// </summary>
        /// <param name="loadBalancerGroup">用户输入的LoadBalancerGroup 部分属性</param>
        public void CreateLoadBalancerGroup(LoadBalancerGroup loadBalancerGroup, Guid loadBalancerIdentifier)
        {
            try
            {

                // The load balancer id is passed apart from the group object, so the group is
                // created under the load balancer the caller names.
                WcfClient.CreateLoadBalancerGroup(loadBalancerGroup, loadBalancerIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region UpdateLoadBalancerGroup
        /// <summary>
        /// 编辑负载平衡组(由于没有修改真实服务器接口，
        /// 所以真实服务器在LoadBalancerGroup类<Load Balancer Group>)中 )
        /// </summary>
        /// <param name="loadBalancerGroup">新负载平衡器组的属性</param>
        public void UpdateLoadBalancerGroup(LoadBalancerGroup loadBalancerGroup, Guid loadBalancerIdentifier)
        {
            try
            {
                // The group and its load balancer id are sent as in CreateLoadBalancerGroup, but
                // here they go to the update operation.
                WcfClient.UpdateLoadBalancerGroup(loadBalancerGroup, loadBalancerIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region DeleteLoadBalancerGroup
        /// <summary>
        /// 删除负载平衡组
        /// </summary>
        /// <param name="loadBalancerGroupIdentifierList">被选中删除的LBG_ID数组</param>
        public void DeleteLoadBalancerGroup(Guid[] loadBalancerGroupIdentifierList, Guid loadBalancerIdentifier)
        {
            try
            {
                // All selected group ids are deleted in one call under a single load balancer id.
                WcfClient.DeleteLoadBalancerGroup(loadBalancerGroupIdentifierList, loadBalancerIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region ReleaseLBRealServer
        /// <summary>
        /// 释放ＬＢ真实服务器[WS CALL]
        /// </summary>
        /// <param name="lbGroupId">ＬＢ组id</param>
        /// <param name="realServerIds">真实服务器ids</param>
        public void ReleaseLBRealServer(Guid lbGroupId, Guid[] realServerIds)
        {
            try
            {
                // This releases the listed real servers from one load balancer group. The pairing
                // of group and servers is left to the service.
                WcfClient.ReleaseLBRealServer(lbGroupId, realServerIds);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateLBRealServer

        /// <summary>
        /// 列举ＬＢ真实服务器[WS CALL]
        /// </summary>
        /// <param name="LBGIdentifier">ＬＢ组id</param>
        /// <returns>ＬＢ绑定数组</returns>
        public LBRealServer[] EnumerateLBRealServer(Guid LBGIdentifier)
        {
            try
            {
                // Returns the group's real server bindings as an array straight from the service.
                return WcfClient.EnumerateLBRealServer(LBGIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region QuerySelectedNwDevice
        /// <summary>
        /// 获取被选中设备的信息(登记服务器和新建负载均衡的服务器变更按钮背景页面载入使用)
        /// </summary>
        /// <param name="nwDeviceIds">设备的Id，格式：ID1;ID2...</param>
        /// <returns>List<NetworkDevice>  设备信息列表</returns>
        public List<NetworkDevice> QuerySelectedNwDevice(string nwDeviceIds)
        {
            // Passes false for isManaged, so every device whose id appears in the string is
            // returned, whatever its status.
            return QuerySelectedNwDevice(nwDeviceIds, false);
        }
        /// <summary>
        /// A null or empty id string returns an empty list without any remote call. Otherwise all
        /// devices are fetched and matched locally.
        /// </summary>
        public List<NetworkDevice> QuerySelectedNwDevice(string nwDeviceIds, bool isManaged)
        {
            // ndc is replaced by the full device listing further down. The empty list created next
            // is what gets returned when nothing is selected.
            NetworkDeviceCollection ndc = new NetworkDeviceCollection();
            List<NetworkDevice> networkDevicelist = new List<NetworkDevice>();
            // 如果没有选择设备，返回空
            if (nwDeviceIds == null || nwDeviceIds.Length <= 0)
            {
                return networkDevicelist;
            }

            // This calls the wrapper method, not WcfClient directly, so a fault reaches the caller
            // already converted to TALTANORException.
            ndc = EnumerateNetworkDevice();
            // Matching is a substring test against Identifier.ToString("N"), which is 32 lowercase
            // hex digits with no hyphens. Example: "aabb…01;ccdd…02" matches a device whose N-form
            // id is aabb…01. The same id written with hyphens or in uppercase would not match,
            // because IndexOf is case-sensitive and the separators are never parsed.
            foreach (NetworkDevice networkDevice in ndc)
            {
                //网络设备的识别中包含在选择设备中
                if (nwDeviceIds.IndexOf(networkDevice.Identifier.ToString("N")) >= 0)
                {
                    // With isManaged true, a matched device is kept only if its status is Managed.
                    // With false, every matched device is kept.
                    if (isManaged)
                    {
                        if (networkDevice.ManagedStatus == ManagedStatus.Managed)
                        {
                            networkDevicelist.Add(networkDevice);
                        }
                    }
                    else
                    {
                        networkDevicelist.Add(networkDevice);
                    }
                }
            }
            // The result follows the service's enumeration order, not the order of the ids in the
            // input string.
            return networkDevicelist;
        }
        #endregion

        #region CreateVLAN
        /// <summary>
        /// 创建VLAN 和物理端口,
        /// 端口里有端口的选择状态标志(blade 没有真实的端口)
        /// 只有交换机类型为DELL_PC_Switch 或者 ProLiant_SBU时需要传入portList
        /// 交换机类型为 ProLiant_SBU时，创建VLAN 时无效
        /// </summary>
        /// <param name="deviceVlan">VLAN属性信息</param>
        /// <param name="portList">端口列表</param>
        /// <param name="switchIdentifier">交换机Id</param>
        public void CreateVLAN(DeviceVlan deviceVlan, DevicePort[] portList, Guid switchIdentifier)
        {
                try
                {
                    // The port list is forwarded as given. The documentation above says which
                    // switch types need it, and nothing in this method enforces that rule.
                    WcfClient.CreateVLAN(deviceVlan, portList, switchIdentifier);
                }
                catch (FaultException ex)
                {
                    throw new TALTANORException(ex);
                }
          }
        #endregion

        #region EnumerateDevicePortBySwitchId

        /// <summary>
        /// 根据交换机id取得所有端口(刀片交换机和网关交换机编辑页面(新建编辑vlan弹出页面)上列出所有端口,
        /// 用于分配端口给vlan,默认情况下选择vlan绑定端口，未被绑定的端口不能选择(在但需要用删除功能直接删除vlan的层级，该vlan绑定端口))
        /// </summary>
        /// <param name="switchIdentifier">交换机识别</param>
        public DevicePortCollection EnumerateDevicePortBySwitchId(Guid switchIdentifier)
        {
            DevicePortCollection ports = new DevicePortCollection();
            try
            {
                // Every port of the switch is returned, whether or not it is bound to a VLAN. The
                // selection state the pages use comes from the port data itself.
                ports = WcfClient.EnumerateDevicePortBySwitchId(switchIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return ports;
        }
        #endregion

        #region QueryVLAN
        /// <summary>
        /// 查询指定的VLAN
        /// </summary>
        /// <param name="vLANIdentifier">vLAN_ID</param>
        public DeviceVlan QueryVLAN(Guid vLANIdentifier)
        {

            DeviceVlan vlan = new DeviceVlan();
            try
            {
                // The default DeviceVlan is replaced by the service's VLAN before the return. A
                // failed call throws instead.
                vlan = WcfClient.QueryVLAN(vLANIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return vlan;
        }
        #endregion

        #region UpdateVLAN
        /// <summary>
        /// 编辑VLAN (编辑 blade 的 vlan 不需要传入 PortIds)
        /// </summary>
        /// <param name="deviceVlan">vlan属性信息</param>
        /// <param name="portList">端口列表</param>
        /// <param name="switchIdentifier">交换机识别</param>
        public void UpdateVLAN(DeviceVlan deviceVlan, DevicePort[] portList, Guid switchIdentifier)
        {
            try
            {
                // The fourth client argument is always null here, so callers of UpdateVLAN cannot
                // supply it.
                WcfClient.UpdateVLAN(deviceVlan, portList, switchIdentifier, null);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateNetworkDeviceByType
        /// <summary>
        /// 根据网络设备类型列出网络设备
        /// </summary>
        /// <param name="type">网络设备类型(FW,刀片交换机,网关交换机,负载平衡器)</param>
        public NetworkDeviceCollection EnumerateNetworkDeviceByType(NetworkDeviceType type)
        {
            // networkDeviceReturn holds only the devices that pass the type filter. The second
            // collection holds the full listing.
            NetworkDeviceCollection networkDeviceReturn = new NetworkDeviceCollection();
            NetworkDeviceCollection networkDevice = new NetworkDeviceCollection();
            try
            {
                // This calls the client directly, so a fault is converted by this method's own
                // catch block.
                networkDevice = WcfClient.EnumerateNetworkDevice();
                // 对当前EnumerateNetworkDevice得到的结果进行按类型统合
                foreach (NetworkDevice nd in networkDevice)
                {
                    // The type comparison uses Equals, so only devices whose type is exactly the
                    // requested one are kept. Their status is not checked, so managed and
                    // discovered devices both appear.
                    if (nd.Type.Equals(type))
                    {
                        networkDeviceReturn.Add(nd);
                    }
                }
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return networkDeviceReturn;
        }
        #endregion

        #region CollectLoadBalancer
        /// <summary>
        /// 负载平衡器收集 [WS CALL]
        /// </summary>
        public string CollectLoadBalancer()
        {
            try
            {
                // The string the service returns is passed back unchanged. Its meaning is defined
                // by the service.
                return WcfClient.CollectLoadBalancer();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region CollectSwitch
        /// <summary>
        /// 交换机收集 [WS CALL]
        /// </summary>
        public string CollectSwitch()
        {
            try
            {
                // This is the switch counterpart of CollectLoadBalancer and also returns the
                // service's string unchanged.
                return WcfClient.CollectSwitch();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateNetworkDeviceByMachineIdAndType
        public NetworkDeviceCollection EnumerateNetworkDeviceByMachineIdAndType(Guid machineIdentifier, NetworkDeviceType networkDeviceType)
        {
            try
            {
                // Here the service filters by both machine and type. EnumerateNetworkDeviceByType,
                // by contrast, filters the full list locally.
                return WcfClient.EnumerateNetworkDeviceByMachineIdAndType(machineIdentifier, networkDeviceType);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateManagedSwitch

        /// <summary>
        /// 列出所有受管交换机
        /// </summary>
        public NetworkDeviceCollection EnumerateManagedSwitch()
        {
            NetworkDeviceCollection networkDeviceCollection = new NetworkDeviceCollection();
            try
            {
                // This calls the wrapper method, so a fault is already an TALTANORException by the time
                // it gets here. The catch below only covers a FaultException raised some other
                // way.
                NetworkDeviceCollection networkDeviceList = EnumerateNetworkDevice();
                foreach (NetworkDevice networkDevice in networkDeviceList)
                {
                    // Null entries are skipped before any property is read. Only devices with
                    // Managed status go on to the type test.
                    if (networkDevice != null && ManagedStatus.Managed.Equals(networkDevice.ManagedStatus))
                    {
                        // A device is kept when its type is GeneralSwitch, SwitchBlade or
                        // DistributedVirtualSwitch. Load balancers and other types are left out
                        // even when they are managed.
                        if (NetworkDeviceType.GeneralSwitch.Equals(networkDevice.Type) ||
                            NetworkDeviceType.SwitchBlade.Equals(networkDevice.Type) ||
                            NetworkDeviceType.DistributedVirtualSwitch.Equals(networkDevice.Type))
                        {
                            networkDeviceCollection.Add(networkDevice);
                        }
                    }
                }
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            // A new collection is returned holding only the managed switches, in listing order.
            return networkDeviceCollection;
        }

        #endregion

        #region QueryNetworkSetting
        public NetworkSetting QueryNetworkSetting(Guid NetworkId)
        {
            try
            {
                // Takes a network id and returns that setting. QueryNetworkSettingInfo fetches a
                // setting by id as well, but also passes an isSync flag.
                return WcfClient.QueryNetworkSetting(NetworkId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        public NetworkSetting QueryNetworkSettingInfo(Guid networkId,bool isSync)
        {
            try
            {
                // The isSync flag is passed through unchanged to the service.
                return WcfClient.QueryNetworkSettingInfo(networkId,isSync);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        #region EnumerateVlanDetailSettingByNetworkId

        /// <summary>
        /// 根据网络设置id查询此网络设置上的VLAN
        /// </summary>
        /// <param name="networkId">网络设置id</param>
        /// <returns>key：服务器组；value：VlanDetail数组</returns>
        public Dictionary<ServerGroup, VlanDetail[]> EnumerateVlanDetailSettingByNetworkId(Guid networkId)
        {
            try
            {
                // The map is keyed by ServerGroup, so a caller reads the VLAN details of the
                // network setting one server group at a time.
                return WcfClient.EnumerateVlanDetailSettingByNetworkId(networkId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region QueryPortDetail

        /// <summary>
        /// 根据port id 查询port信息
        /// </summary>
        /// <param name="portId">port的id</param>
        /// <returns>PortDetail信息</returns>
        public PortDetail QueryPortDetail(Guid portId)
        {
            try
            {
                // Returns one port's details, as opposed to the array returned for a switch or a
                // VLAN.
                return WcfClient.QueryPortDetail(portId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region DisconnectPortFromVlan

        /// <summary>
        /// 解绑port和vlan
        /// </summary>
        /// <param name="portId">port的id</param>
        /// <param name="valnIds">多个vlan的ids</param>
        public void DisconnectPortFromVlan(Guid portId, Guid[] valnIds)
        {
            try
            {
                // This is the reverse of DisconnectVlanPort: one port is unbound from several
                // VLANs in a single call.
                WcfClient.DisconnectPortFromVlan(portId, valnIds);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateNetworkSettingByGroupId

        /// <summary>
        /// 根据服务器组获得与之关联的网络设定的一览
        /// </summary>
        public NetworkSetting[] EnumerateNetworkSettingByGroupId(Guid groupId)
        {
            try
            {
                // This is the group-scoped form of EnumerateNetworkSetting. The filtering is done
                // by the service.
                return WcfClient.EnumerateNetworkSettingByGroupId(groupId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region ConnectNetworkSettingToGroup
        /// <summary>
        /// 与指定的服务器组相结合的网络设定
        /// </summary>
        /// <param name="groupId">服务器组id</param>
        /// <param name="networkSettings">绑定到指定服务器组的网络设定</param>
        public void ConnectNetworkSettingToGroup(Guid groupId, NetworkSetting[] networkSettings)
        {
            try
            {
                // Binds all the given settings to the group in one call.
                // DisconnectNetworkSettingFromGroup takes the same pair of arguments to undo it.
                WcfClient.ConnectNetworkSettingToGroup(groupId, networkSettings);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region DisconnectNetworkSettingFromGroup

        /// <summary>
        /// 取消之前与指定服务器组之间的绑定关系
        /// </summary>
        /// <param name="groupId">服务器组id</param>
        /// <param name="networkSettings">被解绑的网络设定</param>
        public void DisconnectNetworkSettingFromGroup(Guid groupId, NetworkSetting[] networkSettings)
        {
            try
            {
                // This mirrors ConnectNetworkSettingToGroup. Each setting passed is unbound from
                // that one group.
                WcfClient.DisconnectNetworkSettingFromGroup(groupId, networkSettings);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateVirtualSwitchByVMServerId

        /// <summary>
        /// 根据虚拟服务器id取得虚拟交换机
        /// </summary>
        /// <param name="vmsMachineId">虚拟机id</param>
        /// <returns>虚拟交换机列表</returns>
        public NetworkDevice[] EnumerateVirtualSwitchByVMServerId(Guid vmsMachineId)
        {
            try
            {
                // The virtual switches come back as NetworkDevice objects, the same type the
                // device listings use.
                return WcfClient.EnumerateVirtualSwitchByVMServerId(vmsMachineId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }

        }
        #endregion

        #region EnumerateVlanlDetailByVMServerId

        /// <summary>
        /// 根据虚拟服务器id取得vlan
        /// </summary>
        /// <param name="vmsMachineId">虚拟服务器id</param>
        /// <returns>vlan列表</returns>
        public VlanDetail[] EnumerateVlanlDetailByVMServerId(Guid vmsMachineId)
        {
            try
            {
                // The public method is spelled EnumerateVlanlDetailByVMServerId, while it forwards
                // to the client's EnumerateVlanDetailByVMServerId. Callers must use this class's
                // spelling.
                return WcfClient.EnumerateVlanDetailByVMServerId(vmsMachineId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateVlan

        /// <summary>
        /// 列举所有vlan
        /// </summary>
        /// <returns>vlan列表</returns>
        public DeviceVlan[] EnumerateVlan()
        {
            try
            {
                // Lists every VLAN known to the service, with no switch or VLAN filter.
                return WcfClient.EnumerateVlan();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region ReleaseNetworkDevice

        ///<summary>
        /// 释放管理中的物理交换机和真实交换机
        ///</summary>
        ///
        ///<param name="networkDeviceIdentifier">网络设备id</param>
        public void ReleaseNetworkDevice(Guid[] networkDeviceIdentifier)
        {

            // Reads the current state of the chosen devices first, so the update below sends the
            // complete device objects rather than ids alone.
            NetworkDeviceCollection ndc = QueryNetworkDevice(networkDeviceIdentifier);
            foreach (NetworkDevice nd in ndc)
            {
                // The status change is made only on the local copies. It takes effect only once
                // UpdateNetworkDevice sends them. Discovered is the status the unmanaged listings
                // look for, so released devices appear there afterwards.
                nd.ManagedStatus = ManagedStatus.Discovered;
            }

            // Each step uses a wrapper, so a fault in either becomes TALTANORException. If the query
            // fails, nothing is updated.
            UpdateNetworkDevice(ndc.ToArray());

        }
        #endregion

        #region EnumerateUsedVlanInfo

        public VlanSetting[] EnumerateUsedVlanInfo()
        {
            try
            {
                // Takes no arguments and returns the service's VLAN settings array unchanged.
                return WcfClient.EnumerateUsedVlanInfo();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region EnumerateFireWallProfile

        /// <summary>
        /// 查询所有防火墙策略
        /// </summary>
        public FirewallProfile[] EnumerateFireWallProfile()
        {
            try
            {
                // Lists every firewall profile. QueryFirewallProfile fetches a single profile by
                // its id.
                return WcfClient.EnumerateFirewallProfile();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region CreateFireWall

        /// <summary>
        /// 创建一个防火墙
        /// </summary>
        public void CreateFireWall(NetworkDevice networkDevice)
        {
            try
            {
                // A firewall is created from a NetworkDevice object, unlike firewall profiles,
                // which use FirewallProfile. Nothing is returned to the caller.
                WcfClient.CreateFirewall(networkDevice);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        public IpAddressDetail QueryIpAddressDetailById(Guid ipAddressPoolId)
        {
            try
            {
                // The argument is named as an IP address pool id and is forwarded unchanged to
                // QueryIpAddressDetailById.
                return WcfClient.QueryIpAddressDetailById(ipAddressPoolId);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        #region EnumerateVirtualTenantNetwork

        public VirtualTenantNetwork[] EnumerateVirtualTenantNetwork()
        {
            try
            {
                // Lists every virtual tenant network. EnumerateVirtualTenantNetworkByControllerId
                // narrows the list to one controller.
                return WcfClient.EnumerateVirtualTenantNetwork();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion

        #region DeleteVirtualTenantNetwork

        public void DeleteVirtualTenantNetwork(Guid[] targetIds,NetworkNodeType type)
        {
            try
            {
                 // All target ids are deleted in one call under a single NetworkNodeType, so
                 // targets of different node types need separate calls.
                 WcfClient.DeleteVirtualTenantNetwork( targetIds,type);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
        #endregion
    }
}

/*
 * Builds load-balancer registration changes for a machine's IPv4 addresses, and wraps network
 * rules and settings into NetworkProfile lists. GetLoadBalancerGroupList pairs each address with
 * every group whose segment holds it. IsTargetIPAddress and GetNetworkAddress do the matching, and
 * each pair becomes one OperationParameter. GetModifyLoadBalancerGroupList starts from that Add
 * list and checks it against the groups enumerated for the server definition. Pairs present in
 * both are dropped, and pairs only in the current groups become Remove entries at the front. The
 * remaining helpers each open their own short configuration-database transaction or simply turn
 * inputs into profiles, and keep no state between calls.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Xml.Serialization;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Static helpers only; no fields, so calls can be made in any order.
    /// </summary>
    class NetworkOperationUtl
    {
        /// <summary>
        /// One pending change: add or remove the address `ip` of server `definition` as a member of
        /// `lbGroup` on device `lb`.
        /// </summary>
        public class OperationParameter
        {
            public OperationType operationType;
            public NetworkDevice lb;
            public LoadBalancerGroup lbGroup;
            public ServerDefinition definition;
            public IpAddressDefinition ip;
        }

        /// <summary>
        /// Explicit values 1 and 2; the default 0 is not a named member.
        /// </summary>
        public enum OperationType : int
        {
            Add = 1,
            Remove = 2,
        }

        internal static List<OperationParameter> GetLoadBalancerGroupList(Machine machine, ServerGroup serverGroup, OperationType operationType, ref List<string> warningMessages) {
            List<OperationParameter> paramList = new List<OperationParameter>();
            ServerDefinition definition = ZenvoNor.DataAccess.ServerDefinition.Read(machine);
            LoadBalancerGroupCollection lbGroupList = SortLBGroupListByHostPriority(ZenvoNor.DataAccess.LoadBalancerGroup.Enumerate(serverGroup));
            IpAddressDefinitionCollection ipList = ZenvoNor.DataAccess.IPAddressDefinition.Enumerate(definition);
            if (NoNetworkSetting(definition, lbGroupList, ipList)) {
                return paramList;
            }
            // A second, unsorted copy of the group list tracks which groups are still unmatched;
            // entries leave it by Identifier as they match.
            List<LoadBalancerGroup> lbGroupList2 = new List<LoadBalancerGroup>(ZenvoNor.DataAccess.LoadBalancerGroup.Enumerate(serverGroup));

            foreach (IpAddressDefinition ip in ipList) {
                // Addresses not yet assigned are skipped and cannot match any group.
                if (ip.IpAddress == null) {
                    continue;
                }
                foreach (LoadBalancerGroup lbGroup in lbGroupList) {
                    if (IsTargetIPAddress(ip, lbGroup)) {
                        NetworkDevice lb = GetNetworkDevice(lbGroup);

                        PartsLog.Logger(DLevel.DEBUG, "Add Operation(Device:{0}/VS:{1}/VSIP:{2}/RSIP:{3}]",
                            lb.IpAddress,
                            lbGroup.Name,
                            lbGroup.VirtualIpAddress,
                            ip.IpAddress);

                        // Every parameter shares the same ServerDefinition instance read once
                        // above.
                        OperationParameter param = new OperationParameter();
                        param.operationType = operationType;
                        param.lb = lb;
                        param.lbGroup = lbGroup;
                        param.definition = definition;
                        param.ip = ip;
                        paramList.Add(param);

                        // Removes by Identifier, so a group matched by several addresses is
                        // removed on the first match and later matches change nothing.
                        lbGroupList2.RemoveAll(delegate(LoadBalancerGroup group) {
                            return group.Identifier == lbGroup.Identifier;
                        });
                    }
                }
            }

            // Whatever is left here matched none of the machine's addresses; the warning gets the
            // device name, server group name, host name and group segment.
            foreach (LoadBalancerGroup lbGroup in lbGroupList2) {
                NetworkDevice lb = GetNetworkDevice(lbGroup);
                warningMessages.Add(String.Format(ZenvoNor.ActionSequence.Resource.RegisterServerToLB_Warning_CouldNotConnect,
                    lb.Name,
                    serverGroup.Name,
                    definition.HostName,
                    lbGroup.Segment));
            }

            return paramList;
        }

        /// <summary>
        /// Computes the difference between the wanted membership (the Add list from the server
        /// group) and the current membership (groups enumerated for the server definition). For
        /// each current match, an equal Add entry means nothing changes, so that entry is deleted.
        /// If no equal Add entry exists, a Remove entry is inserted. Example: the server was in
        /// group A and is now wanted in group B, so A yields a Remove at index 0 and B stays as an
        /// Add.
        /// </summary>
        internal static List<OperationParameter> GetModifyLoadBalancerGroupList(Machine machine, ServerGroup serverGroup, ref List<string> warningMessages) {
            List<OperationParameter> paramList = GetLoadBalancerGroupList(machine, serverGroup, OperationType.Add, ref warningMessages);
            ServerDefinition serverDef = ZenvoNor.DataAccess.ServerDefinition.Read(machine);

            IpAddressDefinitionCollection ipList = ZenvoNor.DataAccess.IPAddressDefinition.Enumerate(serverDef);
            List<LoadBalancerGroup> lbGroupList = GetLoadBalancerGroup(serverDef);

            foreach (IpAddressDefinition ip in ipList) {
                if (ip.IpAddress == null) {
                    continue;
                }
                foreach (LoadBalancerGroup lbGroup in lbGroupList) {
                    if (!IsTargetIPAddress(ip, lbGroup)) {
                        continue;
                    }
                    NetworkDevice device = GetNetworkDevice(lbGroup);
                    // Equality needs the same device name, the same host name ignoring case via
                    // ToUpper, an equal address, and equal virtual-server settings per
                    // IsSameLBGroup.
                    if (paramList.FindAll(delegate(OperationParameter operationParameter) {
                            return
                            operationParameter.lb.Name == device.Name &&
                            operationParameter.definition.HostName.ToUpper() == serverDef.HostName.ToUpper() &&
                            operationParameter.ip.IpAddress.Equals(ip.IpAddress) &&
                            IsSameLBGroup(operationParameter.lbGroup, lbGroup);
                        }).Count == 0) {

                        PartsLog.Logger(DLevel.DEBUG, "Add Operation(Device:{0}/VS:{1}/VSIP:{2}/RSIP:{3}]",
                            device.IpAddress,
                            lbGroup.Name,
                            lbGroup.VirtualIpAddress,
                            ip.IpAddress);

                        // The same serverDef and device are used as the match key above, so a
                        // later Add for this pair would be found by the same test.
                        OperationParameter param = new OperationParameter();
                        param.operationType = OperationType.Remove;
                        param.lb = device;
                        param.lbGroup = lbGroup;
                        param.definition = serverDef;
                        param.ip = ip;
                        // Each Remove goes to index 0, so all removals precede all additions and
                        // appear in reverse order of discovery.
                        paramList.Insert(0, param);
                    } else {
                        // The membership already exists as wanted; every equal Add entry is
                        // dropped so it is not registered twice.
                        paramList.RemoveAll(delegate(OperationParameter operationParameter) {
                            return
                            operationParameter.lb.Name == device.Name &&
                            operationParameter.definition.HostName.ToUpper() == serverDef.HostName.ToUpper() &&
                            operationParameter.ip.IpAddress.Equals(ip.IpAddress) &&
                            IsSameLBGroup(operationParameter.lbGroup, lbGroup);
                        });
                    }
                }
            }
            return paramList;
        }

        /// <summary>
        /// Returns true if either collection is empty; groups are checked first, so with both empty
        /// only the load-balancer warning is logged.
        /// </summary>
        private static bool NoNetworkSetting(ServerDefinition serverDef, LoadBalancerGroupCollection lbGroups, IpAddressDefinitionCollection ips) {
            if (lbGroups.Count <= 0) {
                ActionSequence.PartsLog.Logger(DLevel.WARN, "The loadBalancer setting is not set in ({0}).", serverDef.HostName);
                return true;
            }
            if (ips.Count <= 0) {
                ActionSequence.PartsLog.Logger(DLevel.WARN, "The IP Address is not set in ({0}).", serverDef.HostName);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Compares the virtual-server settings field by field rather than Identifier, so two group
        /// records with identical settings count as the same.
        /// </summary>
        private static bool IsSameLBGroup(LoadBalancerGroup target, LoadBalancerGroup lbGroup) {
            if (target.VirtualServerName == lbGroup.VirtualServerName &&
                target.VirtualIpAddress.Equals(lbGroup.VirtualIpAddress) &&
                target.VirtualPort == lbGroup.VirtualPort &&
                target.LoadBalanceType == lbGroup.LoadBalanceType &&
                target.SessionType == lbGroup.SessionType &&
                target.Cookie == lbGroup.Cookie &&
                target.DefaultRealServerPort == lbGroup.DefaultRealServerPort &&
                target.DefaultRealServerCapacity == lbGroup.DefaultRealServerCapacity) {
                return true;
            }
            return false;
        }
        public static bool IsTargetIPAddress(IpAddressDefinition ipItem, LoadBalancerGroup lbItem) {
            if (ipItem.IpVersion != IpVersionType.IPv4) {
                return false;
            }
            try {
                if (GetNetworkAddress(ipItem.IpAddress, ipItem.NetMask).Equals(lbItem.Segment)) {
                    return true;
                }
                if (lbItem.NetMask.Equals(IPAddress.Broadcast) && lbItem.Segment.Equals(ipItem.IpAddress)) {
                    return true;
                }
            } catch (Exception exception) {
                ActionSequence.PartsLog.Logger(DLevel.ERROR, "Cannot be get network address.");
                ActionSequence.PartsLog.Logger(DLevel.ERROR, exception.Message);
            }
            return false;
        }
        public static IPAddress GetNetworkAddress(IPAddress ip, IPAddress mask) {
            byte[] ipBytes = ip.GetAddressBytes();
            byte[] maskBytes = mask.GetAddressBytes();
            string netAddress = "";
            //ビットANDでネットワークアドレスを取得
            for (int i = ipBytes.GetLowerBound(0); i <= ipBytes.GetUpperBound(0); i++) {
                netAddress += (ipBytes[i] & maskBytes[i]).ToString();
                if (i < ipBytes.GetUpperBound(0)) {
                    netAddress += ".";
                }
            }
            return IPAddress.Parse(netAddress);
        }
        /// <summary>
        /// Host-specific groups (broadcast mask) are each inserted at index 0, so they come first
        /// in reverse input order; other groups keep their order after them. A null input gives an
        /// empty collection.
        /// </summary>
        public static LoadBalancerGroupCollection SortLBGroupListByHostPriority(LoadBalancerGroupCollection lbGroupList) {
            LoadBalancerGroupCollection priorityLBGroup = new LoadBalancerGroupCollection();
            if (lbGroupList == null) {
                return priorityLBGroup;
            }
            foreach (LoadBalancerGroup lb in lbGroupList) {
                if (lb.NetMask.Equals(IPAddress.Broadcast)) {
                    priorityLBGroup.Insert(0, lb);
                    continue;
                }
                priorityLBGroup.Add(lb);
            }
            return priorityLBGroup;
        }
        /// <summary>
        /// Returns the last device the enumeration yields, or null when it yields none.
        /// </summary>
        public static NetworkDevice GetNetworkDevice(LoadBalancerGroup lbGroup) {
            NetworkDevice device = null;
            foreach (NetworkDevice lb in ZenvoNor.DataAccess.NetworkDevice.Enumerate(lbGroup)) {
                device = lb;
            }
            return device;
        }
        /// <summary>
        /// Entries are added to a new list inside the transaction, so callers hold a list that does
        /// not depend on the transaction after it is disposed.
        /// </summary>
        public static List<LoadBalancerGroup> GetLoadBalancerGroup(ServerDefinition serverDef) {
            List<LoadBalancerGroup> tempGroupList = new List<LoadBalancerGroup>();
            using (Transaction trans = Cmdb.Default.GetTransaction()) {
                ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup loadBalancerGroup = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.LoadBalancerGroup>();
                foreach (LoadBalancerGroup lbGroup in loadBalancerGroup.Enumerate(serverDef)) {
                    tempGroupList.Add(lbGroup);
                }
            }
            return tempGroupList;
        }
        // IPアドレスが足りなかった場合ログに出力する
        public static void OutPutExceotionLog(IPAddressAssignException assignException) {
            // failedIpPools is keyed by NIC number; each pool under it is logged with its IP
            // version, and a null pool name prints as empty.
            if (assignException.failedIpPools != null) {
                foreach (KeyValuePair<int, List<IpAddressPool>> pair in assignException.failedIpPools) {
                    PartsLog.Logger(DLevel.DEBUG, "Failed Nic number = {0}", pair.Key.ToString());
                    foreach (IpAddressPool pool in pair.Value) {
                        PartsLog.Logger(DLevel.DEBUG, "  {0}: Ip Pool name = {1}",
                            pool.IpVersion,
                            ((pool.Name != null) ? pool.Name : ""));
                    }
                }
            }
        }
        /// <summary>
        /// One profile per packet-filtering rule, indexed by the rule number and targeted at the
        /// network's Identifier.
        /// </summary>
        public static List<NetworkProfile> GetNetworkProfile(Network network, List<PacketFilteringRule> ruleList, ProfileRequest request) {
            List<NetworkProfile> list = new List<NetworkProfile>();

            foreach (PacketFilteringRule rule in ruleList) {
                NetworkProfile profile = new NetworkProfile();
                profile.Request = request;
                profile.IndexId = rule.Number;
                profile.ModelBase = rule;
                profile.TargetGuid = network.Identifier;
                list.Add(profile);
            }

            return list;
        }
        public static List<NetworkProfile> GetNetworkProfile(Network network, List<AddressTranslationRule> ruleList, ProfileRequest request) {

            AddressTranslationRule oldRule = null;
            List<NetworkProfile> list = new List<NetworkProfile>();

            foreach (AddressTranslationRule rule in ruleList) {
                NetworkProfile profile = new NetworkProfile();
                profile.Request = request;
                profile.IndexId = rule.Number;
                profile.ModelBase = rule;
                profile.TargetGuid = network.Identifier;

                //逆引きルールの場合は前のプロファイルを順引きにする
                if (oldRule == null || oldRule.PrivateIpAddress != rule.PublicIpAddress || oldRule.PublicIpAddress != rule.PrivateIpAddress) {
                    //TrafficShapingTypeは順引きのみを指定。
                    profile.TrafficShaping = TrafficShapingType.Address;
                    // oldRule moves only on forward rules, so each rule is compared with the most
                    // recent forward rule, not simply the previous rule.
                    oldRule = rule;
                } else {
                    profile.TrafficShaping = TrafficShapingType.Reverse;
                }

                list.Add(profile);
            }

            return list;
        }
        /// <summary>
        /// The enumeration is copied into a list before the transaction is disposed.
        /// </summary>
        public static List<Network> GetNetworkList(ServerGroup serverGroup) {
            using (Transaction trans = Cmdb.Default.GetTransaction()) {
                ZenvoNor.ConfigurationManagement.Dao.Network networkDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Network>();
                return new List<Network>(networkDao.Enumerate(serverGroup));
            }
        }
        /// <summary>
        /// Keeps, for each network of the server group, the first NetworkSetting whose
        /// Network.Identifier matches, and only if ExistVTNSetting is set. No transaction is opened
        /// when the group has no networks.
        /// </summary>
        public static List<NetworkSetting> EnumerateNetworkSettingContainVtn(ServerGroup serverGroup) {
            List<Network> networkList = GetNetworkList(serverGroup);
            if (networkList.Count <= 0) {
                return new List<NetworkSetting>();
            }
            List<NetworkSetting> networkSettingList = new List<NetworkSetting>();
            using (Transaction trans = Cmdb.Default.GetTransaction()) {
                ZenvoNor.ConfigurationManagement.Dao.NetworkSetting networkSettingDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkSetting>();
                networkList.ForEach(delegate(Network network) {
                    // The full setting enumeration is rerun and copied for each network.
                    NetworkSetting networkSetting = new List<NetworkSetting>(networkSettingDao.Enumerate()).Find(delegate(NetworkSetting setting) {
                        return (setting.Network.Identifier == network.Identifier);
                    });
                    if (networkSetting != null) {
                        if (networkSetting.ExistVTNSetting) {
                            networkSettingList.Add(networkSetting);
                        }
                    }
                });
            }
            return networkSettingList;
        }
        /// <summary>
        /// Reads the virtual tenant network setting for one network in its own transaction.
        /// </summary>
        public static VirtualTenantNetworkSetting GetVirtualTenantNetworkSetting(Network network) {
            using (Transaction trans = Cmdb.Default.GetTransaction()) {
                ZenvoNor.ConfigurationManagement.Dao.VirtualTenantNetworkSetting virtualTenantNetworkSettingDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.VirtualTenantNetworkSetting>();
                return virtualTenantNetworkSettingDao.Read(network);
            }
        }
        /// <summary>
        /// Always returns exactly one profile, with DeviceName set to the VirtualTenantNetwork enum
        /// name and the target set to the setting's network.
        /// </summary>
        public static List<NetworkProfile> GetNetworkProfile(NetworkSetting networkSetting, ProfileRequest request) {
            List<NetworkProfile> list = new List<NetworkProfile>();
            NetworkProfile profile = new NetworkProfile();
            profile.Request = request;
            profile.DeviceName = NetworkNodeType.VirtualTenantNetwork.ToString();
            profile.TargetGuid = networkSetting.Network.Identifier;
            list.Add(profile);
            return list;
        }
        /// <summary>
        /// One profile per model, targeted by ElementId, with DeviceName set to the enum name of
        /// type.
        /// </summary>
        public static List<NetworkProfile> GetNetworkProfile(List<ModelBase> targetList, NetworkNodeType type, ProfileRequest request) {
            List<NetworkProfile> list = new List<NetworkProfile>();
            foreach (ModelBase target in targetList) {
                NetworkProfile profile = new NetworkProfile();
                profile.TargetGuid = target.ElementId;
                profile.DeviceName = type.ToString();
                profile.Request = request;
                list.Add(profile);
            }
            return list;
        }
        /// <summary>
        /// One profile per overlay VLAN setting; all of them target the same scope Identifier and
        /// carry the setting as ModelBase.
        /// </summary>
        public static List<NetworkProfile> GetNetworkProfile(List<OverlayVlanSetting> vxlanList, VirtualNetworkScope scope, ProfileRequest request) {
            List<NetworkProfile> list = new List<NetworkProfile>();
            foreach (OverlayVlanSetting vxlan in vxlanList) {
                NetworkProfile profile = new NetworkProfile();
                profile.Request = request;
                profile.TargetGuid = scope.Identifier;
                profile.ModelBase = vxlan;
                list.Add(profile);
            }
            return list;
        }
    }
}

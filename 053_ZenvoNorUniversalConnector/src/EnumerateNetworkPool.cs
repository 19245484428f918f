/*
 * Lists VLAN and network pairs usable from a server group. It finds the tenant of the group's
 * top-level group and gets the resource pool's VMS groups through ResourcePoolUtility. For each
 * VLAN the batch collector reports under those groups, it emits one VlanDetail per network, with
 * the first switch carrying the VLAN and, for tenant subpool networks, the owning tenant group.
 * The helpers reuse the caller's transaction. The isRootPool flag decides whether VLANs without
 * networks still appear and whether other tenants' subpool networks are filtered out.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {

    /// <summary>
    /// グループから利用可能なVLANとネットワークを列挙します。
    /// </summary>
    internal class EnumerateNetworkPool : OperationContract<IEnumerable<VlanDetail>> {
        private const string groupIdParamKey = "groupId";

        protected override UserAccountType Authority {
            get {
                return UserAccountType.Observer;
            }
        }

        public EnumerateNetworkPool(Guid groupId) {
            ParameterList[groupIdParamKey] = groupId;
        }

        protected override IEnumerable<VlanDetail> InvokeImpl() {
            Guid groupId = (Guid)ParameterList[groupIdParamKey];
            List<VlanDetail> vlanDetails = new List<VlanDetail>();
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Dao.ServerGroup groupDao = session.GetDao<Dao.ServerGroup>();
                Dao.BatchCollector collector = session.GetDao<Dao.BatchCollector>();
                // Set through ref by EnumerateVmsGroupAtResourcePool, so it is meaningful only
                // after that call.
                bool isRootPool = false;
                // Stays unchanged when ReadTop returns null.
                string tenantId = "";

                Model.ServerGroup group = groupDao.Read(groupId);
                if (group == null) {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                }
                Model.ServerGroup topGroup = groupDao.ReadTop(group);
                if (topGroup != null) {
                    tenantId = topGroup.TenantId;
                }

                List<Model.ServerGroup> vmsGroups = new List<Model.ServerGroup>(ResourcePoolUtility.EnumerateVmsGroupAtResourcePool(session, groupId, ref isRootPool));
                if (vmsGroups.Count == 0) {
                    return new List<VlanDetail>();
                }

                // Maps each VLAN name to the network identifiers already emitted under it, so a
                // network exposed by several VMS groups under the same VLAN name is reported once.
                Dictionary<string, List<Guid>> addedNetworks = new Dictionary<string, List<Guid>>();
                foreach (Model.ServerGroup vmsGroup in vmsGroups) {
                    foreach (KeyValuePair<Model.DeviceVlan, List<Model.Network>> vlanNetworks in collector.EnumerateVirtualNetwork(vmsGroup)) {
                        List<Model.Network> networks = new List<Model.Network>();
                        // In a root pool, a VLAN with no networks still yields one entry, because
                        // a placeholder network is added for it.
                        if (isRootPool && (vlanNetworks.Value == null || vlanNetworks.Value.Count == 0)) {
                            networks.Add(new Model.Network());
                        } else if (vlanNetworks.Value != null) {
                            foreach (Model.Network network in vlanNetworks.Value) {
                                networks.Add(network);
                            }
                        }

                        foreach (Model.Network network in networks) {
                            // Outside a root pool, subpool networks of another tenant are skipped.
                            // For example, if the top group's tenant is A, a subpool network of
                            // tenant B is hidden.
                            if (!isRootPool && network.ResourcePoolType == ResourcePoolType.SubPool && tenantId != network.TenantId) {
                                continue;
                            }
                            if (!addedNetworks.ContainsKey(vlanNetworks.Key.Name)) {
                                addedNetworks.Add(vlanNetworks.Key.Name, new List<Guid>());
                            }
                            // The duplicate check runs before the detail is built, so repeated
                            // networks cost no device or group lookups.
                            if (addedNetworks[vlanNetworks.Key.Name].Contains(network.Identifier)) {
                                continue;
                            }
                            addedNetworks[vlanNetworks.Key.Name].Add(network.Identifier);

                            VlanDetail detail = new VlanDetail();
                            detail.DeviceVlan = vlanNetworks.Key;
                            Model.NetworkDevice device = GetNetworkDeviceOfVlan(session, vlanNetworks.Key);
                            if (device != null) {
                                detail.SwitchId = device.Identifier;
                                detail.SwitchName = device.Name;
                            } else {
                                detail.SwitchId = Guid.Empty;
                                detail.SwitchName = "";
                            }
                            Model.ServerGroup resourceGroup = GetResourceGroup(session, network);
                            if (resourceGroup != null) {
                                // The tenant group's name and identifier are attached to the
                                // network itself through its extended parameters.
                                network.ExtendedParameters.Add("GroupName", resourceGroup.Name);
                                network.ExtendedParameters.Add("GroupId", resourceGroup.Identifier.ToString());
                            }
                            // A network whose identifier is Guid.Empty is reported as null,
                            // leaving only the VLAN and switch in the detail.
                            detail.Network = network.Identifier == Guid.Empty ? null : network;
                            vlanDetails.Add(detail);
                        }
                    }
                }
            }
            return vlanDetails;
        }

        /// <summary>
        /// Returns the first network device the DAO enumerates for the VLAN, or null if there is
        /// none. Which device comes first depends on the DAO's order.
        /// </summary>
        private Model.NetworkDevice GetNetworkDeviceOfVlan(Transaction session, Model.DeviceVlan vlan) {
            Dao.NetworkDevice deviceDao = session.GetDao<Dao.NetworkDevice>();
            Model.NetworkDevice result = null;
            foreach (Model.NetworkDevice device in deviceDao.Enumerate(vlan)) {
                result = device;
                break;
            }
            return result;
        }

        /// <summary>
        /// Returns null for a network with an empty identifier, for a network that is not a
        /// subpool, or for a null or empty tenant ID. Otherwise it returns the first group with
        /// that tenant ID whose subtype is Tenant, or null if no such group exists.
        /// </summary>
        private Model.ServerGroup GetResourceGroup(Transaction session, Model.Network network) {
            Model.ServerGroup result = null;
            Dao.ServerGroup groupDao = session.GetDao<Dao.ServerGroup>();
            if (network.Identifier == Guid.Empty) {
                return result;
            }
            if (network.ResourcePoolType != ResourcePoolType.SubPool || string.IsNullOrEmpty(network.TenantId)) {
                return result;
            }
            foreach (Model.ServerGroup group in groupDao.FindByTenantId(network.TenantId)) {
                if (group.SubType == ServerGroupSubType.Tenant) {
                    result = group;
                    break;
                }
            }
            return result;
        }
    }
}

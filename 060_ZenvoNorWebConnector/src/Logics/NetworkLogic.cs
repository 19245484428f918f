/*
 * Serves logical-network requests: it reads network settings, switches, port groups and VLANs
 * through Client, converts them into versioned response models, and turns create or update
 * requests into NetworkSetting objects that Client stores. NetworkSettings is loaded on the first
 * name lookup and kept until a create, update or delete sets it back to null. AvailableNetwork
 * keeps one list per server group and is never cleared here. Each versioned public method takes a
 * converter from LogicFactory and hands it to one shared generic method, so the versions differ
 * only in their converter and response types. CreateLogicalNetworkFromWebModel applies scope,
 * tenant, name, VLAN, IP pools and firewall in that order, and version numbers decide which
 * request fields are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using LogicalNetworkLogic_v20120304 = ZenvoNor.WebConnector.Logics.Impl.v20120304.LogicalNetworkLogic;
using LogicalNetworkLogic_v20121020 = ZenvoNor.WebConnector.Logics.Impl.v20121020.LogicalNetworkLogic;
using LogicalNetworkLogic_v20130406 = ZenvoNor.WebConnector.Logics.Impl.v20130406.LogicalNetworkLogic;
using LogicalNetworkLogic_v20131013 = ZenvoNor.WebConnector.Logics.Impl.v20131013.LogicalNetworkLogic;
using LogicalNetworkLogic_v20140410 = ZenvoNor.WebConnector.Logics.Impl.v20140410.LogicalNetworkLogic;
using PortGroupDetailLogic_v20121020 = ZenvoNor.WebConnector.Logics.Impl.v20121020.PortGroupDetailLogic;
using PortGroupDetailLogic_v20140410 = ZenvoNor.WebConnector.Logics.Impl.v20140410.PortGroupDetailLogic;
using LogicalNetworkBase_v20120304 = ZenvoNor.WebConnector.Models.Responses.v20120304.LogicalNetworkBase;
using LogicalNetworkResponse_v20120304 = ZenvoNor.WebConnector.Models.Responses.v20120304.LogicalNetwork;
using LogicalNetworksResponse_v20120304 = ZenvoNor.WebConnector.Models.Responses.v20120304.LogicalNetworks;
using LogicalNetworkResponse_v20121020 = ZenvoNor.WebConnector.Models.Responses.v20121020.LogicalNetwork;
using LogicalNetworksResponse_v20121020 = ZenvoNor.WebConnector.Models.Responses.v20121020.LogicalNetworks;
using LogicalNetworkResponse_v20130406 = ZenvoNor.WebConnector.Models.Responses.v20130406.LogicalNetwork;
using LogicalNetworksResponse_v20130406 = ZenvoNor.WebConnector.Models.Responses.v20130406.LogicalNetworks;
using LogicalNetworkResponse_v20131013 = ZenvoNor.WebConnector.Models.Responses.v20131013.LogicalNetwork;
using LogicalNetworksResponse_v20131013 = ZenvoNor.WebConnector.Models.Responses.v20131013.LogicalNetworks;
using LogicalNetworkResponse_v20140410 = ZenvoNor.WebConnector.Models.Responses.v20140410.LogicalNetwork;
using LogicalNetworksResponse_v20140410 = ZenvoNor.WebConnector.Models.Responses.v20140410.LogicalNetworks;
using PortGroupDetail_v20121020 = ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetail;
using PortGroupDetail_v20140410 = ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetail;
using PortGroupDetail2_v20121020 = ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetail2;
using PortGroupDetail2_v20140410 = ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetail2;
using PortGroupDetails_v20121020 = ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetails;
using PortGroupDetails_v20140410 = ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetails;
using PortGroupDetails2_v20121020 = ZenvoNor.WebConnector.Models.Common.v20121020.PortGroupDetails2;
using PortGroupDetails2_v20140410 = ZenvoNor.WebConnector.Models.Common.v20140410.PortGroupDetails2;
using UpdateOrCreateLogicalNetwork_v20140410 =
    ZenvoNor.WebConnector.Models.Requests.v20140410.UpdateOrCreateLogicalNetwork;
using IPAddressPool_v20131013 = ZenvoNor.WebConnector.Models.Common.v20131013.IPAddressPool;
using IPAddressPools_v20131013 = ZenvoNor.WebConnector.Models.Common.v20131013.IPAddressPools;
using IPAddressRange_v20121020 = ZenvoNor.WebConnector.Models.Common.v20121020.IPAddressRange;
using IPAddressRanges_v20121020 = ZenvoNor.WebConnector.Models.Common.v20121020.IPAddressRanges;
using ZenvoNor;
using NIC_v20121020 = ZenvoNor.WebConnector.Models.Common.v20121020.NIC;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.WebConnector.Models.Common.v20130406;
using ZenvoNor.WebConnector.Models.Validator;
using PacketFilteringRule_v20130406 = ZenvoNor.WebConnector.Models.Common.v20130406.PacketFilteringRule;
using PortGroupDetail_v20131013 = ZenvoNor.WebConnector.Models.Common.v20131013.PortGroupDetail;


namespace ZenvoNor.WebConnector.Logics
{
    public partial class NetworkLogic : LogicBase, INetworkLogic
    {
        /// <summary>
        /// Cache of every network setting. Null means not loaded yet. FindNetworkSettingByName
        /// fills it, and create, update and delete reset it to null so the next lookup reads fresh
        /// data from Client.
        /// </summary>
        NetworkSetting[] NetworkSettings { get; set; }
        /// <summary>
        /// Available networks per server group identifier, filled on first use by
        /// GetNetworkSettingByName(group, ...). A null result from Client is stored as an empty
        /// array, so that group is not queried again. Nothing in this class clears it, even after a
        /// network is created or deleted.
        /// </summary>
        Dictionary<Guid, Network[]> AvailableNetwork { get; set; }

        /// <summary>
        /// NetworkSettings is left null here, so the first name lookup loads it.
        /// </summary>
        public NetworkLogic()
        {
            AvailableNetwork = new Dictionary<Guid, Network[]>();
        }


        /// <summary>
        /// Throws when the network is unknown or not available in the group. Returns null when the
        /// network has no VM-facing VLAN definition, or has more than one.
        /// </summary>
        public string GetVlanNameByNetworkName(ServerGroup group, string networkName)
        {
            var setting = GetNetworkSettingByName(group, networkName);
            var vlan = GetVlanDefinitionByNetworkName(setting);
            if (vlan == null)
                return null;
            return vlan.Name;
        }

        /// <summary>広域I/Oネットワーク(物理スイッチ)以外のネットワークからVLAN定義を取得する</summary>
        public VlanDefinition GetVlanDefinitionByNetworkName(NetworkSetting setting)
        {
            // Only definitions whose PortGroupType includes the VirtualMachine flag count. For
            // example, a definition typed VirtualPortGroup|VirtualMachine matches, while one
            // without the VirtualMachine flag is skipped.
            var defs = setting.VlanDefinitions.Where(e => e.PortGroupType.IsSet(NetworkType.VirtualMachine));
            if (defs.IsEmpty()) {
                Logger.Warn("Logical network has no VLAN definition: network=[{0}]", setting.Network.Name);
                return null;
            }

            // Two or more matches are treated as ambiguous: a warning lists them and no definition
            // is returned, rather than the first one being picked.
            if (1 < defs.Count()) {
                Logger.Warn("Logical network has too many VLAN definitions: network=[{0}], vlan=[{1}]",
                    setting.Network.Name,
                    defs.Join(", "));
                return null;
            }

            return defs.First();
        }

        /// <summary>
        /// Looks the network up by name first, which throws when it is unknown. It then checks that
        /// the network is among those Client reports as available for the group.
        /// </summary>
        internal NetworkSetting GetNetworkSettingByName(ServerGroup group, string networkName)
        {
            var setting = GetNetworkSettingByName(networkName);
            // Queried once per group identifier; later calls reuse the stored array.
            if (!AvailableNetwork.ContainsKey(group.Identifier))
                AvailableNetwork[group.Identifier] = Client.EnumerateAvailableNetwork(ElementType.ServerGroup, group.Identifier) ?? new Network[0];

            var networks = AvailableNetwork[group.Identifier];
            // Membership is decided by network identifier, not by name.
            var flag = networks.Any(e => e.Identifier == setting.Network.Identifier);
            if (!flag) {
                Logger.Error("Logical network not available in group: network=[{0}]", networkName);
                // The available names are logged before throwing, so a wrong or unavailable name
                // can be diagnosed from the log.
                foreach (var e in networks)
                    Logger.Info("  Available logical network=[{0}]", e.Name);
                throw new HttpNetworkSettingNotFoundException(networkName);
            }

            return setting;
        }


        /// <summary>
        /// Same lookup as FindNetworkSettingByName, but an unknown name throws
        /// HttpNetworkSettingNotFoundException instead of returning null.
        /// </summary>
        public NetworkSetting GetNetworkSettingByName(string networkName)
        {
            var setting = FindNetworkSettingByName(networkName);
            if (setting == null)
                throw new HttpNetworkSettingNotFoundException(networkName);

            return setting;
        }

        /// <summary>
        /// Returns null when no setting has that name. Names are compared with ==, which is an
        /// exact, case-sensitive match. If names repeat, the first setting in the list wins.
        /// </summary>
        public NetworkSetting FindNetworkSettingByName(string networkName)
        {
            if (NetworkSettings == null) {
                // A null result from Client is cached as an empty array, so later lookups do not
                // query Client again until the cache is reset.
                NetworkSettings = EnumerateNetworkSetting() ?? new NetworkSetting[0];
                DebugLogNetworkSettings(NetworkSettings);
            }

            // Settings that have no Network cannot be matched by name and are skipped.
            return NetworkSettings.Where(e => e.Network != null).FirstOrDefault(e => e.Network.Name == networkName);
        }


        /// <summary>
        /// GetLogicalNetwork2 to 5 differ only in the converter taken from LogicFactory and the
        /// response type they cast to.
        /// </summary>
        public LogicalNetworkResponse_v20121020 GetLogicalNetwork2(string logicalNetwork)
        {
            var logic = LogicFactory.Get<LogicalNetworkLogic_v20121020>();
            return GetLogicalNetworkInternal<LogicalNetworkResponse_v20121020>(logicalNetwork, logic);
        }

        public LogicalNetworkResponse_v20130406 GetLogicalNetwork3(string logicalNetwork)
        {
            var logic = LogicFactory.Get<LogicalNetworkLogic_v20130406>();
            return GetLogicalNetworkInternal<LogicalNetworkResponse_v20130406>(logicalNetwork, logic);
        }

        public LogicalNetworkResponse_v20131013 GetLogicalNetwork4(string logicalNetwork)
        {
            var logic = LogicFactory.Get<LogicalNetworkLogic_v20131013>();
            return GetLogicalNetworkInternal<LogicalNetworkResponse_v20131013>(logicalNetwork, logic);
        }

        public LogicalNetworkResponse_v20140410 GetLogicalNetwork5(string logicalNetwork)
        {
            var logic = LogicFactory.Get<LogicalNetworkLogic_v20140410>();
            return GetLogicalNetworkInternal<LogicalNetworkResponse_v20140410>(logicalNetwork, logic);
        }

        /// <summary>
        /// The transaction is opened before the lookup and disposed after the conversion, so the
        /// converter reads the CMDB within one session. Throws HttpNetworkSettingNotFoundException
        /// for an unknown name.
        /// </summary>
        internal T GetLogicalNetworkInternal<T>(string logicalNetwork, LogicalNetworkLogic_v20120304 conv) where T : LogicalNetworkBase_v20120304
        {
            using (var session = Cmdb.Default.GetTransaction()) {
                var setting = GetNetworkSettingByName(logicalNetwork);
                // The converter receives the model returned by ToCmdbModel, not the cached
                // NetworkSetting itself.
                var setting2 = setting.ToCmdbModel();
                var nw = conv.CreateLogicalNetworkFromCmdbModel(session, setting2);
                // The converter's declared return type is the base model, so the value is cast
                // through object. Its runtime type must be T, or an InvalidCastException is
                // thrown.
                return (T)(object)nw;
            }
        }


        /// <summary>
        /// The EnumerateLogicalNetwork variants pair a versioned converter with the matching list
        /// and item types, and all run through EnumerateLogicalNetworkInternal.
        /// </summary>
        public LogicalNetworksResponse_v20120304 EnumerateLogicalNetwork()
        {
            var logic = LogicFactory.Get<LogicalNetworkLogic_v20120304>();
            return EnumerateLogicalNetworkInternal<LogicalNetworksResponse_v20120304, LogicalNetworkResponse_v20120304>(logic);
        }

        public LogicalNetworksResponse_v20121020 EnumerateLogicalNetwork2()
        {
            var logic = LogicFactory.Get<LogicalNetworkLogic_v20121020>();
            return EnumerateLogicalNetworkInternal<LogicalNetworksResponse_v20121020, LogicalNetworkResponse_v20121020>(logic);
        }

        public LogicalNetworksResponse_v20130406 EnumerateLogicalNetwork3()
        {
            var logic = LogicFactory.Get<LogicalNetworkLogic_v20130406>();
            return EnumerateLogicalNetworkInternal<LogicalNetworksResponse_v20130406, LogicalNetworkResponse_v20130406>(logic);
        }

        public LogicalNetworksResponse_v20131013 EnumerateLogicalNetwork4()
        {
            var logic = LogicFactory.Get<LogicalNetworkLogic_v20131013>();
            return EnumerateLogicalNetworkInternal<LogicalNetworksResponse_v20131013, LogicalNetworkResponse_v20131013>(logic);
        }

        public LogicalNetworksResponse_v20140410 EnumerateLogicalNetwork5()
        {
            var logic = LogicFactory.Get<LogicalNetworkLogic_v20140410>();
            return EnumerateLogicalNetworkInternal<LogicalNetworksResponse_v20140410, LogicalNetworkResponse_v20140410>(logic);
        }


        /// <summary>
        /// Builds the VLAN ID text, the reverse of ParseVlanId. A Private VLAN always gives
        /// "primary,secondary", for example (Private, 100, 101) gives "100,101", even when the IDs
        /// are 0. Any other type gives the primary ID alone, or null when that ID is zero or
        /// negative: (Vlan, 20, 0) gives "20" and (None, 0, 0) gives null.
        /// </summary>
        internal string GetVlanId(VlanType type, int primaryId, int secondaryId)
        {
            switch (type) {
            case VlanType.Private:
                return string.Format("{0},{1}", primaryId, secondaryId);
            default:
                if (primaryId <= 0)
                    return null;
                return primaryId.ToString();
            }
        }

        /// <summary>
        /// Returns null for a null definition. Otherwise it formats the definition's primary and
        /// secondary IDs.
        /// </summary>
        public string GetVlanId(VlanDefinition vlan) {
            if (vlan == null)
                return null;
            return GetVlanId(vlan.Type, vlan.PrimaryId, vlan.SecondaryId);
        }

        /// <summary>
        /// A DeviceVlan keeps its primary ID in VlanId, and that value is passed as the primary.
        /// </summary>
        public string GetVlanId(DeviceVlan vlan)
        {
            if (vlan == null)
                return null;
            return GetVlanId(vlan.Type, vlan.VlanId, vlan.SecondaryId);
        }


        /// <summary>
        /// Logs each setting's network name and the name and port-group type of each of its VLANs.
        /// For a setting without a Network, the VLAN lines are logged with no heading line.
        /// </summary>
        void DebugLogNetworkSettings(NetworkSetting[] settings)
        {
            if (settings.IsEmpty()) {
                Logger.Debug("No NetworkSetting found.");
                return;
            }

            foreach (var e in settings) {
                if (e.Network != null)
                    Logger.Debug("LogicalNetwork: {0}", e.Network.Name);
                if (e.VlanDefinitions.IsEmpty()) {
                    Logger.Debug("  No VLAN definition found.");
                    continue;
                }

                foreach (var v in e.VlanDefinitions)
                    Logger.Debug("  VLAN Name={0}, PortGroupType={1}", v.Name, v.PortGroupType);
            }
        }


        /// <summary>
        /// Both versions run through one internal method whose parameter is the v20121020 converter
        /// type, so the v20140410 converter has to derive from it.
        /// </summary>
        public PortGroupDetails_v20121020 EnumeratePortGroups(Machine vms)
        {
            var conv = LogicFactory.Get<PortGroupDetailLogic_v20121020>();
            return EnumeratePortGroupInternal<PortGroupDetails_v20121020, PortGroupDetail_v20121020>(vms, conv);
        }

        public PortGroupDetails_v20140410 EnumeratePortGroups2(Machine vms)
        {
            var conv = LogicFactory.Get<PortGroupDetailLogic_v20140410>();
            return EnumeratePortGroupInternal<PortGroupDetails_v20140410, PortGroupDetail_v20140410>(vms, conv);
        }

        /// <summary>
        /// Lists the port groups that the VM server sees. They are sorted by port-group name and
        /// then by switch name. Details the converter turns into null are dropped, and every
        /// remaining result must be an E, or Cast throws. Each detail needs a DeviceVlan for the
        /// sort.
        /// </summary>
        internal T EnumeratePortGroupInternal<T, E>(Machine vms, PortGroupDetailLogic_v20121020 conv)
            where T : List<E>, new()
            where E : PortGroupDetail_v20121020
        {
            using (var session = Cmdb.Default.GetTransaction()) {
                // ToCollection builds the T list inside the using block, so the lazy query and
                // every converter call run before the session is disposed.
                return EnumerateVlanDetailByVMS(session, vms)
                    .OrderBy(e => e.DeviceVlan.Name)
                    .ThenBy(e => e.SwitchName)
                    .Select(e => conv.CreatePortGroupDetailFromCmdbModel(session, e))
                    .Where(e => e != null)
                    .Cast<E>()
                    .ToCollection<T, E>();
            }
        }


        /// <summary>
        /// The same version pairing as EnumeratePortGroups(Machine), but for the network pool owned
        /// by a resource pool, using the PortGroupDetail2 types.
        /// </summary>
        public PortGroupDetails2_v20121020 EnumeratePortGroups(ResourcePoolCompound pool)
        {
            var conv = LogicFactory.Get<PortGroupDetailLogic_v20121020>();
            return EnumeratePortGroup2Internal<PortGroupDetails2_v20121020, PortGroupDetail2_v20121020>(pool, conv);
        }

        public PortGroupDetails2_v20140410 EnumeratePortGroups2(ResourcePoolCompound pool)
        {
            var conv = LogicFactory.Get<PortGroupDetailLogic_v20140410>();
            return EnumeratePortGroup2Internal<PortGroupDetails2_v20140410, PortGroupDetail2_v20140410>(pool, conv);
        }

        internal T EnumeratePortGroup2Internal<T, E>(ResourcePoolCompound pool, PortGroupDetailLogic_v20121020 conv)
            where T : List<E>, new()
            where E : PortGroupDetail2_v20121020
        {
            // The pool's networks are fetched from Client before the transaction opens; only the
            // conversion runs inside the session.
            var list = Client.EnumerateNetworkPool(pool.OwnerId);
            using (var session = Cmdb.Default.GetTransaction()) {
                return list.OrderBy(e => e.DeviceVlan.Name)
                    .ThenBy(e => e.SwitchName)
                    .Select(e => conv.CreatePortGroupDetail2FromCmdbModel(session, e))
                    .Where(e => e != null)
                    .Cast<E>()
                    .ToCollection<T, E>();
            }
        }


        /// <summary>
        /// CreateLogicalNetworkFromWebModel changes originalSetting in place, so the caller's
        /// object reflects the update even if Client then fails. The cache is reset only after
        /// Client returns.
        /// </summary>
        public void UpdateLogicalNetwork(NetworkSetting originalSetting, UpdateOrCreateLogicalNetwork_v20140410 req, ApiVersion ver)
        {
            var setting = CreateLogicalNetworkFromWebModel(originalSetting, req, false, ver);
            Client.UpdateNetworkSetting(setting, null);
            NetworkSettings = null;
        }

        public void CreateLogicalNetwork(string logicalNetwork, UpdateOrCreateLogicalNetwork_v20140410 req, ApiVersion ver)
        {
            // A new setting carries only the name from the path; the request's Name is not used on
            // create. VLAN, pool and firewall entries take whatever identifier this fresh Network
            // holds.
            var setting = new NetworkSetting { Network = new Network { Name = logicalNetwork } };
            setting = CreateLogicalNetworkFromWebModel(setting, req, true, ver);
            Client.CreateNetworkSetting(setting, null);
            NetworkSettings = null;
        }


        /// <summary>
        /// Applies the request to the given setting and returns that same instance. isCreate makes
        /// Scope mandatory to convert and turns off renaming. The version number decides which
        /// IP-pool field is read and whether the firewall setting is read.
        /// </summary>
        internal NetworkSetting CreateLogicalNetworkFromWebModel(NetworkSetting setting, UpdateOrCreateLogicalNetwork_v20140410 req, bool isCreate, ApiVersion ver)
        {
            if (isCreate) {
                // On create, Scope is converted even when blank. The cast from
                // WebLogicalNetworkScope to ResourcePoolType relies on the two enums sharing
                // numeric values.
                var type = (ResourcePoolType)req.Scope.ToEnum<WebLogicalNetworkScope>("Scope");
                Logger.Info("LogicalNetwork type: {0}", type);
                setting.Network.ResourcePoolType = type;
            }
            else if (req.Scope.IsNotBlank()) {
                var type = (ResourcePoolType)req.Scope.ToEnum<WebLogicalNetworkScope>("Scope");
                if (type != setting.Network.ResourcePoolType)
                    throw new HttpBadRequestException(string.Format("Cannot modify LogicalNetwork scope: {0} => {1}", ((WebLogicalNetworkScope)(setting.Network.ResourcePoolType)).ToString(), req.Scope));
            }

            // A dedicated network takes its tenant from Group. A blank Group sets TenantId to
            // null, including on update, so updating with an empty Group detaches the tenant.
            if (setting.Network.ResourcePoolType == ResourcePoolType.Dedicated) {
                string tenantId = null;
                if (req.Group.IsNotBlank()) {
                    var logic = LogicFactory.Get<ZenvoNor.WebConnector.Logics.IGroupLogic>();
                    var group = logic.GetTenant(req.Group);
                    tenantId = group.TenantId;
                }
                if (isCreate) {
                    Logger.Info("Tenant Id: {0} ({1})", tenantId, req.Group);
                } else {
                    Logger.Info("Tenant Id: {0} => {1} ({2})", setting.Network.TenantId, tenantId, req.Group);
                }
                setting.Network.TenantId = tenantId;
            } else if (req.Group.IsNotBlank()) {
                Logger.Warn("Ignore Group parameter because Scope is Public: Group={0}, Scope={1}", req.Group, req.Scope);
            }

            // A rename happens only on update and only when the name differs. The new name is
            // checked against the cached settings, so a name already in use raises a conflict.
            if (!isCreate && req.Name.IsNotBlank() && req.Name != setting.Network.Name) {
                if (FindNetworkSettingByName(req.Name) != null)
                    throw new HttpNetworkSettingConflictException(req.Name);

                setting.Network.Name = req.Name;
            }

            // The VLAN definitions are rebuilt from PortGroup; CreateVlanDefinitionsFromWebModel
            // returns null when PortGroup is absent.
            setting.VlanDefinitions.SetItems(CreateVlanDefinitionsFromWebModel(setting, req.PortGroup, ver));
            // ApiVersion is compared by its numeric value. From 20140410 only the IPAddressPools
            // list is read: the singular field alone is rejected, and when both are sent the
            // singular one is ignored.
            if (20140410 <= (int)ver) {
                if (req.IPAddressPool != null && req.IPAddressPools.IsEmpty()) {
                    throw new HttpInvalidNetworkSettingException("IPAddressPool is obsolete, use IPAddressPools instead.");
                }
                setting.IpAddressPools.SetItems(CreateIpAddressPoolsFromWebModel(setting, req.IPAddressPools, ver));
            } else {
                // Before 20140410 only the singular IPAddressPool is read: the list alone is
                // rejected, and when both are sent the list is ignored.
                if (req.IPAddressPool == null && req.IPAddressPools.IsNotEmpty()) {
                    throw new HttpInvalidNetworkSettingException("IPAddressPools is not supported on this version, use IPAddressPool instead.");
                }
                setting.IpAddressPools.SetItems(CreateIpAddressPoolsFromWebModel(setting, req.IPAddressPool, ver));
            }

            // Versions before 20130406 leave FirewallSettings exactly as they were.
            if (20130406 <= (int)ver)
                setting.FirewallSettings.SetItems(CreateFirewallSettingsFromWebModel(setting, req.FirewallSetting));

            return setting;
        }


        /// <summary>
        /// Returns a one-element array, or null when the request has no port group. An existing
        /// definition with the same name is reused, which keeps its identity on update; a changed
        /// port-group name produces a new definition instead.
        /// </summary>
        internal VlanDefinition[] CreateVlanDefinitionsFromWebModel(NetworkSetting setting, PortGroupDetail_v20131013 req, ApiVersion ver)
        {
            if (req == null)
                return null;

            VlanDefinition def = null;
            if (setting.VlanDefinitions.IsNotEmpty())
                def = setting.VlanDefinitions.FirstOrDefault(e => e.Name == req.Name);

            if (def == null)
                def = new VlanDefinition();
            def.NetworkId = setting.Network.Identifier;
            def.Name = req.Name;
            def.SwitchName = req.Switch;
            // Defaults to a virtual switch. Before 20131013 the request's SwitchType is never
            // read, so the switch is always treated as virtual and sw stays null.
            def.SwitchType = NetworkDeviceType.VirtualSwitch;
            var switchType = WebSwitchType.VirtualSwitch;
            NetworkDevice sw = null;

            if (20131013 <= (int)ver) {
                switchType = req.SwitchType.ToEnum<WebSwitchType>("PortGroup.SwitchType");
                // For a physical or distributed switch, the switch must exist, or GetSwitch
                // throws. If a port group of that name already exists on it, its VLAN settings are
                // copied and the request's VLANID is ignored.
                if (switchType == WebSwitchType.PhysicalSwitch || switchType == WebSwitchType.DistributedVirtualSwitch) {
                    sw = GetSwitch(req.Switch, switchType);
                    def.SwitchType = sw.Type;
                    var pg = FindPortGroup(sw, req.Name);
                    if (pg != null) {
                        Logger.Info("Use existing VLAN definition: {0} (VLAN: type={1}, primary={2}, secondary={3})", pg.Name, pg.Type, pg.VlanId, pg.SecondaryId);
                        def.Type = pg.Type;
                        def.PrimaryId = pg.VlanId;
                        def.SecondaryId = pg.SecondaryId;
                        def.PortGroupType = pg.PortGroupType;
                        return new[] { def };
                    }
                }
            }

            // Virtual and distributed switches get a VM-facing port-group type. A physical switch
            // with no existing port group keeps whatever PortGroupType the definition already had.
            if (def.SwitchType == NetworkDeviceType.VirtualSwitch || def.SwitchType == NetworkDeviceType.DistributedVirtualSwitch) {
                def.PortGroupType = NetworkType.VirtualPortGroup | NetworkType.VirtualMachine;
            }

            // A distributed switch is checked with ValidateVLANID and a virtual switch with
            // ValidateSingleVLANID. Other switch types are not validated here, and a blank VLANID
            // is not validated at all.
            if (req.VLANID.IsNotBlank()) {
                if (def.SwitchType == NetworkDeviceType.DistributedVirtualSwitch)
                    BaseValidator.ValidateVLANID(req.VLANID, "PortGroup.VLANID");
                else if (def.SwitchType == NetworkDeviceType.VirtualSwitch)
                    BaseValidator.ValidateSingleVLANID(req.VLANID, "PortGroup.VLANID");
            }

            // On the virtual-switch path sw is null, so a "primary,secondary" value ends in the
            // "DistributedVirtualSwitch not specified" error inside SetVlanId.
            SetVlanId(sw, def, req.VLANID);
            return new[] { def };
        }


        /// <summary>
        /// Rejects two pools with the same IP version before any conversion. For example, two IPv4
        /// entries throw "Duplicated IPAddressPools: IPVersion=IPv4". Returns null for an empty
        /// list, or when every entry converts to null.
        /// </summary>
        internal IpAddressPool[] CreateIpAddressPoolsFromWebModel(NetworkSetting setting, IPAddressPools_v20131013 reqs, ApiVersion ver) {
            if (reqs.IsEmpty())
                return null;


            // Used only as a set of the IP versions seen so far; the bool values carry no meaning.
            var indexes = new Dictionary<IpVersionType, bool>();
            foreach (var req in reqs) {
                var ipVer = req.IPVersion.ToEnum<IpVersionType>("IPAddressPools.IPVersion");
                if (indexes.ContainsKey(ipVer))
                    throw new HttpInvalidNetworkSettingException(string.Format("Duplicated IPAddressPools: IPVersion={0}", ipVer));
                indexes[ipVer] = true;
            }

            var pools = reqs.Select(e => CreateIpAddressPoolFromWebModel("IPAddressPools", setting, e, ver)).Where(e => e != null).ToArray();
            if (pools.IsEmpty())
                return null;

            return pools;
        }

        /// <summary>
        /// Older single-pool form: wraps the one converted pool in an array, or returns null when
        /// the request has none.
        /// </summary>
        internal IpAddressPool[] CreateIpAddressPoolsFromWebModel(NetworkSetting setting, IPAddressPool_v20131013 req, ApiVersion ver)
        {
            var pool = CreateIpAddressPoolFromWebModel("IPAddressPool", setting, req, ver);
            if (pool == null)
                return null;

            return new[] { pool };
        }


        /// <summary>
        /// Returns null for a missing request. Reuses the setting's existing pool of the same IP
        /// version, so an update changes that pool rather than adding another. Error messages name
        /// the field under parentJsonKey.
        /// </summary>
        internal IpAddressPool CreateIpAddressPoolFromWebModel(string parentJsonKey, NetworkSetting setting, IPAddressPool_v20131013 req, ApiVersion ver)
        {
            if (req == null)
                return null;

            var ipVer = IpVersionType.IPv4;
            // Before 20131013, IPVersion is not read and every pool is IPv4.
            if (20131013 <= (int)ver)
                ipVer = req.IPVersion.ToEnum<IpVersionType>(parentJsonKey + ".IPVersion");

            IpAddressPool pool = null;
            if (setting.IpAddressPools.IsNotEmpty())
                pool = setting.IpAddressPools.FirstOrDefault(e => e.IpVersion == ipVer);

            if (pool == null)
                pool = new IpAddressPool();

            pool.IpVersion = ipVer;

            // Older versions set only the subnet mask and never set Name. Newer ones use a mask
            // for IPv4 and a prefix length for IPv6, which must be within 0 to 128; an IPv6
            // request's SubnetMask is not read.
            if ((int)ver < 20131013) {
                pool.SubnetMask = req.SubnetMask.ToIPAddress(parentJsonKey + ".SubnetMask");
            } else {
                pool.Name = req.Name;
                if (pool.IpVersion == IpVersionType.IPv4) {
                    pool.SubnetMask = req.SubnetMask.ToIPAddress(parentJsonKey + ".SubnetMask", pool.IpVersion);
                } else {
                    pool.SubnetPrefixLength = req.SubnetPrefixLength;
                    BaseValidator.ValidateRange(pool.SubnetPrefixLength, parentJsonKey + ".SubnetPrefixLength", 0, 128);
                }
            }

            pool.NetworkId = setting.Network.Identifier;
            pool.Gateway = req.DefaultGateway.SafeToIPAddress(parentJsonKey + ".DefaultGateway", pool.IpVersion);
            // The pool's ranges are rebuilt from the request, and existing ranges are reused by
            // name.
            pool.IpAddressRanges = CreateIpAddressRangesFromWebModel(setting, pool, req.Ranges);
            return pool;
        }


        /// <summary>
        /// Returns null for no ranges, which replaces the pool's ranges with null. Existing ranges
        /// are matched by name; ToDictionary throws if the pool already holds two ranges with the
        /// same name.
        /// </summary>
        internal IpAddressRange[] CreateIpAddressRangesFromWebModel(NetworkSetting setting, IpAddressPool pool, IPAddressRanges_v20121020 reqRanges)
        {
            if (reqRanges.IsEmpty())
                return null;

            // 更新用
            Dictionary<string, IpAddressRange> exists = null;
            if (pool.IpAddressRanges.IsNotEmpty())
                exists = pool.IpAddressRanges.ToDictionary(e => e.Name);
            else
                exists = new Dictionary<string, IpAddressRange>();

            var ranges = new List<IpAddressRange>();
            foreach (var req in reqRanges) {
                var range = exists.SafeGetValue(req.Name) ?? new IpAddressRange();
                // Range type: Enable by default, Enable|Monitoring when ManagementLan is set, and
                // None when ExcludedAddress is set, which overrides ManagementLan. For example,
                // ManagementLan=true with ExcludedAddress=true gives None.
                var type = IpAddressRangeType.Enable;
                if (req.ManagementLan)
                    type = IpAddressRangeType.Enable | IpAddressRangeType.Monitoring;
                if (req.ExcludedAddress)
                    type = IpAddressRangeType.None;

                range.Type = type;
                range.Name = req.Name;
                range.StartAddress = req.StartAddress.SafeToIPAddress("IPAddressPool.Ranges.StartAddress", pool.IpVersion);
                range.EndAddress = req.EndAddress.SafeToIPAddress("IPAddressPool.Ranges.EndAddress", pool.IpVersion);

                // Public start and end addresses are kept only for enabled IPv4 ranges. Otherwise
                // they are cleared, and any values sent are only traced.
                if (type.IsSet(IpAddressRangeType.Enable) && pool.IpVersion.IsIPv4()) {
                    range.PublicStartAddress = req.PublicStartAddress.SafeToIPAddress("IPAddressPool.Ranges.PublicStartAddress", pool.IpVersion);
                    range.PublicEndAddress = req.PublicEndAddress.SafeToIPAddress("IPAddressPool.Ranges.PublicEndAddress", pool.IpVersion);
                } else {
                    if (req.PublicStartAddress.IsNotBlank() || req.PublicEndAddress.IsNotBlank()) {
                        Logger.Trace("Ignore public start/end address: start={0}, end={1}, type=[{2}], ipver={3}", req.PublicStartAddress, req.PublicEndAddress, type, pool.IpVersion);
                    }
                    range.PublicStartAddress = null;
                    range.PublicEndAddress = null;
                }

                // IPv6 ranges lose the Monitoring flag. For example, an IPv6 range with
                // ManagementLan=true ends up as Enable alone.
                if (pool.IpVersion.IsIPv6() && range.Type.IsSet(IpAddressRangeType.Monitoring)) {
                    Logger.Trace("Ignore ManagementLan=true flag because IP version is v6: name={0}", range.Name);
                    range.Type &= ~IpAddressRangeType.Monitoring;
                }

                ranges.Add(range);
            }

            return ranges.ToArray();
        }

        /// <summary>
        /// Turns each rule into its own FirewallProfile holding one packet-filtering profile,
        /// numbered from 1 in request order: three rules give Numbers 1, 2 and 3. Returns null for
        /// no rules.
        /// </summary>
        internal FirewallProfile[] CreatePacketFilteringRulesFromWebModel(PacketFilteringRules rules)
        {
            if (rules.IsEmpty())
                return null;

            var firewalls = new List<FirewallProfile>();
            var no = 0;
            ProtocolType protocol;
            PacketFilteringProfile packet;
            FirewallProfile firewall;
            foreach (var rule in rules) {
                protocol = rule.Protocol.ToEnum<ProtocolType>("FirewallSetting.PacketFilteringRules.Protocol");
                LogicalNetworkValidator.ValidateFirewallSettingIPAddressIfNotBlank(rule.DestinationIPAddress, "FirewallSetting.PacketFilteringRules.DestinationIPAddress");
                LogicalNetworkValidator.ValidateFirewallSettingIPAddressIfNotBlank(rule.SourceIPAddress, "FirewallSetting.PacketFilteringRules.SourceIPAddress");
                // Port validation is skipped for All and Icmp. Ports are copied only when the
                // protocol is a transport-layer one; otherwise they keep the profile's defaults.
                if (protocol != ProtocolType.All && protocol != ProtocolType.Icmp) {
                    BaseValidator.ValidatePortIfNotZero(rule.DestinationPort, "FirewallSetting.PacketFilteringRules.DestinationPort");
                    BaseValidator.ValidatePortIfNotZero(rule.SourcePort, "FirewallSetting.PacketFilteringRules.SourcePort");
                }
                packet = new PacketFilteringProfile {
                    Protocol = protocol,
                    Handling = rule.Action.ToEnum<TrafficHandlingType>("FirewallSetting.PacketFilteringRules.Action"),
                    DestinationIpAddress = rule.DestinationIPAddress,
                    SourceIpAddress = rule.SourceIPAddress,
                };
                if (packet.Protocol.IsTransportLayer()) {
                    packet.DestinationPort = rule.DestinationPort;
                    packet.SourcePort = rule.SourcePort;
                }

                firewall = new FirewallProfile {
                    DirectFlag = true,
                    Number = no + 1,
                };
                firewall.PacketFilteringProfiles.Add(packet);

                firewalls.Add(firewall);
                no += 1;
            }

            return firewalls.ToArray();
        }


        /// <summary>
        /// Deleting an unknown name only logs and returns, so repeating a delete is harmless. The
        /// lookup uses the cached settings, so a network created elsewhere after the cache was
        /// loaded is not found until the cache is reset.
        /// </summary>
        public void DeleteLogicalNetwork(string logicalNetwork)
        {
            var setting = FindNetworkSettingByName(logicalNetwork);
            if (setting == null || setting.Network == null) {
                Logger.Info("LogicalNetwork not found: {0} (already deleted?)", logicalNetwork);
                return;
            }

            Logger.Info("Delete LogicalNetwork: {0} (Id: {1})", setting.Network.Name, setting.Network.Identifier);
            Client.DeleteNetwork(new[] { setting.Network.Identifier });
            NetworkSettings = null;
        }


        /// <summary>
        /// Throwing form of FindSwitch for a switch searched among all network devices.
        /// </summary>
        public NetworkDevice GetSwitch(string switchName, WebSwitchType switchType)
        {
            var sw = FindSwitch(switchName, switchType);
            if (sw == null)
                throw new HttpNetworkSwitchNotFoundException(switchName, switchType);

            return sw;
        }

        /// <summary>
        /// Throwing form of FindSwitch for a switch searched as seen from one VM server.
        /// </summary>
        public NetworkDevice GetSwitch(Machine vms, string switchName, WebSwitchType switchType)
        {
            var sw = FindSwitch(vms, switchName, switchType);
            if (sw == null)
                throw new HttpNetworkSwitchNotFoundException(switchName, switchType);

            return sw;
        }


        /// <summary>
        /// The switch of that name among the devices of the switch type's kinds; null when none.
        /// </summary>
        internal NetworkDevice FindSwitch(string switchName, WebSwitchType switchType)
        {
            // A null device list from Client counts as empty. The name must match exactly, and the
            // device type must be one of the kinds the web switch type maps to.
            var types = switchType.ToNetworkDeviceTypes();
            return (Client.EnumerateNetworkDevice() ?? new NetworkDeviceCollection())
                .FirstOrDefault(e => e.Name == switchName && types.Contains(e.Type));
        }

        /// <summary>
        /// The switch of that name that the VM server sees (its virtual switches, the distributed
        /// switches of its datacenter), or a physical switch; null when none.
        /// </summary>
        internal NetworkDevice FindSwitch(Machine vms, string switchName, WebSwitchType switchType)
        {
            if (switchType == WebSwitchType.PhysicalSwitch)
            {
                return FindSwitch(switchName, switchType);
            }
            var types = switchType.ToNetworkDeviceTypes();
            var sw = (Client.EnumerateVirtualSwitchByVMServerId(vms.Identifier) ?? new NetworkDevice[0])
                .FirstOrDefault(e => e.Name == switchName && types.Contains(e.Type));
            // Only a distributed switch falls back to the global device list. A virtual switch
            // missing from the VM server gives null.
            if (sw == null && switchType == WebSwitchType.DistributedVirtualSwitch)
            {
                sw = FindSwitch(switchName, switchType);
            }
            return sw;
        }

        /// <summary>
        /// Exact name match among the VLANs Client reports for the switch; the first one found is
        /// returned, or null when none matches.
        /// </summary>
        public DeviceVlan FindPortGroup(NetworkDevice sw, string portGroupName)
        {
            return (Client.EnumerateVLANBySwitchId(sw.Identifier) ?? new DeviceVlanCollection())
                .FirstOrDefault(e => e.Name == portGroupName);
        }

        /// <summary>
        /// Switches are listed in name order, each with the NICs found on its ports.
        /// </summary>
        public Models.Common.v20121020.VirtualSwitchDetails EnumerateVirtualSwitches(Machine vms)
        {
            var r = new Models.Common.v20121020.VirtualSwitchDetails();
            foreach (var sw in (Client.EnumerateVirtualSwitchByVMServerId(vms.Identifier) ?? new NetworkDevice[0]).OrderBy(e => e.Name))
            {
                // The switch's NICs are the VM server's NIC parts connected to its ports.
                var nics = new Models.Common.v20121020.NICs();
                // (the connector lists the ports of physical switches only; a VM server's virtual switch gives none)
                var ports = sw.Type == NetworkDeviceType.Switch || sw.Type == NetworkDeviceType.SwitchBlade ? Client.EnumeratePortDetailByNetworkDeviceId(sw.Identifier) : null;
                foreach (var port in ports ?? new PortDetail[0])
                {
                    // Ports with no attached part, or with a part that is not a NIC, are skipped.
                    if (port.Parts == null || port.Parts.Type != PartsType.Nic) continue;
                    nics.Add(new Models.Common.v20121020.NIC { Address = port.Parts.Address, Adapter = port.Parts.Name });
                }
                r.Add(new Models.Common.v20121020.VirtualSwitchDetail
                {
                    Name = sw.Name,
                    Type = sw.Type.ToWebSwitchType().ToString(),
                    NICs = nics,
                });
            }
            return r;
        }

        /// <summary>
        /// Throwing form of FindPortGroup; the exception reports the switch name and type.
        /// </summary>
        public DeviceVlan GetPortGroup(NetworkDevice sw, string portGroupName)
        {
            var pg = FindPortGroup(sw, portGroupName);
            if (pg == null)
                throw new HttpPortGroupNotFoundException(sw.Name, sw.Type, portGroupName);

            return pg;
        }


        /// <summary>
        /// The VLANID text decides the type. Blank gives None with IDs 0/0. "100" gives Vlan with
        /// primary 100. "100,101" gives Private 100/101, but only on a distributed switch where
        /// that private VLAN already exists. Three or more parts, such as "1,2,3", are rejected.
        /// </summary>
        public void SetVlanId(NetworkDevice sw, VlanDefinition vlan, string vlanId)
        {
            var ids = ParseVlanId(vlanId);
            switch (ids.Length) {
            case 2:
                if (sw == null)
                    throw new HttpInvalidArgumentException("DistributedVirtualSwitch not specified");
                if (sw.Type != NetworkDeviceType.DistributedVirtualSwitch)
                    throw new HttpInvalidSwitchTypeException(NetworkDeviceType.DistributedVirtualSwitch, sw.Type);
                // Called only so that a pair not defined on the switch throws; the returned
                // private VLAN is not used.
                GetPrivateVlan(sw, ids[0], ids[1]);
                vlan.Type = VlanType.Private;
                vlan.PrimaryId = ids[0];
                vlan.SecondaryId = ids[1];
                break;

            case 1:
                vlan.Type = VlanType.Vlan;
                vlan.PrimaryId = ids[0];
                vlan.SecondaryId = 0;
                break;

            case 0:
                vlan.Type = VlanType.None;
                vlan.PrimaryId = 0;
                vlan.SecondaryId = 0;
                break;

            default:
                throw new HttpInvalidArgumentException(string.Format("Invalid VLANID format: {0}", vlanId));
            }
        }

        /// <summary>
        /// Parses through a temporary VlanDefinition and copies the type and IDs onto the
        /// DeviceVlan, so both model types follow the same rules.
        /// </summary>
        public void SetVlanId(NetworkDevice sw, DeviceVlan vlan, string vlanId)
        {
            var def = new VlanDefinition();
            SetVlanId(sw, def, vlanId);
            vlan.Type = def.Type;
            vlan.VlanId = def.PrimaryId;
            vlan.SecondaryId = def.SecondaryId;
        }

        /// <summary>
        /// Blank text gives an empty array. Otherwise the text is split on commas and each part is
        /// converted with ToInt32. The array length tells SetVlanId which case applies.
        /// </summary>
        int[] ParseVlanId(string vlanid)
        {
            if (vlanid.IsBlank())
                return new int[0];

            if (vlanid.Contains(",")) {
                var tmp = vlanid.Split(',');
                return tmp.Select(e => e.ToInt32(10)).ToArray();
            }

            return new[] { vlanid.ToInt32(10) };
        }


        /// <summary>
        /// Reads straight from Client every time; callers that want caching go through
        /// NetworkSettings.
        /// </summary>
        internal NetworkSetting[] EnumerateNetworkSetting()
        {
            return Client.EnumerateNetworkSetting();
        }

        /// <summary>
        /// Reads settings fresh from Client and does not use or fill the NetworkSettings cache.
        /// Every converter result must have runtime type E, or the cast throws.
        /// </summary>
        internal T EnumerateLogicalNetworkInternal<T, E>(LogicalNetworkLogic_v20120304 conv)
            where T : List<E>, new()
            where E : LogicalNetworkBase_v20120304
        {
            using (var session = Cmdb.Default.GetTransaction()) {
                // Every logical network, by name; settings without a Network are skipped.
                return (EnumerateNetworkSetting() ?? new NetworkSetting[0])
                    .Where(e => e.Network != null)
                    .OrderBy(e => e.Network.Name)
                    .Select(e => (E)(object)conv.CreateLogicalNetworkFromCmdbModel(session, e))
                    .ToCollection<T, E>();
            }
        }

        internal IEnumerable<VlanDetail> EnumerateVlanDetailByVMS(Transaction session, Machine vms)
        {
            // A null result from Client is returned as an empty sequence.
            return Client.EnumerateVlanDetailByVMServerId(vms.Identifier) ?? new VlanDetail[0];
        }

        /// <summary>
        /// The logical network's firewall setting from the request: the existing setting is kept
        /// and updated; a request without one removes it.
        /// </summary>
        internal ZenvoNor.Model.FirewallSetting[] CreateFirewallSettingsFromWebModel(NetworkSetting setting, Models.Common.v20130406.FirewallSetting req)
        {
            if (req == null)
                return null;

            // Only the first existing firewall setting is reused, so its identity survives an
            // update. The setting is always enabled, and its rules are replaced by the request's
            // rules.
            var firewall = setting.FirewallSettings.FirstOrDefault() ?? new ZenvoNor.Model.FirewallSetting();
            firewall.NetworkId = setting.Network.Identifier;
            firewall.EnableFlag = true;
            firewall.FirewallName = req.Firewall;
            firewall.AddressTranslationFlag = req.AddressTranslation;
            firewall.FirewallProfiles.SetItems(CreatePacketFilteringRulesFromWebModel(req.PacketFilteringRules));
            return new[] { firewall };
        }

        /// <summary>
        /// Both IDs must match. A null list from Client counts as empty, and the result is null
        /// when no pair matches.
        /// </summary>
        internal PrivateVlan FindPrivateVlan(NetworkDevice sw, int primaryId, int secondaryId)
        {
            return (Client.EnumeratePrivateVlanBydvSwitchId(sw.Identifier) ?? new PrivateVlan[0])
                .FirstOrDefault(e => e.PrimaryId == primaryId && e.SecondaryId == secondaryId);
        }

        /// <summary>
        /// Throwing form of FindPrivateVlan; the exception carries the switch name and type and
        /// both IDs.
        /// </summary>
        internal PrivateVlan GetPrivateVlan(NetworkDevice sw, int primaryId, int secondaryId)
        {
            var pg = FindPrivateVlan(sw, primaryId, secondaryId);
            if (pg == null)
                throw new HttpPrivateVlanNotFoundException(sw.Name, sw.Type, primaryId, secondaryId);
            return pg;
        }
    }
}

/*
 * Builds and applies host virtual-switch changes from network profiles. The abstract base maps a
 * machine's physical-NIC profiles onto the host's physical NICs and finds which switch the request
 * should act on. It also prepares edit specs that detach those NICs from other switches, refusing
 * a detach that would leave management ports or VMs without a linked-up uplink. Subclasses for
 * adding and removing standard switches, and a base for distributed switches, expose the chosen
 * switch through TargetSwitchInfo. GetTargetObject fills the network system, network list, NIC
 * mapping and chosen switch, so it has to run before CheckTargetObject and CreateTask, which read
 * those fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// Shared base for switch operations; the switch profile goes to the base constructor and is
    /// read back as profile, whose Name and switch type decide which existing switch is chosen.
    /// </summary>
    internal abstract class VirtualSwitchConfigSpec : NetworkDeviceConfigSpec
    {
        private Machine machineModel;
        /// <summary>
        /// May be null; then no NIC mapping is built and GetPhysicalNic returns an empty array.
        /// </summary>
        private NetworkProfile[] physicalNicProfiles;
        protected HostSystem host;
        /// <summary>
        /// Snapshot of the host's network state used for every switch and NIC lookup;
        /// AddStandardVirtualSwitchConfigSpec replaces it after creating a switch.
        /// </summary>
        protected HostNetworkInfoObject netInfo;
        protected HostNetworkSystem hostNetSystem;
        protected Network[] networks;
        /// <summary>
        /// Filled in GetTargetObject; each key is a physical-NIC profile and each value a distinct
        /// host NIC, so no NIC is assigned to two profiles.
        /// </summary>
        private Dictionary<NetworkProfile, PhysicalNic> profileAndNicMapping;
        /// <summary>
        /// Every switch for which a detach spec was built during this object's life; entries are
        /// only ever added.
        /// </summary>
        private List<VirtualSwitchInfo> removedVirtualSwitch;

        internal abstract VirtualSwitchInfo TargetSwitchInfo { get; }
        /// <summary>
        /// ToArray returns a new array on each call, so callers cannot change the internal list
        /// through it.
        /// </summary>
        internal VirtualSwitchInfo[] RemovedVirtualSwitch { get { return this.removedVirtualSwitch.ToArray(); } }

        /// <summary>
        /// The mapping and removed-switch list start empty; hostNetSystem and networks stay null
        /// until GetTargetObject runs.
        /// </summary>
        internal VirtualSwitchConfigSpec(Machine machineModel, NetworkProfile switchProfile, NetworkProfile[] physicalNicProfiles
            , HostSystem host, HostNetworkInfoObject netInfo)
            : base(switchProfile)
        {
            this.machineModel = machineModel;
            this.physicalNicProfiles = physicalNicProfiles;
            this.host = host;
            this.netInfo = netInfo;
            this.profileAndNicMapping = new Dictionary<NetworkProfile, PhysicalNic>();
            this.removedVirtualSwitch = new List<VirtualSwitchInfo>();
        }

        /// <summary>
        /// Traces the host and switch profile, then each NIC profile's index and connected device
        /// when NIC profiles were given.
        /// </summary>
        protected override void PrintProfileImpl()
        {
            Logger.Out.Trace1("Host[{0}] Name[{1}] Type[{2}]", this.host.Name, this.profile.Name, this.profile.Type);
            if (this.physicalNicProfiles != null)
            {
                Array.ForEach(this.physicalNicProfiles, (NetworkProfile nicProfile) =>
                {
                    Logger.Out.Trace1("NIC[{0}] Connect[{1}]", nicProfile.IndexId, nicProfile.ConnectedDevice);
                });
            }
        }

        internal override void GetTargetModel()
        {
        }

        /// <summary>
        /// Creates the network-system proxy and network list used by the check and task methods and
        /// fills the NIC mapping from the current host snapshot.
        /// </summary>
        internal override void GetTargetObject()
        {
            this.hostNetSystem = new HostNetworkSystem(this.host.Conn, this.host.NetworkSystem);
            this.networks = this.host.GetNetworks();

            if (this.physicalNicProfiles != null)
            {
                CreateNicProfileAndNicMapping(this.machineModel, this.physicalNicProfiles, this.netInfo, this.profileAndNicMapping);
            }
        }

        /// <summary>
        /// Maps each physical-NIC profile to a host NIC, either through the machine's stored NIC
        /// parts (the part located at the profile's IndexId, then the host NIC with that part's
        /// MAC) or by position in the sorted host NIC list; IsUseIndexId picks the mode. Profiles
        /// already in output or not of physical-NIC type are skipped.
        /// </summary>
        internal static void CreateNicProfileAndNicMapping(Machine targetMachine, NetworkProfile[] physicalNicProfiles, HostNetworkInfoObject netInfo, Dictionary<NetworkProfile, PhysicalNic> output)
        {
            // Sorted in place so positional mapping and the primary check in IsUseIndexId both see
            // the same order.
            PhysicalNic[] pnics = netInfo.NetworkInfo.pnic;
            if (pnics != null)
            {
                Array.Sort(pnics, PhysicalNicObject.Compare);
            }

            List<Parts> nicParts = DbUtil.GetPartsByType(targetMachine, PartsType.PhysicalNic);
            // Parts with no address, or whose address begins with any prefix in
            // InitializeVMServer.OuiList (compared case-insensitively), are dropped before
            // matching.
            nicParts.RemoveAll((Parts target) =>
            {
                if (String.IsNullOrEmpty(target.Address))
                {
                    return true;
                }
                foreach (string oui in InitializeVMServer.OuiList)
                {
                    if (target.Address.StartsWith(oui, true, null))
                    {
                        return true;
                    }
                }
                return false;
            });

            if (IsUseIndexId(nicParts, pnics))
            {
                foreach (NetworkProfile profile in physicalNicProfiles)
                {
                    if (!output.ContainsKey(profile) && DbUtil.IsPhysicalNicType(profile))
                    {
                        // Looks up the part by the IndexId rendered as text, e.g. "2" for IndexId
                        // 2.
                        Parts p = DbUtil.FindPartsByLocation(nicParts, profile.IndexId.ToString());
                        if (p == null)
                        {
                            // A profile with no matching part stops the whole mapping; pairs added
                            // before the throw stay in output.
                            throw new OperationException(String.Format(Resource.NotFoundPhysicalNicById, profile.IndexId));
                        }

                        PhysicalNic pnic = PhysicalNicObject.FindByMacAddress(pnics, p.Address);
                        if (pnic == null)
                        {
                            throw new OperationException(String.Format(Resource.NotFoundPhysicalNicByAddress, profile.IndexId, p.Address));
                        }

                        // If two profiles resolve to the same NIC, only the first pairing is kept
                        // and the later profile stays unmapped without error.
                        if (!output.ContainsValue(pnic))
                        {
                            Logger.Out.Trace1("Index[{0}] MacAddress[{1}] Device[{2}]", profile.IndexId, pnic.mac, pnic.device);
                            output.Add(profile, pnic);
                        }
                    }
                }
            }
            else
            {
                // Positional mode: IsUseIndexId returns false only when pnics is non-null and
                // non-empty, so pnics can be indexed here.
                foreach (NetworkProfile profile in physicalNicProfiles)
                {
                    if (!output.ContainsKey(profile) && DbUtil.IsPhysicalNicType(profile))
                    {
                        // IndexId is 1-based: with 4 host NICs, IndexId 4 takes pnics[3] and
                        // IndexId 5 throws.
                        if (pnics.Length < profile.IndexId)
                        {
                            throw new OperationException(String.Format(Resource.NotFoundPhysicalNicById, profile.IndexId));
                        }

                        PhysicalNic pnic = pnics[profile.IndexId - 1];
                        if (!output.ContainsValue(pnic))
                        {
                            Logger.Out.Trace1("Index[{0}] MacAddress[{1}] Device[{2}]", profile.IndexId, pnic.mac, pnic.device);
                            output.Add(profile, pnic);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true (map through part locations) when either list is empty, when a primary
        /// part's MAC is not the first sorted host NIC, or when a non-primary part has a location.
        /// Returns false (positional) only when at least one primary part exists, every primary
        /// matches pnics[0] and no non-primary part has a location; with no primary part it returns
        /// true.
        /// </summary>
        internal static bool IsUseIndexId(List<Parts> nicParts, PhysicalNic[] pnics)
        {
            bool primary = false;
            if (nicParts == null || nicParts.Count == 0)
            {
                return true;
            }
            if (pnics == null || pnics.Length == 0)
            {
                return true;
            }

            foreach (var x in nicParts)
            {
                if (DbUtil.IsPrimary(x))
                {
                    PhysicalNic p = PhysicalNicObject.FindByMacAddress(pnics, x.Address);
                    // Compares against the first element of the sorted array; a MAC that is not
                    // found gives null, which also differs and selects location-based mapping.
                    if (p != pnics[0])
                    {
                        return true;
                    }
                    primary = true;
                }
                else if (!String.IsNullOrEmpty(x.Location))
                {
                    return true;
                }
            }
            Logger.Out.Trace1("primary = {0}.", primary);
            return !primary;
        }

        /// <summary>
        /// Walks the mapped NICs, collects each distinct switch they are attached to, and picks the
        /// one whose name equals the profile name ignoring case and whose kind (standard or
        /// distributed) matches the profile's switch type; if several match, the last one visited
        /// wins. Returns null when none matches.
        /// </summary>
        private VirtualSwitchInfo GetSameNameSwitch(out List<VirtualSwitchInfo> connectedSwitch)
        {
            VirtualSwitchInfo virtualSourceSwitch = null;
            connectedSwitch = new List<VirtualSwitchInfo>();
            foreach (KeyValuePair<NetworkProfile, PhysicalNic> x in profileAndNicMapping)
            {
                VirtualSwitchInfo s = netInfo.FindSwitchInfo(x.Value);
                if (s != null)
                {
                    var sv = s as StandardVirtualSwitchInfo;
                    if (DbUtil.IsVirtualSwitchType(profile) && sv != null && String.Compare(sv.VSwitch.name, profile.Name, true) == 0)
                    {
                        virtualSourceSwitch = sv;
                    }

                    var dv = s as DvSwitchInfo;
                    if (DbUtil.IsDistributedVirtualSwitchType(profile) && dv != null && String.Compare(dv.DvSwitch.Name, profile.Name, true) == 0)
                    {
                        virtualSourceSwitch = dv;
                    }

                    if (!connectedSwitch.Contains(s))
                    {
                        connectedSwitch.Add(s);
                    }
                }
            }
            return virtualSourceSwitch;
        }

        /// <summary>
        /// Chooses the switch in this order: a same-name connected switch of type T, else the
        /// single connected switch if it is a T, else any switch found by the profile name in the
        /// snapshot. The result may be null, meaning no such switch exists yet.
        /// </summary>
        protected void GetCandicateSwitch<T>(out T candicateSwitch, out List<VirtualSwitchInfo> connectedSwitches)
            where T : VirtualSwitchInfo
        {
            // 同名のvSwitchを取得
            candicateSwitch = GetSameNameSwitch(out connectedSwitches) as T;
            if (candicateSwitch != null)
            {
                return;
            }

            // 別名のvSwitchを操作対象にしようとした場合
            if (connectedSwitches.Count > 1)
            {
                // The NICs sit on several switches and none matches the profile name, so no one
                // switch can be chosen; an empty name is shown as empty text.
                throw new OperationException(String.Format(Resource.NotSpecifiedVirtualSwitch
                    , String.IsNullOrEmpty(this.profile.Name) ? "" : this.profile.Name));
            }
            else if (connectedSwitches.Count == 1)
            {
                // A single connected switch is taken even though its name differs from the
                // profile; if it is not a T, the name lookup below runs instead.
                candicateSwitch = connectedSwitches[0] as T;
                if (candicateSwitch != null)
                {
                    return;
                }
            }

            // 接続していないvSwitchを操作対象にしようとした場合
            candicateSwitch = netInfo.FindSwitchInfo(this.profile.Name) as T;
        }

        /// <summary>
        /// Order follows the dictionary's enumeration; empty when no NIC profiles were mapped.
        /// </summary>
        protected PhysicalNic[] GetPhysicalNic()
        {
            List<PhysicalNic> nics = new List<PhysicalNic>();
            foreach (KeyValuePair<NetworkProfile, PhysicalNic> x in profileAndNicMapping)
            {
                nics.Add(x.Value);
            }
            return nics.ToArray();
        }

        /// <summary>
        /// Returns true if at least one named device exists in the snapshot and reports link up,
        /// and false for an empty list. The registry value defaults to 1, which keeps the check on.
        /// </summary>
        private bool CheckPhysicalNicIsLinkUp(string[] deviceNames)
        {
            // レジストリから強制的にLinkUpチェックを無効にできるように変更
            if (RegistryUtility.TryGetDword("EnableCheckLinkUp", 1) == 0)
            {
                return true;
            }

            foreach (string d in deviceNames)
            {
                PhysicalNic pnic = PhysicalNicObject.FindByDevice(this.netInfo.NetworkInfo, d);
                if (pnic != null && PhysicalNicObject.IsLinkUp(pnic))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns distributed-switch uplink specs into device names, skipping specs with no device,
        /// so a list of only empty specs fails unless the check is turned off.
        /// </summary>
        private bool CheckPhysicalNicIsLinkUp(DistributedVirtualSwitchHostMemberPnicSpec[] specs)
        {
            List<string> deviceNames = new List<string>();
            foreach (DistributedVirtualSwitchHostMemberPnicSpec spec in specs)
            {
                if (!String.IsNullOrEmpty(spec.pnicDevice))
                {
                    deviceNames.Add(spec.pnicDevice);
                }
            }
            return this.CheckPhysicalNicIsLinkUp(deviceNames.ToArray());
        }

        /// <summary>
        /// Builds one network config that removes each mapped NIC from whatever switch now holds
        /// it, leaving NICs already on specifiedSwInfo alone. Standard switches go to vswitch and
        /// distributed ones to proxySwitch, each null instead of empty when nothing applies. The
        /// per-switch builders throw if a detach would strand management ports or VMs.
        /// </summary>
        protected HostNetworkConfig CreateDisconnectAllConnctedPhysicalNicSpec(VirtualSwitchInfo specifiedSwInfo)
        {
            // 切り替え前のvSwitchの取得(もし、切り替え前のvSwitchが無い場合はnullになる)
            Dictionary<VirtualSwitchInfo, List<PhysicalNic>> connectedPnicSw = new Dictionary<VirtualSwitchInfo, List<PhysicalNic>>();
            foreach (PhysicalNic pnic in this.GetPhysicalNic())
            {
                VirtualSwitchInfo oldSwitch = netInfo.FindSwitchInfo(pnic);
                // NICs on no switch, or already on the target, need no detach.
                if (oldSwitch != null && oldSwitch != specifiedSwInfo)
                {
                    if (!connectedPnicSw.ContainsKey(oldSwitch))
                    {
                        connectedPnicSw[oldSwitch] = new List<PhysicalNic>();
                    }
                    connectedPnicSw[oldSwitch].Add(pnic);
                }
            }

            // 切り替え前のvSwitchの設定
            List<HostVirtualSwitchConfig> switchConfig = new List<HostVirtualSwitchConfig>();
            List<HostProxySwitchConfig> dvSwitchConfig = new List<HostProxySwitchConfig>();
            foreach (var x in connectedPnicSw)
            {
                List<PhysicalNic> disconnectNics = connectedPnicSw[x.Key];
                if (disconnectNics.Count < 1)
                {
                    continue;
                }

                // Each switch info is handled as standard or distributed, and each kind gets its
                // own spec type.
                var sw = x.Key as StandardVirtualSwitchInfo;
                if (sw != null)
                {
                    CreateDisconnectStandardVirtualSwitch(sw, disconnectNics.ToArray(), ref switchConfig);
                }

                var dv = x.Key as DvSwitchInfo;
                if (dv != null)
                {
                    CreateDisconnectDistributedVirtualSwitch(dv, disconnectNics.ToArray(), ref dvSwitchConfig);
                }
            }

            return new HostNetworkConfig()
            {
                vswitch = switchConfig.Count != 0 ? switchConfig.ToArray() : null,
                proxySwitch = dvSwitchConfig.Count != 0 ? dvSwitchConfig.ToArray() : null,
            };
        }

        /// <summary>
        /// Builds an edit spec for a standard switch with removePnics taken out and checks what
        /// would remain: a switch carrying console or VMkernel ports, or any port group with VMs on
        /// this host, must keep at least one bridged NIC that is up. A null edit spec adds and
        /// records nothing.
        /// </summary>
        private void CreateDisconnectStandardVirtualSwitch(StandardVirtualSwitchInfo swInfo, PhysicalNic[] removePnics
            , ref List<HostVirtualSwitchConfig> switchConfig)
        {
            HostVirtualSwitchConfig sw = HostVirtualSwitchObject.CreateEditConfigSpec(swInfo.VSwitch, null, removePnics);
            if (sw == null)
            {
                return;
            }

            // 仮想スイッチのポートグループに管理ポートがあった場合
            if (HostVirtualSwitchObject.HasConsoleAndVmkPort(this.netInfo.NetworkInfo, swInfo.VSwitch))
            {
                // The bridge comes from the edited spec, so these checks see the NICs left after
                // removal, not the current ones.
                HostVirtualSwitchBondBridge bridge = sw.spec.bridge as HostVirtualSwitchBondBridge;
                if (bridge == null || bridge.nicDevice == null || bridge.nicDevice.Length == 0)
                {
                    // 管理ポートがある場合は、物理NICが必要(物理NICが無い場合は例外)
                    throw new OperationException(String.Format(Resource.ManagementPortNeedPhysicalNic, swInfo.VSwitch.name));
                }

                if (!this.CheckPhysicalNicIsLinkUp(bridge.nicDevice))
                {
                    throw new OperationException(String.Format(Resource.ManagementPortNeedPhysicalNic, swInfo.VSwitch.name));
                }
            }

            // 仮想スイッチのポートグループにPort Group内の仮想マシンがいる場合
            foreach (HostPortGroup group in swInfo.Portgroups)
            {
                // Console and VMkernel port groups were covered by the check above and are not
                // matched to VM networks.
                if (HostPortGroupObject.IsConsoleAndVmkPort(group))
                {
                    continue;
                }

                // Port groups are matched to host networks by name, ignoring case; a port group
                // with no network is an error rather than treated as empty.
                Network n = Array.Find(this.networks, (Network target) =>
                {
                    return String.Compare(target.Name, group.spec.name, true) == 0;
                });
                if (n == null)
                {
                    throw new OperationException(String.Format(Resource.PortgroupNotFoundWithName, group.spec.name));
                }

                // Checks the network against this host's VM list; any hit means the switch still
                // serves VMs and needs an uplink.
                IEnumerable<ManagedObjectReference> vms = n.HasVirtualMachine(this.host.VM);
                if (vms.Count() != 0)
                {
                    // 仮想マシンがいる場合は、物理NICが必要(物理NICが無い場合は例外)
                    HostVirtualSwitchBondBridge bridge = sw.spec.bridge as HostVirtualSwitchBondBridge;
                    if (bridge == null || bridge.nicDevice == null || bridge.nicDevice.Length == 0)
                    {
                        throw new OperationException(String.Format(Resource.VirtualMachineNeedPhysicalNic, swInfo.VSwitch.name));
                    }

                    if (!this.CheckPhysicalNicIsLinkUp(bridge.nicDevice))
                    {
                        throw new OperationException(String.Format(Resource.VirtualMachineNeedPhysicalNic, swInfo.VSwitch.name));
                    }
                }
            }

            // Both lists change only after every check has passed, so a throw leaves them
            // untouched for this switch.
            switchConfig.Add(sw);
            removedVirtualSwitch.Add(swInfo);
        }

        /// <summary>
        /// Distributed-switch counterpart: edits this host's proxy switch for the DvSwitch to
        /// remove removePnics, then requires a remaining linked-up uplink for any port group typed
        /// as management or VMkernel and for any port group with VMs on this host. If the host has
        /// no proxy switch for it, or the edit spec is null, it returns without change.
        /// </summary>
        private void CreateDisconnectDistributedVirtualSwitch(DvSwitchInfo swInfo, PhysicalNic[] removePnics
            , ref List<HostProxySwitchConfig> switchConfig)
        {
            HostProxySwitch proxySwitch = HostProxySwitchObject.GetHostProxySwitch(this.netInfo.NetworkInfo, swInfo.DvSwitch);
            if (proxySwitch == null)
            {
                return;
            }

            // Uses UplinkPortgroups[0], so the switch info needs at least one uplink port group.
            HostProxySwitchConfig sw = HostProxySwitchObject.CreateEditConfigSpec(proxySwitch, swInfo.UplinkPortgroups[0], null, removePnics);
            if (sw == null)
            {
                return;
            }

            // 分散仮想スイッチのポートグループに管理ポートがあった場合
            foreach (DistributedVirtualPortgroup group in swInfo.Portgroups)
            {
                NetworkType networkType = VMwareDeviceVlan.ConvertNetworkType(group
                    , swInfo.ConsoleVnics, swInfo.Vnics, swInfo.DvSwitch);
                // NetworkType is tested as a flag set; a port group with either the Management or
                // the VmKernel bit counts, whatever other bits it has.
                if ((networkType & (NetworkType.Management | NetworkType.VmKernel)) != 0)
                {
                    // The backing comes from the edited spec, so it lists the uplinks left after
                    // removal.
                    DistributedVirtualSwitchHostMemberPnicBacking pnicBacking = sw.spec.backing as DistributedVirtualSwitchHostMemberPnicBacking;
                    if (pnicBacking == null || pnicBacking.pnicSpec == null || pnicBacking.pnicSpec.Length == 0)
                    {
                        // 管理ポート(コンソール/VMkernel)がある場合は、物理NICが必要(物理NICが無い場合は例外)
                        throw new OperationException(String.Format(Resource.ManagementPortNeedPhysicalNic, swInfo.DvSwitch.Name));
                    }

                    if (!this.CheckPhysicalNicIsLinkUp(pnicBacking.pnicSpec))
                    {
                        throw new OperationException(String.Format(Resource.ManagementPortNeedPhysicalNic, swInfo.DvSwitch.Name));
                    }
                }

                // 仮想スイッチのポートグループにPort Group内の仮想マシンがいる場合
                IEnumerable<ManagedObjectReference> vms = group.HasVirtualMachine(this.host.VM);
                if (vms.Count() != 0)
                {
                    // 仮想マシンがいる場合は、物理NICが必要(物理NICが無い場合は例外)
                    DistributedVirtualSwitchHostMemberPnicBacking pnicBacking = sw.spec.backing as DistributedVirtualSwitchHostMemberPnicBacking;
                    if (pnicBacking == null || pnicBacking.pnicSpec == null || pnicBacking.pnicSpec.Length == 0)
                    {
                        throw new OperationException(String.Format(Resource.VirtualMachineNeedPhysicalNic, swInfo.DvSwitch.Name));
                    }

                    if (!this.CheckPhysicalNicIsLinkUp(pnicBacking.pnicSpec))
                    {
                        throw new OperationException(String.Format(Resource.VirtualMachineNeedPhysicalNic, swInfo.DvSwitch.Name));
                    }
                }
            }

            switchConfig.Add(sw);
            removedVirtualSwitch.Add(swInfo);
        }
    }

    /// <summary>
    /// Standard-switch base: holds the chosen standard switch, which each subclass's
    /// GetTargetObject fills.
    /// </summary>
    internal abstract class StandardVirtualSwitchConfigSpec : VirtualSwitchConfigSpec
    {
        protected StandardVirtualSwitchInfo svSwInfo;

        internal override VirtualSwitchInfo TargetSwitchInfo
        {
            get
            {
                return this.svSwInfo;
            }
        }

        internal StandardVirtualSwitchConfigSpec(Machine machineModel, NetworkProfile switchProfile, NetworkProfile[] physicalNicProfiles
            , HostSystem host, HostNetworkInfoObject netInfo)
            : base(machineModel, switchProfile, physicalNicProfiles, host, netInfo)
        {
        }
    }

    /// <summary>
    /// Adds a standard switch or, when GetCandicateSwitch finds an existing one, attaches the
    /// mapped NICs to it; canSwitchReuse decides whether such an existing switch may be used.
    /// </summary>
    internal class AddStandardVirtualSwitchConfigSpec : StandardVirtualSwitchConfigSpec
    {
        private bool canSwitchReuse;

        /// <summary>
        /// Allows reuse of an existing switch by default.
        /// </summary>
        internal AddStandardVirtualSwitchConfigSpec(Machine machineModel, NetworkProfile switchProfile, NetworkProfile[] physicalNicProfiles
            , HostSystem host, HostNetworkInfoObject netInfo)
            : this(machineModel, switchProfile, physicalNicProfiles, host, netInfo, true)
        {
        }

        internal AddStandardVirtualSwitchConfigSpec(Machine machineModel, NetworkProfile switchProfile, NetworkProfile[] physicalNicProfiles
            , HostSystem host, HostNetworkInfoObject netInfo, bool canSwitchReuse)
            : base(machineModel, switchProfile, physicalNicProfiles, host, netInfo)
        {
            this.canSwitchReuse = canSwitchReuse;
        }

        internal override void GetTargetModel()
        {
            base.GetTargetModel();
        }

        /// <summary>
        /// After the base mapping, svSwInfo becomes the candidate switch, or null when a new one
        /// must be created; the connected-switch list is not kept.
        /// </summary>
        internal override void GetTargetObject()
        {
            base.GetTargetObject();

            List<VirtualSwitchInfo> connectedSwitch = null;
            this.GetCandicateSwitch<StandardVirtualSwitchInfo>(out this.svSwInfo, out connectedSwitch);
        }

        /// <summary>
        /// Returns true whenever it does not throw; when reuse is allowed the existing switch is
        /// kept and a warning is both traced and sent through notifyMessage.
        /// </summary>
        internal override bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage)
        {
            // すでにSwitchが存在する場合、再利用不可であれば例外
            if (this.svSwInfo != null)
            {
                if (!this.canSwitchReuse)
                {
                    // Names the switch's first NIC in the error, or empty text if it has none.
                    string deviceName = this.svSwInfo.Pnics.Length != 0 ? this.svSwInfo.Pnics[0].device : String.Empty;
                    throw new OperationException(String.Format(Resource.PhysicalNicInUse, deviceName));
                }

                // Switch再利用設定の場合
                string message = String.Format(Resource.FoundSwitchReused, this.host.Name, this.svSwInfo.VSwitch.name);
                Logger.Out.Trace1(message);
                notifyMessage(EventHistoryLevel.WARN, message);
            }

            return true;
        }

        /// <summary>
        /// Applies the change directly and returns null as the task. It gathers detach edits for
        /// NICs on other switches, then creates a new switch, named from the profile or a
        /// recommended name when the profile has none, or edits the existing one to add the mapped
        /// NICs. An early return on a null spec applies nothing, detaches included.
        /// </summary>
        internal override Task CreateTask()
        {
            HostNetworkConfig netConfig = this.CreateDisconnectAllConnctedPhysicalNicSpec(this.svSwInfo);
            if (netConfig == null)
            {
                netConfig = new HostNetworkConfig();
            }

            // Copies the detach edits so the new-switch or reuse spec can be appended to them.
            List<HostVirtualSwitchConfig> list = (netConfig.vswitch != null)
                ? new List<HostVirtualSwitchConfig>(netConfig.vswitch) : new List<HostVirtualSwitchConfig>();

            string vSwitchName = null;
            HostVirtualSwitchConfig addConf = null;
            if (this.svSwInfo == null)
            {
                // virtualSwitch新規作成
                if (!String.IsNullOrEmpty(this.profile.Name))
                {
                    vSwitchName = this.profile.Name;
                }
                else
                {
                    HostNetworkInfoManager manager = this.hostNetSystem.CreateNetworkInfoManager();
                    vSwitchName = manager.GetRecommendSwitchName();
                }

                // Port-group capacity comes from the registry value MAX_STANDARDPORTGROUP_NUM,
                // defaulting to 64.
                int maxPortGroupNum = RegistryUtility.TryGetDword("MAX_STANDARDPORTGROUP_NUM", 64);
                HostVirtualSwitchConfig conf = HostVirtualSwitchObject.CreateAddConfigSpec(vSwitchName, maxPortGroupNum, this.GetPhysicalNic());
                if (conf == null)
                {
                    return null;
                }

                // On hosts where this version check holds, all edits are applied one by one and
                // the switch is then created with its own call. Otherwise the new switch
                // travels inside the batched network config.
                if (this.host.Conn.ValidateManagerVersion40Under(this.host.Product))
                {
                    addConf = conf;
                }
                else
                {
                    list.Add(conf);
                }
            }
            else
            {
                // virtualSwitch再利用
                HostVirtualSwitchConfig conf = HostVirtualSwitchObject.CreateEditConfigSpec(this.svSwInfo.VSwitch, this.GetPhysicalNic(), null);
                if (conf == null)
                {
                    return null;
                }

                list.Add(conf);
            }

            if (this.host.Conn.ValidateManagerVersion40Under(this.host.Product))
            {
                // Per-switch path: detach edits and any reuse edit run one call at a time in list
                // order, and a new switch is added last, after its NICs have been released from
                // other switches.
                foreach (HostVirtualSwitchConfig conf in list)
                {
                    this.hostNetSystem.UpdateVirtualSwitch(conf.name, conf.spec);
                }
                if (addConf != null)
                {
                    this.hostNetSystem.AddVirtualSwitch(addConf.name, addConf.spec);
                }
            }
            else
            {
                // Batched path: the rebuilt vswitch array and the proxySwitch edits already in
                // netConfig go out in one modify-mode update.
                netConfig.vswitch = (list.Count != 0) ? list.ToArray() : null;
                this.hostNetSystem.UpdateNetworkConfig(netConfig, HostNetworkChangeMode.modify);
            }

            // A newly created switch is looked up by name in a refreshed snapshot so
            // TargetSwitchInfo reflects it; netInfo is replaced too.
            if (this.svSwInfo == null)
            {
                this.host.RefreshNetworkInfo();
                this.netInfo = host.GetHostNetworkInfoObject(null, null);
                svSwInfo = this.netInfo.FindSwitchInfo(vSwitchName) as StandardVirtualSwitchInfo;
            }

            return null;
        }

        public override string ToString()
        {
            return Resource.AddStandardVirtualSwitch;
        }
    }

    /// <summary>
    /// Deletes the standard switch given by targetSvSwitch after checking it has no console NICs,
    /// physical NICs, VMkernel NICs or VMs on this host.
    /// </summary>
    internal class RemoveStandardVirtualSwitchConfigSpec : StandardVirtualSwitchConfigSpec
    {
        private HostVirtualSwitch targetSvSwitch;

        internal RemoveStandardVirtualSwitchConfigSpec(Machine machineModel, NetworkProfile switchProfile, NetworkProfile[] physicalNicProfiles
            , HostSystem host, HostNetworkInfoObject netInfo, HostVirtualSwitch targetSvSwitch)
            : base(machineModel, switchProfile, physicalNicProfiles, host, netInfo)
        {
            this.targetSvSwitch = targetSvSwitch;
        }

        internal override void GetTargetModel()
        {
            base.GetTargetModel();
        }

        internal override void GetTargetObject()
        {
            base.GetTargetObject();

            // Looks the switch up by the given switch's name, not the profile name; a null result
            // is reported by CheckTargetObject.
            VirtualSwitchInfo si = this.netInfo.FindSwitchInfo(this.targetSvSwitch.name);
            svSwInfo = si as StandardVirtualSwitchInfo;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws, so the error names only the
        /// first blocking item; otherwise returns true.
        /// </summary>
        internal override bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage)
        {
            if (this.svSwInfo == null)
            {
                // The message shows the profile name, which may differ from targetSvSwitch's name.
                throw new OperationException(String.Format(Resource.SwitchNotFoundWithName
                    , String.IsNullOrEmpty(this.profile.Name) ? "" : this.profile.Name));
            }

            if (this.svSwInfo.ConsoleVnics.Length != 0)
            {
                throw new OperationException(String.Format(Resource.ExistConsoleNicOnSwitch, this.svSwInfo.VSwitch.name));
            }

            if (this.svSwInfo.Pnics.Length != 0)
            {
                throw new OperationException(String.Format(Resource.ExistPhysicalNicOnSwitch, this.svSwInfo.VSwitch.name));
            }

            if (this.svSwInfo.Vnics.Length != 0)
            {
                throw new OperationException(String.Format(Resource.ExistVMkernelOnSwitch, this.svSwInfo.VSwitch.name));
            }

            foreach (HostPortGroup group in this.svSwInfo.Portgroups)
            {
                Network n = Array.Find(this.networks, (Network target) =>
                {
                    return String.Compare(target.Name, group.spec.name, true) == 0;
                });
                if (n == null)
                {
                    throw new OperationException(String.Format(Resource.PortgroupNotFoundWithName, group.spec.name));
                }
                //仮想マシンが存在する場合はNG
                IEnumerable<ManagedObjectReference> vms = n.HasVirtualMachine(this.host.VM);
                if (vms.Count() != 0)
                {
                    // Only the first VM is loaded, to name it in the error along with the total
                    // count.
                    VirtualMachine vm = new VirtualMachine(this.host.Conn, vms.First());
                    vm.RefreshAll();
                    throw new OperationException(String.Format(Resource.CannotRemovePortgroupOnVm, group.spec.name, vm.Name, vms.Count()));
                }
            }

            return true;
        }

        /// <summary>
        /// Removes each port group first, then the switch itself, relying on svSwInfo set by
        /// GetTargetObject; a null remove spec skips all removals, and the method always returns
        /// null.
        /// </summary>
        internal override Task CreateTask()
        {
            HostVirtualSwitchConfig conf = HostVirtualSwitchObject.CreateRemoveConfigSpec(this.svSwInfo.VSwitch);
            if (conf == null)
            {
                return null;
            }

            // PortGroup、switch削除
            foreach (HostPortGroup group in this.svSwInfo.Portgroups)
            {
                this.hostNetSystem.RemovePortGroup(group);
            }
            this.hostNetSystem.RemoveVirtualSwitch(conf.name);

            return null;
        }

        public override string ToString()
        {
            return Resource.RemoveStandardVirtualSwitch;
        }
    }

    /// <summary>
    /// Distributed-switch base: stores the caller-supplied distributed switches and port groups and
    /// exposes dvSwInfo, which subclasses fill, as TargetSwitchInfo.
    /// </summary>
    internal abstract class DistributedVirtualSwitchConfigSpec : VirtualSwitchConfigSpec
    {
        protected DistributedVirtualSwitchBase[] dvSwitches;
        protected DistributedVirtualPortgroup[] dvPortgroups;
        protected DvSwitchInfo dvSwInfo;

        internal override VirtualSwitchInfo TargetSwitchInfo
        {
            get
            {
                return this.dvSwInfo;
            }
        }

        internal DistributedVirtualSwitchConfigSpec(Machine machineModel, NetworkProfile switchProfile, NetworkProfile[] physicalNicProfiles
            , HostSystem host, HostNetworkInfoObject netInfo, DistributedVirtualSwitchBase[] dvSwitches, DistributedVirtualPortgroup[] dvPortgroups)
            : base(machineModel, switchProfile, physicalNicProfiles, host, netInfo)
        {
            this.dvSwitches = dvSwitches;
            this.dvPortgroups = dvPortgroups;
        }

        internal override void GetTargetModel()
        {
            base.GetTargetModel();
        }
    }
}

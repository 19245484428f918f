/*
 * Applies a list of network profiles to a KVM host through its libvirt connection, either turning
 * the host's one NIC into a root bridge or adding, removing or re-tagging VLAN bridges on top of
 * an existing untagged bridge (the virtual switch). WorkerImpl opens the connection and refreshes
 * network information, then dispatches each profile. ConfigureBridge depends on
 * CreateInterfaceList filling iflist first. The VLAN methods validate with CheckVlanRequest,
 * CheckDuplication, FindVlan and CheckVlanID before calling the connection. targetInterface holds
 * the interface most recently created or updated, and after a bridge is created networkDevice is
 * replaced so the NetworkDevice property returns the new bridge. Each change is followed by
 * UpdateDB, which writes the host state as seen through the connection to the CMDB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// 仮想ネットワーク設定処理
    /// </summary>
    public class ConfigureNetwork : KvmManagerOperation, Provider.IConfigureNetwork
    {
        /// <summary>
        /// 操作対象仮想サーバ管理マネージャ
        /// </summary>
        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }
        private Manager vmServerManager;

        /// <summary>
        /// 操作対象の仮想サーバ
        /// </summary>
        public Machine Machine
        {
            get { return vmServerMachine; }
        }
        private Machine vmServerMachine;

        /// <summary>
        /// 操作対象のネット仮想スイッチ
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get { return networkDevice; }
        }
        private NetworkDevice networkDevice;

        /// <summary>
        /// 所属データセンター
        /// </summary>
        public PhysicalGroup Datacenter
        {
            get { return datacenter; }
        }
        private PhysicalGroup datacenter;

        /// <summary>
        /// 仮想ネットワークのリスト
        /// </summary>
        public IList<NetworkProfile> NetworkProfiles
        {
            get { return networkProfiles; }
        }
        private IList<NetworkProfile> networkProfiles;

        /// <summary>
        /// Set by ConfigureBridge, AddVlan and ModifyVlan; only ConfigureBridge reads it back, to
        /// look up the device record. AddVlan and ModifyVlan can return early without setting it.
        /// </summary>
        private LibvirtInterface targetInterface;

        /// <summary>
        /// One inner list per adapter profile (profiles 1 to n), in profile order. Each inner list
        /// holds the host interfaces belonging to that NIC and is never empty; filled only by
        /// CreateInterfaceList.
        /// </summary>
        private List<List<LibvirtInterface>> iflist;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="vmServerManager"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="networkDevice">物理：物理サーバの持つ物理NIC / 仮想：仮想スイッチ</param>
        /// <param name="datacenter"></param>
        /// <param name="networkProfiles"></param>
        public ConfigureNetwork(Manager manager, Manager vmServerManager
            , Machine vmServerMachine, NetworkDevice networkDevice, PhysicalGroup datacenter, IList<NetworkProfile> networkProfiles)
            : base(manager)
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.networkDevice = networkDevice;
            this.datacenter = datacenter;
            this.networkProfiles = networkProfiles;
        }

        protected override void WorkerImpl()
        {
            // A null or empty profile list does nothing, and no connection is opened.
            if (networkProfiles == null || networkProfiles.Count == 0)
            {
                return;
            }

            // Connection must be set here before any helper runs, since every helper reads it; the
            // refresh loads the node's network information before the interface lookups.
            Connection = GetConnection(vmServerManager);
            Connection.UpdateNodeVerbose(RequiredNodeInfo.NetworkAll);

            // Profiles are handled in order, and an exception on any profile stops the loop,
            // leaving changes from earlier profiles applied.
            foreach (NetworkProfile profile in networkProfiles)
            {
                Debug.Log("profile:Type:{0} Request:{1} Name:{2} Index:{3} GUID:{4} ConnectedDevice:{5} VLANID:{6} ExtendedID:{7} vlantype:{8}", 
                    profile.Type, profile.Request, profile.Name, profile.IndexId, profile.TargetGuid, profile.ConnectedDevice, profile.VlanId, profile.ExtendVlanId, profile.ProfileVlanType);

                // ブリッジ新規作成(要求が Create、かつ、TargetGuidがnull)
                if (profile.Type == NetworkType.Root && profile.Request == ProfileRequest.Create && profile.TargetGuid == Guid.Empty)
                {
                    // A root create request covers the whole list (profile 0 is the root, the rest
                    // are adapters), so the method returns instead of looping over the adapter
                    // profiles. A Root profile with another request or a non-empty TargetGuid, and
                    // any Adapter profile reached in this loop, falls through to the throw below.
                    ConfigureBridge();
                    return;
                }
                else if (profile.Type == NetworkType.Vlan || profile.Type == NetworkType.VlanLink)
                {
                    //仮想ネットワーク作成要求
                    if (profile.Request == ProfileRequest.Create)
                    {
                        AddVlan(profile);
                    }
                    //仮想ネットワーク削除要求
                    else if (profile.Request == ProfileRequest.Delete)
                    {
                        RemoveVlan(profile);
                    }
                    //仮想ネットワーク更新要求
                    else if (profile.Request == ProfileRequest.Modify)
                    {
                        ModifyVlan(profile);
                    }
                    // Runs after every VLAN profile, including when AddVlan skipped it, when the
                    // VLAN already existed, and when Request is none of the three handled values.
                    UpdateDB();
                }
                else
                {
                    // サポートされないTypeの場合
                    throw new OperationException(String.Format(Resources.MSG_PARAMETER_INVALID, "network profile"));
                }
            }

        }

        /// <summary>
        /// ブリッジ新規作成.名前を指定しているので CreateBridge() をコール.
        /// </summary>
        /// <returns></returns>
        private void ConfigureBridge()
        {
            // 先にインターフェース情報を取得しておく
            CreateInterfaceList();

            //複数Nic対応
            // nic は1 (bond/teaming)
            if (iflist.Count == 1)
            {
                // Bridge の指定先は、収集したNicのリストから抽出
                // ここではbridge化対象Nicは一つの想定
                // nicの中でもっともindexが小さいEthernet を対象に
                // 通常(但しEthernet無しの想定いない), IndexがEthernetの名に利用される(ethernet がないときIndexが５のとき eth5)
                LibvirtInterface eth = GetEthernet(iflist[0]);
                // bond化後,最初の構成では、Etherがない、だから、bond自体をbridge化する必要がある
                if (eth != null)
                {
                    // With one adapter profile, iflist has one entry; if it holds a plain Ethernet
                    // interface, a bridge named after the root profile is built on it. Example:
                    // profiles [Root "br0", Adapter 0] gives iflist.Count 1 and CreateBridge(eth,
                    // "br0").
                    targetInterface = Connection.CreateBridge(eth, networkProfiles[0].Name);
                    Debug.Log("Bridge({0}) created.", targetInterface.Name);
                }
                // Ethernet が見つからない場合
                else
                {
                    // XMLDesc から　root bridge を取得
                    targetInterface = GetRootBridge(iflist[0]);
                    // bridge が存在するケース Kvm 再起動時。
                    if (targetInterface != null)
                    {
                        // すでにconfigured区別
                        Debug.Log("Bridge({0}) is already configured with the nic({1}).", targetInterface.Name, targetInterface.ConnectedMac);
                        // 非アクティブなら起動
                        if (Connection.GetInactiveInterface(targetInterface.Name) != null)
                        {
                            Debug.Log("Starting inactive bridge({0}).", targetInterface.Name);
                            // An existing root bridge is reused, and it is started only if the
                            // connection lists it as inactive; otherwise libvirt is left
                            // unchanged.
                            Connection.StartInterface(targetInterface);
                        }
                    }
                    else
                    {
                        // Neither an Ethernet interface nor a root bridge matched the NIC, for
                        // example when only VLAN or bond bridges carry its MAC.
                        throw new OperationException(Resources.MSG_NOT_SUPPORT_NETWORK_TYPE);
                    }
                }
            }
            else
            {
                // Two or more adapter profiles end here with NotSupportedException rather than
                // OperationException.
                throw new NotSupportedException(Resources.MSG_NOT_SUPPORT_BOND);
            }

            // Runs before the lookup below, which searches the stored devices by the bridge's
            // name.
            UpdateDB();

            // 作成されたインターフェースの NetworkDevice で returnされるように
            networkDevice = DaoUtility.GetNetworkDeviceByName(vmServerManager, targetInterface.Name, NetworkDeviceType.Bridge);
        }

        /// <summary>
        /// Ssp Nicリスト毎Kvm上で対象インターフェースを見つける
        /// ネットワーク再設定対象かどうかの判定
        /// Ssp ---- Kvm --- NW機器接続情報 
        ///   No --- No  --- No  ==> 再設定不要。bondだったら、解除してフィジカルに復帰
        ///   有 --- No  --- No  ==> 仮想ブリッジ化してNW機器に接続して稼働時
        ///         無  --- 有  ==> 稼働時に、Nicを削除されたケース
        /// </summary>
        private void CreateInterfaceList()
        {
            // Needs at least a root plus one adapter, and every profile after the first must be an
            // Adapter; profile 0 itself is not checked here. Example: [Root, Adapter, Vlan] is
            // rejected.
            if (NetworkProfiles.Count < 2 || NetworkProfiles.Skip(1).Any(x => x.Type != NetworkType.Adapter))
            {
                // 中間チェック
                throw new OperationException(String.Format(Resources.MSG_PARAMETER_INVALID, "network profile"));
            }

            // Active and inactive interface lists are fetched once and reused for every NIC.
            var ilist = Connection.GetInterfaceList();
            var ilistinactive = Connection.GetInactiveInterfaces();

            // NicのリストからKvm側での稼働状態を取得
            // 1Nic = active or inactive
            iflist = new List<List<LibvirtInterface>>();

            // profile は、0: Root, 1-n: Nic, ない場合は、Ether情報をCMDBから読み出したものでうめられている
            for (int i = 1; i < NetworkProfiles.Count; i++)
            {
                // NICの検索 物理Nic情報の検索
                Parts p = GetNic(NetworkProfiles[i].IndexId);
                // The NIC is the machine's network adapter part whose Location equals the
                // profile's IndexId; a missing part aborts with the index in the message.
                if (p == null)
                {
                    throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_NIC, NetworkProfiles[i].IndexId));
                }

                Debug.Log("NIC ({0}) found: {1}", NetworkProfiles[i].IndexId, p.Address);

                List<LibvirtInterface> s = GetIflistByParts(ilist, ilistinactive, p);

                // A NIC with no interface on the host, active or inactive, aborts the whole
                // configuration.
                if (s == null || s.Count == 0)
                {
                    throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_INTERFACE, p.Address));
                }

                iflist.Add(s);
            }
        }

        /// <summary>
        /// Matches Location as decimal text: IndexId 2 matches "2" but not "02". Parts with an
        /// empty Location are skipped, and the first match or null is returned.
        /// </summary>
        private Parts GetNic(int index)
        {
            var parts = DaoUtility.GetParts(vmServerMachine, PartsType.NetworkAdapter);
            return parts.Find(x => !string.IsNullOrEmpty(x.Location) && x.Location.Equals(index.ToString()));
        }

        /// <summary>
        /// Active interfaces match by MAC (nic.Address); inactive ones match through IsConnectedTo
        /// with the NIC's address and name. Active matches come first, so one NIC can yield several
        /// entries, such as an Ethernet and a bridge sharing its MAC.
        /// </summary>
        private List<LibvirtInterface> GetIflistByParts(List<LibvirtInterface> ilist, List<LibvirtInterface> ilistinactive, Parts nic)
        {   // KVMがわの設定から、SSPのパーツ指定と現状、接続対象の各NICの対象IF情報 main+subで返す
            var rv = ilist.FindAll(x => x.MacEquals(nic.Address));
            rv.AddRange(ilistinactive.FindAll(x => x.IsConnectedTo(nic.Address, nic.Name)));
            return rv;
        }

        /// <summary>
        /// Bondの場合はBridge/Vlanなしのスレーブを返す
        /// </summary>
        /// <param name="ilist"></param>
        /// <returns></returns>
        private LibvirtInterface GetEthernet(List<LibvirtInterface> ilist)
        {
            // Returns the first Ethernet interface, preferring active ones because of the list
            // order, or null.
            return ilist.Find(x => x.IsEthernet());
        }

        private bool IsEthernet(List<LibvirtInterface> ilist)
        {
            // True only for a list of exactly one entry that is Ethernet.
            return ilist.Count == 1 && ilist[0].IsEthernet();
        }
        
        /// <summary>
        /// Bondの場合は、ルートのBridgeを返す
        /// VLAN化されたBridgeと区別する
        /// </summary>
        /// <param name="ilist"></param>
        /// <returns></returns>
        private LibvirtInterface GetRootBridge(List<LibvirtInterface> ilist)
        {
            // The first bridge that is neither a VLAN bridge nor a bond bridge, or null.
            return ilist.Find(x => x.IsBridge() && !x.IsVlanBridge() && !x.IsBondBridge());
        }

        /// <summary>
        /// ネットワーク作成
        /// </summary>
        /// <param name="profile"></param>
        private void AddVlan(NetworkProfile profile)
        {
            // A profile with VLAN type None is skipped with a warning here, whereas ModifyVlan
            // treats it as an error.
            if (!CheckVlanRequest(profile))
            {
                Warning.Log("Adding non-vlan port group specified. skip.");
                return;
            }

            var ilist = Connection.GetInterfaceList();
            // networkDevice.Nameは仮想スイッチ名. 内部処理用のためOSの命名規約に従っている
            var ex = ilist.Find(x => x.Name.Equals(NetworkDevice.Name));
            // The virtual switch must be an active interface. If it exists only as a libvirt
            // network, the untagged-bridge error is raised; otherwise it is reported as not found
            // on the host.
            if (ex == null)
            {   // ブリッジが作成されていない or 非アクティブ
                if (Connection.GetNetwork(NetworkDevice.Name) != null)
                {   // 非アクティブの場合
                    throw new OperationException(Resources.MSG_NETWORK_UNTAGGED_BRIDGE);
                }
                else
                {   // ブリッジ作成されていない
                    throw new OperationException(string.Format(Resources.MSG_NOT_FOUND_NETWORK, NetworkDevice.Name, vmServerManager.HostName));
                }
            }

            // Only an untagged bridge can carry new VLANs: a non-bridge interface or a VLAN bridge
            // is rejected.
            if (!ex.IsBridge() || ex.IsVlanBridge())
            {
                throw new OperationException(String.Format(Resources.MSG_NETWORK_UNTAGGED_BRIDGE));
            }

            var dx = CheckDuplication(profile.Name, ilist);
            if (dx != null)
            {
                // An existing VLAN bridge with the requested name and the switch's MAC counts as
                // already configured when its VLAN ID matches. It is logged and nothing changes. A
                // different ID, or any other interface with that name, is an error.
                if (dx.IsVlanBridge() && dx.MacEquals(ex))
                {   // found. membership with same name already exists. OK
                    var vlan = dx.GetVlan();
                    if (vlan == profile.VlanId)
                    {
                        Debug.Log(String.Format(Resources.MSG_NETWORK_EXSITS, dx.Name, vlan));
                        return;
                    }
                    else
                    {   // exists with different id
                        throw new OperationException(string.Format(Resources.MSG_DUPLICAE_NETWORK_NAME_ID, dx.Name, vlan));
                    }
                }
                else
                {   // the name is conflicted with other networks
                    throw new OperationException(string.Format(Resources.MSG_DUPLICAE_NETWORK_NAME, dx.Name));
                }
            }

            // Rejects an ID already carried by another VLAN on the switch's underlying interface.
            // Example: VLAN 100 exists on it, and a new name with ID 100 throws.
            CheckVlanID(profile.VlanId, ex.GetBridgeInterface(), ilist);

            targetInterface = Connection.CreateBridgeVlan(ex, profile.Name, profile.VlanId);
        }

        /// <summary>
        /// Throws if the name is taken by an inactive interface, an active network or an inactive
        /// network, checked in that order. An active interface with the name is returned instead,
        /// so AddVlan can decide whether it is the same VLAN.
        /// </summary>
        private LibvirtInterface CheckDuplication(string name, List<LibvirtInterface> ilist)
        {
            // KVM側に指定された仮想ネットワーク名が存在しないかチェック
            if (Connection.GetInactiveInterface(name) != null)
            {
                throw new OperationException(string.Format(Resources.MSG_DUPLICATE_NETWORK_NAME_INACTIVE_INTERFACE, name));
            }

            if (Connection.GetNetwork(name) != null)
            {
                throw new OperationException(String.Format(Resources.MSG_DUPLICATE_NETWORK_NAME_NETWORK, name));
            }

            if (Connection.GetInactiveNetwork(name) != null)
            {
                throw new OperationException(string.Format(Resources.MSG_DUPLICATE_NETWORK_NAME_INACTIVE_NETWORK, name));
            }

            return ilist.FirstOrDefault(x => x.Name.Equals(name));
        }

        private void RemoveVlan(NetworkProfile profile)
        {
            DeviceVlan vlan;
            // FindVlan throws for a record with VLAN ID 0 and returns null when the record lookup
            // fails.
            var ex = FindVlan(profile, out vlan);

            if (ex == null)
            {
                throw new OperationException(Resources.MSG_NOT_FOUND_PORTGROUP);
            }

            // ブリッジにより関連づいた仮想マシンで使われてるものは削除不可とする
            var machines = DaoUtility.GetMachines(vlan);
            // Deletion is refused while any machine is linked to the VLAN record; the message
            // names the first machine and the count.
            if (machines != null && machines.Count != 0)
            {
                throw new OperationException(string.Format(Resources.MSG_VLAN_IN_USE, vlan.Name, machines[0].Name, machines.Count));
            }


            Connection.DeleteInterface(ex);
        }

        private void ModifyVlan(NetworkProfile profile)
        {
            // Unlike AddVlan, a profile with VLAN type None is an error here.
            if (!CheckVlanRequest(profile))
            {
                throw new OperationException(Resources.MSG_INVALID_VLAN_CONFIG);
            }

            DeviceVlan vlan;
            var ex = FindVlan(profile, out vlan);

            if (ex == null)
            {
                throw new OperationException(Resources.MSG_NOT_FOUND_PORTGROUP);
            }

            // The interface is found by the stored record's name, so a profile carrying a
            // different name is rejected; this method changes only the VLAN ID, never the name.
            if (!(ex.Name.Equals(profile.Name)))
            {
                // ポートグループに対して、デバイスDBの表記名が異なるケース
                throw new OperationException(Resources.MSG_INVALID_VLAN_CONFIG);
            }

            // Same ID already set: nothing to change, and targetInterface stays unset.
            if (ex.GetVlan() == profile.VlanId)
            {
                Debug.Log("No modifications required. Specified VLAN({0}) is configured with requested ID({1}).", ex.Name, profile.VlanId);
                return;
            }

            // Checked against the VLAN's parent interface with a freshly fetched list. The
            // interface being changed still has its old ID, so it does not match itself.
            CheckVlanID(profile.VlanId, ex.GetVlanInterface(), Connection.GetInterfaceList());
            


            var machines = DaoUtility.GetMachines(vlan);
            if (machines != null && machines.Count != 0)
            {
                // Unlike removal, a VLAN in use only produces a warning before the ID is changed.
                Warning.Log(String.Format(Resources.MSG_VLAN_IN_USE, vlan.Name, machines[0].Name, machines.Count));
            }

            targetInterface = Connection.UpdateBridgeVlan(ex, profile.VlanId);
        }

        private LibvirtInterface FindVlan(NetworkProfile profile, out DeviceVlan vlan)
        {
            vlan = null;

            // Any exception from the record lookup is turned into a null result, which callers
            // report as port group not found.
            try
            {
                vlan = DaoUtility.FindById<DeviceVlan, ConfigurationManagement.Dao.DeviceVlan>(profile.TargetGuid);
            }
            catch
            {
                return null;
            }

            if (vlan.VlanId == 0)
            {
                // 後続処理が誤ってNativeVLANに対して修正を行わないように例外とする
                throw new OperationException(Resources.MSG_NETWORK_BRIDGE_VLAN);
            }

            //KVMのVlanNameと,NetProfileへ埋め込まれているパラメータが異なる場合、KVM側の情報を返してしまう
            var xml = Connection.GetInterface(vlan.Name);
            // The interface is fetched by the stored record's name, not by profile.Name.
            return xml;
        }

       /// <summary>
        /// 要求のVLAN化要求がどうか、非要求(通常)はタグなしのため除外。
       /// </summary>
       /// <param name="profile"></param>
       /// <returns></returns>
        private bool CheckVlanRequest(NetworkProfile profile)
        {
            // The virtual switch name is required before the VLAN type is looked at, so even a
            // None profile throws without it.
            if (NetworkDevice == null || NetworkDevice.Name == null)
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_NULL, Resources.VIRTUAL_SWITCH));
            }

            // None means an untagged request (false); any type other than None or Vlan is invalid.
            if (profile.ProfileVlanType == ProfileVlanType.None)
            {
                return false;
            }
            else if (profile.ProfileVlanType != ProfileVlanType.Vlan)
            {
                throw new OperationException(Resources.MSG_INVALID_VLAN_CONFIG);
            }

            // Valid IDs are 1 to 4094: 0 and 4095 are rejected.
            if (profile.VlanId < 1 || profile.VlanId > 4094)
            {
                throw new OperationException(Resources.MSG_INVALID_VLAN_CONFIG);
            }

            return true;
        }

        private void CheckVlanID(int id, string name, List<LibvirtInterface> ilist)
        {
            // The first interface carrying this ID on the named parent makes the request a
            // duplicate.
            var ex = ilist.Find(x => x.GetVlan() == id && x.IsVlanOf(name));
            if (ex != null)
            {
                throw new OperationException(String.Format(string.Format(Resources.MSG_DUPLICATE_VLAN, id, ex.Name, name)));
            }
        }

        private void UpdateDB()
        {
            // Rebuilds the host model from what the connection currently reports and writes it to
            // the CMDB record of vmServerMachine (Machine returns the same field).
            KvmHostMachine kvmMachine = KvmHostMachine.Convert(vmServerManager, Connection, Machine);

            CmdbUtility.UpdateVMServer(vmServerMachine, kvmMachine, true, NotifyMessage);
        }
    }
}

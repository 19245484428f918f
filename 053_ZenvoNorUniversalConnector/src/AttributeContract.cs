/*
 * Holds six read-only operations, each derived from OperationContract<T>, that query network and
 * VLAN data and each declare ViewCategory as their Authority. Inputs are set once in the
 * constructor, in ParameterList or in private fields, and InvokeImpl later reads them back.
 * InvokeImpl opens a Cmdb transaction, gets the DAOs it needs, checks that the referenced objects
 * exist, and copies, filters or reshapes what the DAOs enumerate into the returned list, array or
 * dictionary. Lookups that fail throw ArgumentException with a message from Resource, formatted
 * with the base class's Culture.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    internal class EnumerateTrafficShapingPolicyByVlanId : OperationContract<TrafficShapingPolicy[]>
    {
        /// <summary>
        /// ParameterList key that the constructor writes and InvokeImpl reads. The value is unboxed
        /// with a (Guid) cast, so it must hold a Guid under exactly this key.
        /// </summary>
        private const string vlanIdParamKey = "vlanId";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.ViewCategory; }
        }

        public EnumerateTrafficShapingPolicyByVlanId(Guid vlanId)
        {
            ParameterList[vlanIdParamKey] = vlanId;
        }

        /// <summary>
        /// Resolves the VLAN first, then copies every traffic shaping policy that the DAO
        /// enumerates for it into the result, in DAO order. An existing VLAN with no policies gives
        /// an empty array.
        /// </summary>
        protected override TrafficShapingPolicy[] InvokeImpl()
        {
            //引数
            Guid vlanId = (Guid)ParameterList[vlanIdParamKey];
            //返却値
            List<TrafficShapingPolicy> result = new List<TrafficShapingPolicy>();

            // The using block disposes the transaction when the method returns and also when the
            // not-found exception is thrown.
            using ( Transaction tran = Cmdb.Default.GetTransaction() )
            {
                //DAO
                Dao.TrafficShapingPolicy daoTrafficShapingPolicy = tran.GetDao<Dao.TrafficShapingPolicy>();
                Dao.DeviceVlan daoDeviceVlan = tran.GetDao<Dao.DeviceVlan>();

                DeviceVlan deviceVlan = daoDeviceVlan.Read(vlanId);
                // An unknown VLAN id is an error, not an empty result. "vlan" is inserted into the
                // resource's not-found message.
                if (deviceVlan == null) { throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "vlan")); }
                //帯域制御設定取得
                foreach (TrafficShapingPolicy item in daoTrafficShapingPolicy.Enumerate(deviceVlan))
                { 
                    result.Add(item); 
                }
            }

            return result.ToArray();
        }
    }
    /// <summary>
    /// Collects two kinds of names for a server group or a host: logical network names, stored
    /// under NetworkType.Logical, and VLAN names from the virtual-machine servers' managers, stored
    /// under NetworkType.NetworkAdapter.
    /// </summary>
    internal class EnumerateVirtualNetworkNameByGroupInfo : OperationContract<Dictionary<NetworkType, List<string>>>
    {
        /// <summary>
        /// Used both as the fallback target and as a filter when the VM servers are enumerated.
        /// </summary>
        private Guid groupId;
        /// <summary>
        /// Guid.Empty means no host was given, and the lookup then works at group level.
        /// </summary>
        private Guid hostId;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.ViewCategory; }
        }

        public EnumerateVirtualNetworkNameByGroupInfo(Guid groupId, Guid hostId)
        {
            this.groupId = groupId;
            this.hostId = hostId;
        }

        protected override Dictionary<NetworkType, List<string>> InvokeImpl()
        {
            Dictionary<NetworkType, List<string>> vNWDict = new Dictionary<NetworkType, List<string>>();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.Network daoNW = transaction.GetDao<Dao.Network>();
                Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();
                Dao.DeviceVlan deviceVlanDao = transaction.GetDao<Dao.DeviceVlan>();
                Dao.VlanDefinition vlanDefinitionDao = transaction.GetDao<Dao.VlanDefinition>();
                Dao.NetworkDevice networkDeviceDao = transaction.GetDao<Dao.NetworkDevice>();

                //使用できるVirtual Network名
                List<Network> availableNws = new List<Network>();
                Dictionary<Guid, Manager> dicVMManagers = new Dictionary<Guid, Manager>();

                // The target is chosen by hostId. With a non-empty hostId it is (Machine, hostId);
                // with Guid.Empty it is (ServerGroup, groupId). groupId is ignored for the network
                // lookup when a host is given.
                Guid targetId = groupId;
                ElementType targetType = ElementType.Unknown;
                if (hostId != Guid.Empty)
                {
                    targetType = ElementType.Machine;
                    targetId = hostId;
                }
                else
                {
                    targetType = ElementType.ServerGroup;
                }
                //CP使用可能なSwitch(Vlan)利用可能なVirtual Network
                vNWDict.Add(NetworkType.Logical, new List<string>());
                int portGroupCount;
                // Walks the networks available to the target. A network is accepted only if
                // exactly one of its VLAN definitions has the VMCommand flag set in PortGroupType.
                foreach (Model.Network nw in NetworkUtility.EnumerateAvailableNetworkByTragetId(transaction, targetType, targetId))
                {
                    // Reset for every network so that counts do not carry over between networks.
                    portGroupCount = 0;
                    // Skips a name that is already accepted. A same-named network that failed the
                    // count check is not in the list, so a later one with that name is still
                    // evaluated.
                    if (vNWDict[NetworkType.Logical].Contains(nw.Name)) { continue; }
                    foreach (Model.VlanDefinition vlanDef in vlanDefinitionDao.Enumerate(nw))
                    {
                        // A bit test, so definitions whose PortGroupType combines VMCommand with
                        // other flags also count.
                        if ((vlanDef.PortGroupType & NetworkType.VMCommand) == NetworkType.VMCommand) { portGroupCount++; }
                    }
                    // Example: flagged counts of 0 or 2 leave the name out, and a count of 1 adds
                    // it.
                    if (portGroupCount == 1) { vNWDict[NetworkType.Logical].Add(nw.Name); }
                }

                // Both keys, Logical (the logical networks) and NetworkAdapter (the VLAN names), are always present in the result, even when their
                // lists are empty.
                vNWDict.Add(NetworkType.NetworkAdapter, new List<string>());

                //VM Managerを取得
                foreach (Manager manager in managerDao.Enumerate())
                {
                    // Keeps only VM-server managers, one per installed machine, keyed by
                    // InstalledMachineId. When two qualify for the same machine, the first one
                    // enumerated wins.
                    if (dicVMManagers.ContainsKey(manager.InstalledMachineId) || !ManagerUtility.IsVMServerManager(manager)) { continue; }
                    dicVMManagers.Add(manager.InstalledMachineId, manager);
                }

                //使用できるVirtual Network名
                //起動サーバのVMMgrに属しているSwitch(Vlan)を取得
                foreach (Machine vmServer in MachineUtility.EnumerateVMServerByGroupInfo(transaction, hostId, groupId, Guid.Empty))
                {
                    // A server contributes only if it has the VirtualMachineServer flag and a
                    // VM-server manager is installed on it. Its Identifier is matched against the
                    // InstalledMachineId keys.
                    if ((vmServer.Type & MachineType.VirtualMachineServer) != MachineType.VirtualMachineServer || !dicVMManagers.ContainsKey(vmServer.Identifier)) { continue; }

                    // Goes from manager to its network devices to their VLANs. VLAN names are
                    // collected without duplicates across all devices and servers, in first-seen
                    // order.
                    foreach (NetworkDevice networkDevice in networkDeviceDao.Enumerate(dicVMManagers[vmServer.Identifier]))
                    {
                        foreach (DeviceVlan deviceVlan in deviceVlanDao.Enumerate(networkDevice))
                        {
                            if (vNWDict[NetworkType.NetworkAdapter].Contains(deviceVlan.Name)) { continue; }
                            vNWDict[NetworkType.NetworkAdapter].Add(deviceVlan.Name);
                        }
                    }
                }
            }

            // Both lists are built inside the transaction, so the dictionary is complete when
            // returned.
            return vNWDict;
        }
    }
    /// <summary>
    /// Returns the virtual switches of the manager that runs on one VM server. In the returned
    /// objects, each ConnectedAddress is rewritten to show the matching server NIC names.
    /// </summary>
    internal class EnumerateVirtualSwitchByVMServerId : OperationContract<IEnumerable<NetworkDevice>>
    {
        private const string vmsMachineIdParamkey = "vmsMachineId";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.ViewCategory; }
        }

        public EnumerateVirtualSwitchByVMServerId(Guid vmsMachineId)
        { 
            ParameterList[vmsMachineIdParamkey] = vmsMachineId; 
        }

        protected override IEnumerable<NetworkDevice> InvokeImpl()
        {
            // Both checks below, server existence and VirtualMachineServer flag, run before the
            // manager is looked up. Any mismatch throws instead of returning an empty list.
            Guid vmsMachineId = (Guid)ParameterList[vmsMachineIdParamkey];
            List<NetworkDevice> enumeratedVrtualSwitchList = new List<NetworkDevice>();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = tran.GetDao<Dao.Machine>();
                Dao.NetworkDevice networkDeviceDao = tran.GetDao<Dao.NetworkDevice>();
                Dao.Manager manager = tran.GetDao<Dao.Manager>();
                Dao.Parts partsDao = tran.GetDao<Dao.Parts>();

                //引数が不整合の場合は、不正な操作とみなし例外を発生させる
                Machine vmServer = machineDao.Read(vmsMachineId);
                if (vmServer == null)
                { throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageServerNotFound)); }
                if ((vmServer.Type & MachineType.VirtualMachineServer) != MachineType.VirtualMachineServer) 
                { throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, vmServer)); }
                // The manager is found from the server object itself. A VM server with no manager
                // is treated like an unusable server.
                Manager manager2 = manager.Find(vmServer);
                if (manager2 == null)
                { throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, vmServer)); }
                
                //VMSに属しているNIC情報を取得
                List<Parts> vmsNicList = new List<Parts>(partsDao.Enumerate(vmServer,PartsType.Nic));

                //取得情報をEnumerated RogicalSwitchに設定
                foreach (NetworkDevice network in networkDeviceDao.Enumerate(manager2))
                {
                    // Only the two virtual switch types pass. Other device types of the same
                    // manager are left out.
                    if (network.Type == NetworkDeviceType.VirtualSwitch || network.Type == NetworkDeviceType.VirtualSwitchADS)
                    {
                        // Replaces ConnectedAddress on the object that is returned, using the NICs
                        // read for this server.
                        network.ConnectedAddress = ChangeConnectedAddress(network.ConnectedAddress, vmsNicList);
                        enumeratedVrtualSwitchList.Add(network); 
                    }
                }

            }
            return enumeratedVrtualSwitchList;
        }

        /// <summary>
        /// Connect AddressにVMSのNIC名を付与する
        /// </summary>
        private string ChangeConnectedAddress(string connectAddress, List<Parts> nicList)
        {
            // Returns an empty string when there is no address text or no NICs to match against.
            string changedConnectedAddress = "";
            
            if (string.IsNullOrEmpty(connectAddress) || nicList == null || nicList.Count == 0)
            { return changedConnectedAddress; }
            // Splits the comma-separated MAC list and drops empty entries. The entries are not
            // trimmed, so each is compared exactly as split.
            string[] macList = connectAddress.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (macList == null) { return changedConnectedAddress; }
            string tmpNicName;
            bool isFounded;
            foreach (string mac in macList)
            {
                tmpNicName = null;
                isFounded = false;

                foreach (Parts nic in nicList)
                {
                    // The comparison ignores case through ToLower on both sides. The first NIC
                    // with a matching address gives the name.
                    if (nic.Address.ToLower() == mac.ToLower())
                    {
                        tmpNicName = nic.Name;
                        isFounded = true;
                        break;
                    }
                }
                // MACs with no matching NIC are dropped from the output completely. Example:
                // "AA:01,BB:02" with one NIC "aa:01" named NIC1 gives "AA:01 (NIC1)".
                if (isFounded)
                {
                    // Entries are joined with ", ". Example: two matches named NIC1 and NIC2 give
                    // "AA:01 (NIC1), BB:02 (NIC2)", keeping the MAC casing from the input.
                    if (!string.IsNullOrEmpty(changedConnectedAddress))
                    { changedConnectedAddress += ", "; }
                    // A matching NIC with an empty name still keeps its MAC, but without the
                    // parenthesised name.
                    if (!string.IsNullOrEmpty(tmpNicName))
                    { changedConnectedAddress += (string.Format("{0} ({1})", mac, tmpNicName)); }
                    else
                    { changedConnectedAddress += mac; }
                }
            }

            return changedConnectedAddress;
        }

    }
    /// <summary>
    /// Lists every VLAN that is managed, not protected and of type Private. Each gets a
    /// "UsedDeviceNum" extended parameter with the number of distinct managed network devices that
    /// own its ports.
    /// </summary>
    internal class EnumerateVlan : OperationContract<IEnumerable<DeviceVlan>>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ViewCategory; }
        }

        protected override IEnumerable<DeviceVlan> InvokeImpl()
        {
            List<DeviceVlan> result = new List<DeviceVlan>();

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.DeviceVlan deviceVlanDao = tran.GetDao<Dao.DeviceVlan>();
                Dao.NetworkDevice networkDeviceDao = tran.GetDao<Dao.NetworkDevice>();
                Dao.DevicePort devicePortDao = tran.GetDao<Dao.DevicePort>();

                //ネットワーク(NetworkDevice)を取得
                foreach (DeviceVlan item in deviceVlanDao.Enumerate())
                {
                    //VLANの添加情報が、管理対象かどうか確認する
                    if (item.ManagedStatus != ManagedStatus.Manage) { continue; }
                    // Protected VLANs are excluded before any port lookups are made.
                    if (item.ProtectFlag == true) { continue; }
                    if (item.Type != VlanType.Private) { continue; }
                    //該当VLANを構成しているポートを取得し、配置されているネットワークデバイスが未登録の場合は、利用していない
                    List<Guid> deviceIdList = new List<Guid>();
                    foreach (DevicePort devicePort in devicePortDao.Enumerate(item))
                    {
                        // Counts each parent device once. Devices that were missing or unmanaged
                        // are never added, so later ports on them are read and rejected again.
                        if (deviceIdList.Contains(devicePort.ParentId)) { continue; }
                        NetworkDevice networkDevice = networkDeviceDao.Read(devicePort.ParentId);
                        if (networkDevice == null) { continue; }
                        if (networkDevice.ManagedStatus != ManagedStatus.Manage) { continue; }
                        deviceIdList.Add(devicePort.ParentId);
                    }
                    // The count is stored as a string. Example: ports on devices A, A and an
                    // unmanaged B give "1"; a VLAN with no ports gives "0".
                    item.ExtendedParameters.Add("UsedDeviceNum", deviceIdList.Count.ToString());
                    result.Add(item);
                }

            }

            return result;

        }

    }
    //VLAN一覧から仮想スイッチ登録状態が分からないので、「VM Server単位」のVLAN情報取得を追加
    internal class EnumerateVlanDetailByVMServerId : OperationContract<IEnumerable<VlanDetail>>
    {
        /// <summary>
        /// ParameterList key for the VM server's machine id. InvokeImpl reads it back with a (Guid)
        /// cast.
        /// </summary>
        private const string vmsMachineIdParamKey = "vmsMachineId";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.ViewCategory; }
        }

        public EnumerateVlanDetailByVMServerId(Guid vmsMachineId)
        {
            ParameterList[vmsMachineIdParamKey] = vmsMachineId;
        }

        /// <summary>
        /// Uses the same server and manager checks as the virtual switch query. It then emits one
        /// VlanDetail for every VLAN of every network device of that manager, with no filter on
        /// device type. A VLAN seen on two devices appears twice, once with each SwitchId and
        /// SwitchName.
        /// </summary>
        protected override IEnumerable<VlanDetail> InvokeImpl()
        {
            Guid vmsMachineId = (Guid)ParameterList[vmsMachineIdParamKey];

            List<VlanDetail> vlanList = new List<VlanDetail>();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.NetworkDevice networkDeviceDao = tran.GetDao<Dao.NetworkDevice>();
                Dao.DeviceVlan deviceVlanDao = tran.GetDao<Dao.DeviceVlan>();
                Dao.Machine machineDao = tran.GetDao<Dao.Machine>();
                Dao.Manager managerDao = tran.GetDao<Dao.Manager>();
                Dao.Network networkDao = tran.GetDao<Dao.Network>();

                #region 引数チェック
                Machine vms = machineDao.Read(vmsMachineId);
                if (vms == null)
                { throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageServerNotFound)); }
                if ((vms.Type & MachineType.VirtualMachineServer) != MachineType.VirtualMachineServer)
                { throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, vms.Name)); }
                Manager manager = managerDao.Find(vms);
                if (manager == null)
                { throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "manager")); }
                #endregion

                #region VLAN情報を取得する
                foreach (NetworkDevice nd in networkDeviceDao.Enumerate(manager))
                {
                    foreach (DeviceVlan vlan in deviceVlanDao.Enumerate(nd))
                    { 
                        VlanDetail vlanDetail = new VlanDetail();

                        vlanDetail.DeviceVlan = vlan;
                        vlanDetail.SwitchId = nd.Identifier;
                        vlanDetail.SwitchName = nd.Name;

                        vlanList.Add(vlanDetail);
                    }
                }
                #endregion
            }
            return vlanList;
        }
    }
    /// <summary>
    /// Maps each server group attached to one network to VlanDetail entries built from that group's
    /// settings for the network. Only NicNumber and TagType are filled in.
    /// </summary>
    internal class EnumerateVlanDetailSettingByNetworkId : OperationContract<Dictionary<ServerGroup, VlanDetail[]>>
    {
        private const string networkIdParamKey = "networkId";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.ViewCategory; }
        }

        public EnumerateVlanDetailSettingByNetworkId(Guid networkId)
        {
            ParameterList[networkIdParamKey] = networkId;
        }

        /// <summary>
        /// Every group that the network enumerates needs at least one setting for that network. The
        /// result is read with the dictionary indexer, which throws KeyNotFoundException for a
        /// group with no entry.
        /// </summary>
        protected override Dictionary<ServerGroup, VlanDetail[]> InvokeImpl()
        {
            Dictionary<ServerGroup, VlanDetail[]> vlanDict = new Dictionary<ServerGroup, VlanDetail[]>();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup serverGroupDao = tran.GetDao<Dao.ServerGroup>();
                Dao.DeviceVlan deviceVlanDao = tran.GetDao<Dao.DeviceVlan>();
                Dao.Network networkDao = tran.GetDao<Dao.Network>();
                Dao.NetworkSetting networkSettingDao = tran.GetDao<Dao.NetworkSetting>();
                Dao.Machine machineDao = tran.GetDao<Dao.Machine>();

                // Read inside the transaction, just before the network is checked for existence.
                Guid networkId = (Guid)ParameterList[networkIdParamKey];

                //グループ＆vlan対応Dictionary
                Dictionary<Guid, List<VlanDetail>> groupPackPackVlanDic = new Dictionary<Guid, List<VlanDetail>>();

                #region 引数チェック
                Network network = networkDao.Read(networkId);
                if (network == null)
                { throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Network")); }
                #endregion

                // 「Network」に属するグループに対して、以下を実施
                foreach (ServerGroup serverGroup in serverGroupDao.Enumerate(network))
                {
                    // グループとVirtual Networkのマッピング情報「NetworkSetting」を取得
                    foreach (NetworkSetting networkSetting in networkSettingDao.Enumerate(serverGroup))
                    {
                        // 「NetworkSetting」のVirtual NetworkがOpsViewの設定対象になっている物
                        if (networkSetting.Network.Identifier == network.Identifier)
                        {
                            // グループに属するVlanをmachineごとに格納
                            if (!groupPackPackVlanDic.ContainsKey(serverGroup.Identifier))
                            {
                                // The list is created on the first matching setting of a group,
                                // and later settings of the same group append to it.
                                groupPackPackVlanDic.Add(serverGroup.Identifier, new List<VlanDetail>());
                            }
                            VlanDetail vlanDetail = new VlanDetail();
                            // A newly constructed DeviceVlan rather than one read through
                            // deviceVlanDao, so it holds only default values.
                            vlanDetail.DeviceVlan = new DeviceVlan();
                            // Each setting contributes its NIC number and tag type, in the order
                            // the settings are enumerated.
                            vlanDetail.NicNumber = networkSetting.NicNumber;
                            vlanDetail.TagType = networkSetting.TagType;
                            groupPackPackVlanDic[serverGroup.Identifier].Add(vlanDetail);
                        }
                    }

                    // 返却用の結果を作成
                    vlanDict.Add(serverGroup, groupPackPackVlanDic[serverGroup.Identifier].ToArray());
                }
            }
            // Keys are the ServerGroup objects from the enumeration, not their identifiers.
            return vlanDict;
        }
    }
}

/*
 * Base for action-sequence parts that build virtual switches and their VLANs on a VM server from a
 * server group's network settings. Invoke validates and reloads the parameters, then loads
 * settings by NIC number and by network into shared dictionaries, falling back to the parent group
 * when the group has none. It rejects NICs whose definitions disagree on switch type or name, or
 * whose networks span different NIC sets, before any change. CreateNetwork then creates one switch
 * per NIC group, locks it, lets the derived class delete undefined VLANs, and finally calls the
 * derived CreateVlan per switch.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ASLock = ZenvoNor.ActionSequence.ASLockManager.LockAction;
using ASDataAccess = ZenvoNor.DataAccess;
using DAONetworkSetting = ZenvoNor.ConfigurationManagement.Dao.NetworkSetting;
using VlanDefinition = ZenvoNor.Model.VlanDefinition;
using VlanType = ZenvoNor.VlanType;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 仮想スイッチ構成変更関連のクラスです。
    /// </summary>
    public abstract class VirtualNetworkControlBase : PartBase
    {
        #region INPUT

        /// <summary>
        /// VMサーバのプロパティキーを定数定義します。
        /// </summary>
        public const string VMSERVER = "VMServer";

        /// <summary>
        /// サーバグループのプロパティキーを定数定義します。
        /// </summary>
        public const string SERVERGROUP = "ServerGroup";
        #endregion

        #region　メンバ

        // VMサーバのMachine情報
        internal Machine vmServer;
        // サーバグループのMachine情報
        internal ServerGroup serverGroup;
        /// <summary>
        /// When true, CreateSwitch rethrows any failure; when false, failures other than
        /// ConnectionException become a warning and processing continues.
        /// </summary>
        internal bool throwException;
        /// <summary>
        /// Maps a NIC number to the settings that use that NIC; it is filled by GetNetworkSetting
        /// and drives the checks and switch creation per NIC.
        /// </summary>
        internal Dictionary<int, List<NetworkSetting>> nicSettingList = new Dictionary<int, List<NetworkSetting>>();
        /// <summary>
        /// Maps a network Identifier to its setting; only its count is read here, to tell whether
        /// any usable setting was found.
        /// </summary>
        internal Dictionary<Guid, NetworkSetting> networkSettingList = new Dictionary<Guid, NetworkSetting>();
        /// <summary>
        /// Maps a network Identifier to the distinct NIC numbers carrying that network. Example:
        /// network A on NICs 1 and 2 gives A -&gt; [1, 2], which becomes the NIC connections of A's
        /// switch.
        /// </summary>
        internal Dictionary<Guid, List<int>> duplicateSettingList = new Dictionary<Guid, List<int>>();
        /// <summary>
        /// Identifiers of networks whose switch has already been attempted, so other NICs of the
        /// same group do not get a second switch.
        /// </summary>
        internal List<Guid> createSwitchList = new List<Guid>();
        /// <summary>
        /// Switches created so far, kept parallel to createVlanList: entry i of one belongs with
        /// entry i of the other.
        /// </summary>
        internal List<NetworkDevice> networkDeviceList = new List<NetworkDevice>();
        internal List<List<NetworkSetting>> createVlanList = new List<List<NetworkSetting>>();

        /// <summary>
        /// Cache that GetDateCenter fills on its first successful lookup.
        /// </summary>
        private PhysicalGroup DataCenter;

        #endregion

        #region PartsBaseの実装

        /// <summary>
        /// 仮想スイッチ操作(VirtualNetworkControl)のコンストラクタです。
        /// </summary>
        public VirtualNetworkControlBase()
            : base()
        {
            // Declares both parameters with their expected types, asks for an update lock on the
            // VM server, and registers the parameter descriptions.
            this.ParamKeyList.Add(
            new KeyValuePair<string, Type>(VMSERVER, typeof(Machine)));
            this.ParamKeyList.Add(
            new KeyValuePair<string, Type>(SERVERGROUP, typeof(ServerGroup)));

            this.LockTarget.AddLockTargetKey(VMSERVER, ASLock.Update, true);

            this.PartsParamsDescription.Add(VMSERVER, new ParamsDescription(Resource.VirtualNetworkControlBase_Part_VMServer));
            this.PartsParamsDescription.Add(SERVERGROUP, new ParamsDescription(Resource.VirtualNetworkControlBase_Part_ServerGroup));
        }

        /// <summary>
        /// 指定されたパラメータを使用して処理を呼びだします。
        /// </summary>
        public override void Invoke()
        {
            //入力チェック　OK
            ValidateParameter();

            // Reload refreshes vmServer in place, and a failure is reported as an invalid
            // argument. Servers without the VMServer type bit end the part quietly.
            if (!this.Reload(ref this.vmServer))
            {
                this.ThrowArgumentException(Resource.Part_MachineInfo);
            }
            if ((this.vmServer.Type & MachineType.VMServer) != MachineType.VMServer)
            {
                return;
            }

            // Hook for derived classes; the base implementation returns false.
            if (IsSkip())
            {
                return;
            }

            // Settings are loaded before the support probe, so a server with no usable settings
            // returns without asking the provider.
            GetNetworkSetting();

            if (networkSettingList.Keys.Count == 0)
            {
                this.Logger(DLevel.INFO, "NetworkSetting doesn't exist.");
                return;
            }

            // An unsupported provider is not an error: progress goes to 90, an INFO status is sent
            // and the part ends.
            if (!IsSupport())
            {
                this.Progress = 90;
                this.Logger(DLevel.INFO, "ConfigureNetwork is not Support.");
                this.StatusDescriptionWithLevel(
                    this, new MessageEventArgs(Resource.VirtualNetworkControlBase_NotSupportMessage,
                    EventHistoryLevel.INFO, Progress));
                return;
            }

            // Both checks run before CreateNetwork, so inconsistent settings fail before any
            // switch or VLAN is touched.
            CheckNicSetting();
            CheckRedundancySetting();
            CreateNetwork();
        }

        internal virtual void ValidateParameter()
        {
            // The as casts turn a wrongly typed parameter into null, which is then rejected as an
            // argument error.
            this.vmServer = (this.PartsParams[VMSERVER] as Machine);
            if (this.vmServer == null)
            {
                this.ThrowArgumentException(Resource.Part_MachineInfo);
            }
            this.serverGroup = (this.PartsParams[SERVERGROUP] as ServerGroup);
            if (this.serverGroup == null)
            {
                this.ThrowArgumentException(Resource.Part_ServerGroupInfo);
            }
        }

        #endregion

        #region

        /// <summary>
        /// Reads the group's network settings and keeps only definitions for virtual or distributed
        /// virtual switches. Each kept setting is added to the three dictionaries, with a NIC
        /// number recorded once per network.
        /// </summary>
        private void GetNetworkSetting(ServerGroup sg)
        {
            this.Logger(DLevel.INFO, "GetNetworkSetting -> {0} (Type:{1} SubType:{2})", sg.Name, sg.Type.ToString(), sg.SubType.ToString());
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                DAONetworkSetting NSDao = t.GetDao<DAONetworkSetting>();

                foreach (ZenvoNor.Model.NetworkSetting setting in NSDao.Enumerate(sg))
                {
                    // Runs backwards so that RemoveAt does not shift definitions that are not yet
                    // checked.
                    for (int i = setting.VlanDefinitions.Count - 1; i >= 0; i--)
                    {
                        if ((setting.VlanDefinitions[i].SwitchType != NetworkDeviceType.VirtualSwitch) &&
                            (setting.VlanDefinitions[i].SwitchType != NetworkDeviceType.DistributedVirtualSwitch))
                        {
                            setting.VlanDefinitions.RemoveAt(i);
                        }
                    }

                    // A setting left with no virtual-switch definitions concerns no virtual
                    // switch, so it is dropped.
                    if (setting.VlanDefinitions.Count == 0)
                    {
                        this.Logger(DLevel.INFO, "skip : Network({0}) has no VlanDifinition. ", setting.Network.Name);
                        continue;
                    }

                    // Indexer assignment means a second setting for the same network replaces the
                    // first here, while both still reach nicSettingList.
                    networkSettingList[setting.Network.Identifier] = setting;
                    if (!duplicateSettingList.ContainsKey(setting.Network.Identifier))
                    {
                        duplicateSettingList.Add(setting.Network.Identifier, new List<int>());
                    }
                    if (!duplicateSettingList[setting.Network.Identifier].Contains(setting.NicNumber))
                    {
                        duplicateSettingList[setting.Network.Identifier].Add(setting.NicNumber);
                    }

                    if (!nicSettingList.ContainsKey(setting.NicNumber))
                    {
                        nicSettingList.Add(setting.NicNumber, new List<NetworkSetting>());
                    }
                    nicSettingList[setting.NicNumber].Add(setting);
                }
            }
        }

        private void GetNetworkSetting()
        {
            // A null group loads nothing, and Invoke then stops at its empty-settings check.
            if (serverGroup == null)
            {
                //va-3.2.5での動作に合わせる。
                return;
            }

            GetNetworkSetting(serverGroup);
            // The parent is read only when the group itself yields no usable settings, and only
            // one level up.
            if (networkSettingList.Keys.Count == 0)
            {
                ServerGroup parent = null;
                parent = ASDataAccess.ServerGroup.GetParent(serverGroup);
                if (parent != null)
                {
                    GetNetworkSetting(parent);
                }
            }
        }

        /// <summary>
        /// Each NIC must describe a single switch; the first NIC that does not is reported with its
        /// number.
        /// </summary>
        private void CheckNicSetting()
        {
            foreach (int nicNumber in nicSettingList.Keys)
            {
                if (!EnableSameSwitchSetting(nicSettingList[nicNumber]))
                {
                    this.ThrowFailOperationException(string.Format(Resource.VirtualNetworkControlBase_ErrorSwitchSetting, nicNumber));
                }
            }
        }

        /// <summary>
        /// The first definition's type and the first non-empty switch name serve as reference.
        /// Every definition must have that type, and any definition that names a switch must name
        /// the same one, ignoring case; unnamed definitions pass. Example: A (VirtualSwitch, vs1)
        /// with B (VirtualSwitch, no name) passes, but B as DistributedVirtualSwitch fails.
        /// </summary>
        private bool EnableSameSwitchSetting(List<NetworkSetting> settingList)
        {
            NetworkDeviceType switchType = GetSwitchType(settingList);
            string switchName = GetSwitchName(settingList);

            // None comes back only when no setting in the list has a definition.
            if (switchType == NetworkDeviceType.None)
            {
                return false;
            }

            foreach (NetworkSetting setting in settingList)
            {
                foreach (VlanDefinition vlanDef in setting.VlanDefinitions)
                {
                    if (switchType != vlanDef.SwitchType)
                    {
                        return false;
                    }

                    //SwitchNameが指定されていれば同じでなければいけない。
                    if (!String.IsNullOrEmpty(vlanDef.SwitchName))
                    {
                        if (String.Compare(switchName, vlanDef.SwitchName, true) != 0)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Networks that share a NIC must also share all their NICs, because only one switch is
        /// built, for the NIC set of the first network.
        /// </summary>
        private void CheckRedundancySetting()
        {
            foreach (int nicNumber in nicSettingList.Keys)
            {
                CheckRedundancySettingByNicNumber(nicNumber);
            }
        }

        /// <summary>
        /// Compares every network on this NIC with the NIC set of the NIC's first network. Example:
        /// NIC 1 carries A and B, A sits on {1, 2} and B only on {1}; the sets differ, so a
        /// redundancy error is raised.
        /// </summary>
        private void CheckRedundancySettingByNicNumber(int nicNumber)
        {
            List<NetworkSetting> list = nicSettingList[nicNumber];
            List<int> originNicNumbers = duplicateSettingList[list[0].Network.Identifier];
            foreach (NetworkSetting setting in list)
            {
                List<int> nicNumbers = duplicateSettingList[setting.Network.Identifier];
                if (!SameNicNumbers(originNicNumbers, nicNumbers))
                {
                    this.ThrowFailOperationException(Resource.VirtualNetworkControlBase_ErrorRedundancySetting);
                }
            }
        }

        /// <summary>
        /// Order-free set comparison: the counts must be equal and every number of the first list
        /// must appear in the second. This relies on each list holding distinct numbers, which
        /// GetNetworkSetting ensures.
        /// </summary>
        private bool SameNicNumbers(List<int> nicNumbers1, List<int> nicNumbers2)
        {
            if (nicNumbers1.Count != nicNumbers2.Count)
            {
                return false;
            }

            foreach (int nicNumber in nicNumbers1)
            {
                if (!nicNumbers2.Contains(nicNumber))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates switches in a first pass and VLANs in a second, so every switch exists and has
        /// had its undefined VLANs removed before any VLAN is added.
        /// </summary>
        private void CreateNetwork()
        {
            foreach (int nicNumber in nicSettingList.Keys)
            {
                // Teamed NICs share one switch. Example: NICs 1 and 2 both carry A and B; NIC 1
                // creates the switch connected to both and records A, so NIC 2 finds A and is
                // skipped.
                if (AlreadyCreateSwitch(nicSettingList[nicNumber]))
                {
                    this.Logger(DLevel.DEBUG, "The virtual switch({0}) has already been made.", nicNumber);
                    continue;
                }

                try
                {
                    NetworkDevice networkDevice = CreateSwitch(nicSettingList[nicNumber]);
                    // A null device leaves this NIC with no locking, deletion or VLAN work.
                    if (networkDevice == null)
                    {
                        continue;
                    }

                    //スイッチをロック
                    VMOperationUtil.LockResourceDetailForSwitch(
                        this, networkDevice, ASLock.Update, Int32.MaxValue, false);

                    try
                    {
                        // Derived classes remove VLANs missing from the settings here; any failure
                        // is only logged, so VLAN creation still follows.
                        DeleteUndefinedVlan(networkDevice, nicSettingList[nicNumber]);
                    }
                    catch (Exception e)
                    {
                        this.Logger(DLevel.DEBUG, e.Message);
                    }

                    networkDeviceList.Add(networkDevice);
                    createVlanList.Add(nicSettingList[nicNumber]);
                }
                finally
                {
                    // Recorded in finally, so a NIC group whose switch failed or returned no
                    // device is not tried again through its other NICs.
                    createSwitchList.Add(nicSettingList[nicNumber][0].Network.Identifier);
                }
            }

            // networkDeviceList and createVlanList grow together, so the same index pairs a switch
            // with its NIC's settings.
            for (int i = 0; i < networkDeviceList.Count; ++i)
            {
                CreateVlan(networkDeviceList[i], createVlanList[i]);
            }
        }

        /// <summary>
        /// Type of the first definition found, or None when no setting has a definition.
        /// </summary>
        private NetworkDeviceType GetSwitchType(List<NetworkSetting> settings)
        {
            foreach (NetworkSetting setting in settings)
            {
                foreach (VlanDefinition vlanDef in setting.VlanDefinitions)
                {
                    return vlanDef.SwitchType;
                }
            }
            return NetworkDeviceType.None;
        }

        /// <summary>
        /// Builds the requests for one switch: an Add profile for a distributed or standard virtual
        /// switch named by GetSwitchName, then one NetWorkConnection profile per NIC of the first
        /// network, each pointing at that name. Example: network A on NICs [1, 2] with switch name
        /// vs1 gives three profiles.
        /// </summary>
        private List<NetworkProfile> CreateSwitchNetworkProfiles(List<NetworkSetting> list)
        {
            List<NetworkProfile> profiles = new List<NetworkProfile>();
            NetworkProfile switchProfile = new NetworkProfile();
            switchProfile.Type = GetSwitchType(list) == NetworkDeviceType.DistributedVirtualSwitch ? NetworkType.DistributedVirtualSwitchCreate : NetworkType.VirtualSwitchCreate;
            switchProfile.Request = ProfileRequest.Add;
            switchProfile.Name = GetSwitchName(list);
            profiles.Add(switchProfile);

            List<int> nicNumbers = duplicateSettingList[list[0].Network.Identifier];
            foreach (int nicNumber in nicNumbers)
            {
                NetworkProfile connectionProfile = new NetworkProfile();
                connectionProfile.Type = NetworkType.NetWorkConnection;
                connectionProfile.IndexId = nicNumber;
                connectionProfile.ConnectedDevice = switchProfile.Name;
                profiles.Add(connectionProfile);
            }

            return profiles;
        }

        /// <summary>
        /// First non-empty switch name across the definitions, or an empty string when no
        /// definition names a switch.
        /// </summary>
        internal string GetSwitchName(List<NetworkSetting> list)
        {
            foreach (NetworkSetting setting in list)
            {
                foreach (VlanDefinition vlanDef in setting.VlanDefinitions)
                {
                    if (!String.IsNullOrEmpty(vlanDef.SwitchName))
                    {
                        return vlanDef.SwitchName;
                    }
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// True when any network of this NIC already had its switch attempted.
        /// </summary>
        private bool AlreadyCreateSwitch(List<NetworkSetting> settingList)
        {
            foreach (NetworkSetting setting in settingList)
            {
                if (createSwitchList.Contains(setting.Network.Identifier))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Implemented by derived classes to add or change VLANs on a switch that CreateNetwork
        /// obtained.
        /// </summary>
        internal abstract void CreateVlan(NetworkDevice networkDevice, List<NetworkSetting> settings);

        /// <summary>
        /// The default does nothing; derived classes may remove VLANs that the settings no longer
        /// define.
        /// </summary>
        internal virtual void DeleteUndefinedVlan(NetworkDevice networkDevice, List<NetworkSetting> settings)
        {
        }

        /// <summary>
        /// Vlan追加用NetworkProfileを作成します
        /// </summary>
        internal NetworkProfile CreateAddVlanProfile(NetworkDevice networkDevice, VlanDefinition vlanDef)
        {
            NetworkProfile request = new NetworkProfile();
            request.Request = ProfileRequest.Add;

            // Unlike an update request, no TargetGuid is set here.
            SetNetworkProfile(request, networkDevice, vlanDef);
            return request;
        }

        /// <summary>
        /// 既存のVlanを変更する為のNetworkProfileを作成します
        /// </summary>
        internal NetworkProfile CreateModifyVlanProfile(NetworkDevice networkDevice, VlanDefinition vlanDef, DeviceVlan target)
        {
            NetworkProfile request = new NetworkProfile();
            request.Request = ProfileRequest.Update;
            // TargetGuid names the existing VLAN record to change, while the name and IDs come
            // from the definition.
            request.TargetGuid = target.Identifier;

            SetNetworkProfile(request, networkDevice, vlanDef);
            return request;
        }

        /// <summary>
        /// 定義されていない既存のVlanを削除する為のNetworkProfileを作成します。
        /// </summary>
        internal NetworkProfile CreateRemoveVlanProfile(NetworkDevice networkDevice, DeviceVlan target)
        {
            // A deletion carries only the target Identifier, type and request; name, device and
            // VLAN IDs are left unset.
            NetworkProfile profile = new NetworkProfile();
            profile.TargetGuid = target.Identifier;
            profile.Type = NetworkType.Vlan;
            profile.Request = ProfileRequest.Delete;

            return profile;
        }

        /// <summary>
        /// Fills the fields shared by add and update requests and maps the VLAN type. UplinkPublic
        /// sends one tagged VLAN ID, ContainerPrivate a range from PrimaryId to SecondaryId, and
        /// NonTagging an untagged port group. DownlinkPrivate leaves the VLAN type and IDs as the
        /// new profile had them.
        /// </summary>
        private void SetNetworkProfile(NetworkProfile request, NetworkDevice networkDevice, VlanDefinition vlanDef)
        {
            request.Name = vlanDef.Name;
            // A null device leaves ConnectedDevice unset.
            if (networkDevice != null)
            {
                request.ConnectedDevice = networkDevice.Name;
            }
            request.Type = NetworkType.Vlan;
            switch (vlanDef.Type)
            {
                case VlanType.UplinkPublic:
                    //VLAN IDの使用を指定
                    request.ProfileVlanType = ProfileVlanType.TaggingVlanId;
                    request.VlanId = vlanDef.PrimaryId;
                    break;
                case VlanType.ContainerPrivate:
                    //VLAN_IDとRange_MAXの使用を指定
                    request.ProfileVlanType = ProfileVlanType.TaggingVlanRange;
                    request.VlanId = vlanDef.PrimaryId;
                    request.ExtendVlanId = vlanDef.SecondaryId;
                    break;
                case VlanType.DownlinkPrivate:
                    //指定なし
                    break;
                case VlanType.NonTagging:
                    //指定なし
                    request.ProfileVlanType = ProfileVlanType.Untagging;
                    break;
            }
        }

        /// <summary>
        /// Probes for support by asking the factory for an operation with no device and an empty
        /// profile list; a null result means the VM server's provider cannot configure networks.
        /// </summary>
        private bool IsSupport()
        {
            List<NetworkProfile> profileList = new List<NetworkProfile>();
            return (OperationFactory.ConfigureNetwork(null, vmServer, null, null, profileList) != null);
        }

        /// <summary>
        /// 派生クラスでオーバーライドするメソッド。スキップするかどうか判定します
        /// </summary>
        internal virtual bool IsSkip()
        {
            return false;
        }

        /// <summary>
        /// Sends the switch and NIC connection profiles to the provider, then returns the device
        /// held by the resulting operation.
        /// </summary>
        private NetworkDevice CreateSwitch(List<NetworkSetting> settingList)
        {
            List<NetworkProfile> profileList = CreateSwitchNetworkProfiles(settingList);

            //仮想スイッチの作成
            this.Operation =
                OperationFactory.ConfigureNetwork(null, vmServer, null, null, profileList);

            if (this.Operation == null)
            {
                this.ThrowNotSupportedException(Resource.VirtualNetworkControlBase_NotSupport);
            }

            try
            {
                ProviderOperation operation = new ProviderOperation(this);
                operation.InvokeOperation(Operation);
            }
            catch (ConnectionException e)
            {
                // Connection failures are rethrown whatever throwException says.
                this.Logger(DLevel.DEBUG, e.GetType().Name);
                this.Logger(DLevel.DEBUG, e.Message);
                throw;
            }
            catch (Exception e)
            {
                this.Logger(DLevel.DEBUG, e.GetType().Name);
                this.Logger(DLevel.DEBUG, e.Message);
                // With throwException false, the error becomes a WARN status naming the first
                // network, and the method still returns whatever device the operation holds.
                if (throwException)
                {
                    throw;
                }
                string networkName = (settingList.Count > 0) ? settingList[0].Network.Name : String.Empty;
                this.StatusDescriptionWithLevel(
                    this, new MessageEventArgs(string.Format(Resource.VirtualNetworkControlBase_ErrorSettingSwitch, networkName, e.Message),
                    EventHistoryLevel.WARN, Progress));
            }
            // Casts the operation from ConfigureNetwork to IConfigureNetwork and reads the switch
            // device from it after the invocation.
            return ((ZenvoNor.Provider.IConfigureNetwork)this.Operation).NetworkDevice;
        }

        /// <summary>
        /// Returns the VM server's first physical group of type DataCenter, cached after the first
        /// lookup; when none exists, the failure goes through ThrowFailOperationException.
        /// </summary>
        private PhysicalGroup GetDateCenter()
        {
            if (DataCenter != null)
            {
                return DataCenter;
            }

            foreach (PhysicalGroup group in DataAccess.PhysicalGroup.Enumerate(this.vmServer))
            {
                if (group.Type == PhysicalGroupType.DataCenter)
                {
                    this.DataCenter = group;
                    break;
                }
            }

            if (DataCenter == null)
            {
                this.ThrowFailOperationException(Resource.InitializeVirtualMachineServer_CannotGetDatacenterInfo);
            }
            return DataCenter;
        }
    }
}

/*
 * Plans NIC changes for a VMware virtual machine from a network model and turns them into device
 * config specs. PrepareObjectImpl runs first: it takes the first model, refreshes the target host,
 * and collects the host's port group names by kind. It also numbers the VM's existing ethernet
 * cards from 1 in sorted order, and in force mode rewrites the profile requests. ValidateImpl
 * pairs each index from 1 to VirtualNicCount with its card and profile, rejects unsupported
 * requests, and redirects unusable port groups to "Unknown Network". Where hot add or remove is
 * not supported, it lowers the request to None. ConfigureDevice then appends an add, remove or
 * update spec for each pair and reports whether it added any, relying on the fields that
 * PrepareObjectImpl filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;
using System.Web.Services.Description;
using System.Xml.Serialization;
using System.Xml.Schema;

using System.Drawing.Text;
using System.Drawing.Drawing2D;

using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// Builder for NIC device specs. Its private fields are filled by PrepareObjectImpl and then
    /// read by ValidateImpl and ConfigureDevice, so those two depend on PrepareObjectImpl having
    /// run on the same instance.
    /// </summary>
    internal class NetworkDeviceConfigBuilderSpec : DeviceConfigSpecBuilderSpec
    {
        #region --- プライベート変数 ---

        /// <summary>
        /// The first element of Models, cast with as. It stays null when Models is empty or holds
        /// another type, and ValidateImpl then throws.
        /// </summary>
        private NetworkDeviceConfigBuilderModel model;

        /// <summary>
        /// 強制実行. 対象port group がない場合はDefaultを使う.
        /// </summary>
        private bool force;

        /// <summary>
        /// TargetHost上のPortgroup一覧
        /// </summary>
        private string[] portGroupNamesOnTargeHost;

        /// <summary>
        /// TargetHost上のVmKernel一覧
        /// </summary>
        private string[] vmKernelNamesOnTargeHost;
        
        /// <summary>
        /// TargetHost上のServiceConsole一覧
        /// </summary>
        private string[] serviceConsoleNamesOnTargeHost;
        
        /// <summary>
        /// TargetHost上のUpLink一覧
        /// </summary>
        private string[] upLinkNamesOnTargeHost;

        /// <summary>
        /// 連想配列型のnic一覧
        /// </summary>
        private SortedDictionary<int, VirtualEthernetCard> vEthernetCardDict;

        /// <summary>
        /// DVPortgroup の情報
        /// </summary>
        private DvPortgroupInfo[] dvPortgroupInfos;

        /// <summary>
        /// 設定可能な上限数
        /// </summary>
        private int MaxLimitNumNic;

        #endregion

        #region --- パブリック変数 ---

        public Dictionary<int, VimApi.VirtualEthernetCard> NicInCustomProperty;

        #endregion

        #region --- インタフェース ---

        /// <summary>
        /// Names NetworkDeviceConfigBuilderModel as the single model type. PrepareObjectImpl still
        /// checks the cast itself and stops quietly on a mismatch.
        /// </summary>
        protected override Type[] ConfigureModelType
        {
            get { return new Type[] { typeof(NetworkDeviceConfigBuilderModel) }; }
        }
        #endregion

        #region --- コンストラクタ ---

        /// <summary>
        /// Passes every argument to the base builder unchanged; the only extra step is setting the
        /// inherited DeviceKey to zero.
        /// </summary>
        internal NetworkDeviceConfigBuilderSpec(VMwareOperation.NotifyMessageMethod method, HostSystem targetHost, 
            VirtualMachine targetVM, RecommendedReconfigOption reconfigOption)
        	:base(method, targetHost, targetVM, reconfigOption)
        {
            DeviceKey = 0;
        }

        #endregion

        #region --- プライベートメソッド（内部） ---

        /// <summary>
        /// Check portgroup on TargetVM
        /// </summary>
        /// <param name="profile">instance of NeworkProfile class.</param>
        private void checkPortGroupName(ZenvoNor.Model.NetworkProfile profile)
        {
            // Checks first that the name exists among all standard and distributed port groups on
            // the host, and only then checks which kind it is. Each failing branch replaces
            // ConnectedDevice with "Unknown Network", reports through ErrorProcess and returns, so
            // a profile yields at most one message.
            if (false == Array.Exists<string>(portGroupNamesOnTargeHost, delegate(string host) { return host == profile.ConnectedDevice; }))
            {
                // The original name is kept before overwriting so the message can show what was
                // asked for. An empty name picks the message that omits the port group.
                string sConnectedDevice = profile.ConnectedDevice;
                profile.ConnectedDevice = "Unknown Network";
                if (string.IsNullOrEmpty(sConnectedDevice))
                {
                    // ターゲットホストに設定portgroupが存在しません。default仮想ネットワーク設定を使用します。(ホスト名)
                    ErrorProcess(Resource.VMSHasNoPortGroup, TargetHost.Name);
                }
                else
                {
                    // ターゲットホストに設定(portgroup)が存在しません。default仮想ネットワーク設定を使用します。(ホスト名,portgroup名)
                    ErrorProcess(Resource.VMSNotHasPortGroup, TargetHost.Name, sConnectedDevice);
                }
                return;
            }

            // A name that passed the existence check can still be a standard port group with a
            // host-type port, which CreatePortGroupListAndInfo puts in the VMkernel list. Such
            // names are turned away here.
            if (Array.Exists<string>(vmKernelNamesOnTargeHost, delegate(string host) { return !string.IsNullOrEmpty(profile.ConnectedDevice) && host == profile.ConnectedDevice; }))
            {
                string sConnectedDevice = profile.ConnectedDevice;
                profile.ConnectedDevice = "Unknown Network";
                //指定した(portgroup)はVMKernelポートグループであるため、default仮想ネットワーク設定を使用します。(portgroupのName)
                ErrorProcess(Resource.CanNotConnectVMKernelPortgroup, sConnectedDevice);
                return;
            }
            // Port groups with a systemManagement-type port are turned away the same way, and the
            // host name is added to the message.
            if (Array.Exists<string>(serviceConsoleNamesOnTargeHost, delegate(string host) { return !string.IsNullOrEmpty(profile.ConnectedDevice) && host == profile.ConnectedDevice; }))
            {
                string sConnectedDevice = profile.ConnectedDevice;
                profile.ConnectedDevice = "Unknown Network";
                //指定した(portgroup)はManagedポートグループであるため、default仮想ネットワーク設定を使用します。(portgroupのName,ホスト名)
                ErrorProcess(Resource.CanNotConnectManagedPortgroup, sConnectedDevice, TargetHost.Name);
                return;
            }
            // Uplink port group names of the distributed switches are the last kind checked. The
            // empty-name guard in each predicate keeps an empty ConnectedDevice from matching an
            // empty entry.
            if (Array.Exists<string>(upLinkNamesOnTargeHost, delegate(string host) { return !string.IsNullOrEmpty(profile.ConnectedDevice) && host == profile.ConnectedDevice; }))
            {
                string sConnectedDevice = profile.ConnectedDevice;
                profile.ConnectedDevice = "Unknown Network";
                //指定した(portgroup)はUplinkポートグループであるため、default仮想ネットワーク設定を使用します。(portgroupのName,ホスト名)
                ErrorProcess(Resource.CanNotConnectUplinkPortgroup, sConnectedDevice, TargetHost.Name);
                return;
            }

            return;
        }

        /// <summary>
        /// Check to max think for nic on TargetVM
        /// </summary>
        /// <param name="profile">instance of NeworkProfile class.</param>
        private void checkTrafficShaping(ZenvoNor.Model.NetworkProfile profile)
        {
            // The check applies only when at least one policy asks for band control; an empty
            // policy list skips it. It runs after checkPortGroupName, so a name already replaced
            // by "Unknown Network" is looked up under that name and, unless a distributed port
            // group has it, throws.
            if (profile.TrafficShapingPolicies.Any(t => t.BandControl != BandControlType.None) == true)
            {
                // TrafficShapingが指定された場合 は Dists Switches情報が必要.
                var info = dvPortgroupInfos.FirstOrDefault(p => p.Name == profile.ConnectedDevice);
                // Traffic shaping is allowed only on a distributed port group, so a name that
                // matches no DvPortgroupInfo entry throws.
                if (info.IsNull() == true)
                {
                    throw new OperationException(Resource.TrafficShapingOnlyDvs);
                }
                // When the port group has no config or no policy, the override check is skipped
                // and the request passes. Only an explicit shapingOverrideAllowed of false throws.
                if ((info.DvPortgroup.Config.IsNotNull() == true) && (info.DvPortgroup.Config.policy.IsNotNull() == true))
                {
                    if (info.DvPortgroup.Config.policy.shapingOverrideAllowed.Not() == true)
                    {
                        throw new OperationException(string.Format(Resource.NotPermittedOverrideTrafficShaping, info.Name));
                    }
                }
            }

            return;
        }

        /// <summary>
        /// ホットアド対応しているかをチェックする
        /// (対応していない場合はダウングレードを行い、プロビジョニングを継続する。)
        /// </summary>
        private void checkHotAdd(ZenvoNor.Model.NetworkProfile profile)
        {
            // Builds the same card type that ConfigureDevice would add, with the same
            // VirtualPCNet32 fallback, so the hot-add check matches the card that is created
            // later.
            VirtualEthernetCard card = VirtualEthernetCardObject.CreateInstance(ReconfigOption.RecommendedEthernetCard);
            if (card == null)
            {
                card = new VirtualPCNet32();
            }

            // Each card type is matched with its own option type. A failed check logs, sets the
            // request to None, which ConfigureDevice does not turn into an add spec, and returns,
            // so it logs once. A card of none of these types passes unchecked.
            if (card is VirtualE1000e)
            {
                if (ReconfigOption.SupportedHotAdd<VirtualE1000eOption>() == false)
                {
                    PrintLog(Resource.NotSupportedHotAddNic);
                    profile.Request = ProfileRequest.None;
                    return;
                }
            }
            if (card is VirtualE1000)
            {
                if (ReconfigOption.SupportedHotAdd<VirtualE1000Option>() == false)
                {
                    PrintLog(Resource.NotSupportedHotAddNic);
                    profile.Request = ProfileRequest.None;
                    return;
                }
            }
            if (card is VirtualVmxnet2)
            {
                if (ReconfigOption.SupportedHotAdd<VirtualVmxnet2Option>() == false)
                {
                    PrintLog(Resource.NotSupportedHotAddNic);
                    profile.Request = ProfileRequest.None;
                    return;
                }
            }
            if (card is VirtualVmxnet3)
            {
                if (ReconfigOption.SupportedHotAdd<VirtualVmxnet3Option>() == false)
                {
                    PrintLog(Resource.NotSupportedHotAddNic);
                    profile.Request = ProfileRequest.None;
                    return;
                }
            }
            if (card is VirtualPCNet32)
            {
                if (ReconfigOption.SupportedHotAdd<VirtualPCNet32Option>() == false)
                {
                    PrintLog(Resource.NotSupportedHotAddNic);
                    profile.Request = ProfileRequest.None;
                }
            }
        }

        /// <summary>
        /// ホットリムーブ対応しているかをチェックする。
        /// (対応していない場合はダウングレードを行い、プロビジョニングを継続する。)
        /// </summary>
        private void checkHotRemove(ZenvoNor.Model.NetworkProfile profile, VirtualEthernetCard nic)
        {
            // Same pattern as checkHotAdd, but on the existing card being removed. A downgraded
            // request leaves the card in place, and ConfigureDevice only logs the None.
            if (nic is VirtualE1000e)
            {
                if (ReconfigOption.SupportedHotRemove<VirtualE1000eOption>() == false)
                {
                    PrintLog(Resource.NotSupportedHotRemoveNic);
                    profile.Request = ProfileRequest.None;
                    return;
                }
            }
            if (nic is VirtualE1000)
            {
                if (ReconfigOption.SupportedHotRemove<VirtualE1000Option>() == false)
                {
                    PrintLog(Resource.NotSupportedHotRemoveNic);
                    profile.Request = ProfileRequest.None;
                    return;
                }
            }
            if (nic is VirtualVmxnet2)
            {
                if (ReconfigOption.SupportedHotRemove<VirtualVmxnet2Option>() == false)
                {
                    PrintLog(Resource.NotSupportedHotRemoveNic);
                    profile.Request = ProfileRequest.None;
                    return;
                }
            }
            if (nic is VirtualVmxnet3)
            {
                if (ReconfigOption.SupportedHotRemove<VirtualVmxnet3Option>() == false)
                {
                    PrintLog(Resource.NotSupportedHotRemoveNic);
                    profile.Request = ProfileRequest.None;
                    return;
                }
            }
            if (nic is VirtualPCNet32)
            {
                if (ReconfigOption.SupportedHotRemove<VirtualPCNet32Option>() == false)
                {
                    PrintLog(Resource.NotSupportedHotRemoveNic);
                    profile.Request = ProfileRequest.None;
                }
            }
        }

        /// <summary>
        /// Keys are 1-based positions in the sorted card list. For example, with three cards,
        /// indexes 1 to 3 return cards and index 4 returns null, which the callers treat as a free
        /// slot for Add.
        /// </summary>
        private VirtualEthernetCard GetVirtualEthernetCard(int index)
        {
            if (vEthernetCardDict == null || vEthernetCardDict.Count == 0)
            {
                return null;
            }
            else if (vEthernetCardDict.ContainsKey(index))
            {
                return vEthernetCardDict[index];
            }
            return null;
        }

        /// <summary>
        /// Fills dvPortgroupInfos and the four name arrays that checkPortGroupName and
        /// checkTrafficShaping read. Standard port groups go into the full list and may also go
        /// into the VMkernel or service console lists. Distributed port groups go into the full
        /// list, and uplink port groups go only into the uplink list.
        /// </summary>
        private void CreatePortGroupListAndInfo()
        {
            // standard/DistributedVソースポートグループリストアップ
            var opeSet = new ManagedObjectPack(TargetHost.Conn);

            var svslist = DistributedVirtualSwitchBase.FindAll(TargetHost.Conn);
            // All distributed switches and port groups on the connection are added to one pack so
            // a single RefreshAll updates them before the host network info is built from them.
            Array.ForEach(svslist, svs=>opeSet.Add(svs));
            
            var pglist = DistributedVirtualPortgroup.FindAll(TargetHost.Conn);
            Array.ForEach(pglist, pg=>opeSet.Add(pg));

            // Must come before GetHostNetworkInfoObject, which is given the same switch and port
            // group objects.
            opeSet.RefreshAll();
            
            // Port, PortgroupKey登録
            var networkInfo = TargetHost.GetHostNetworkInfoObject(svslist, pglist);

            // Portgroup作成
            dvPortgroupInfos = DvPortgroupInfo.CreateDvPortgroupInfo(networkInfo);
            
            // 結果リスト化
            List<string> portGroupNameList = new List<string>();
            List<string> vmKernelNameList = new List<string>();
            List<string> serviceConsoleNameList = new List<string>();
            List<string> upLinkNameList = new List<string>();
            // standard
            foreach (var sv in networkInfo.HostSvSwitches)
            {
                foreach (var p in sv.Portgroups)
                {
                    // The name is listed even when the port group has no ports; only the kind
                    // classification below needs ports.
                    VMwareLogger.Trace5.Log(string.Format("{0} has virtual port group[{1}]", TargetHost.Name, p.spec.name));
                    portGroupNameList.Add(p.spec.name);
                    if (p.port == null || p.port.Length == 0)
                    {
                        continue;
                    }

                    // A port group with ports of both host and systemManagement type lands in both
                    // the VMkernel and the service console lists.
                    if (Array.Exists(p.port, port => PortGroupConnecteeType.host == VMwareEnum.ConvertToPortGroupConnecteeType(port.type)))
                    {
                        vmKernelNameList.Add(p.spec.name);
                    }
                    if (Array.Exists(p.port, port => PortGroupConnecteeType.systemManagement == VMwareEnum.ConvertToPortGroupConnecteeType(port.type)))
                    {
                        serviceConsoleNameList.Add(p.spec.name);
                    }
                }
            }
            // standard/distributed virtual swtich
            {
                // Port groups of all distributed switches are gathered first and added to the full
                // list after the switch loop.
                List<DistributedVirtualPortgroup> pglist1 = new List<DistributedVirtualPortgroup>();
                foreach (var sv2 in networkInfo.HostDvSwitches)
                {
                    pglist1.AddRange(sv2.Portgroups);
                    foreach (var p in sv2.UplinkPortgroups)
                    {
                        upLinkNameList.Add(p.Name);
                    }
                }
                foreach (var p in pglist1.ToArray())
                {
                    portGroupNameList.Add(p.Name);
                }
                
                // Each call replaces the arrays as a whole instead of appending to earlier
                // results.
                portGroupNamesOnTargeHost = portGroupNameList.ToArray();

                vmKernelNamesOnTargeHost = vmKernelNameList.ToArray();
                serviceConsoleNamesOnTargeHost = serviceConsoleNameList.ToArray();
                upLinkNamesOnTargeHost = upLinkNameList.ToArray();
            }
        }
        #endregion

        #region --- プロテクテッドメソッド ---
        protected override void PrepareObjectImpl()
        {
            #region --- Modelチェック ---

            // Every early return leaves the lists and card index unbuilt. Later steps then see a
            // null model or an unprepared state.
            if (ObjectExtension.IsNull(Models) == true || Models.Length == 0)
            {
                // Modelsが無い場合は処理しない。
                return;
            }

            // 最初の要素のみを対象とする
            this.model = Models[0] as NetworkDeviceConfigBuilderModel;
            if (ObjectExtension.IsNull(this.model) == true)
            {
                // Modelが無い場合、もしくは、要素の型がModelTypesと合致しない場合は処理しない。
                return;
            }

            // A model that failed its own validation stops here, before any host query.
            if (this.model.SuccessValidate == false)
            {
                return;
            }

            #endregion

            // Copies the model's Force flag, which later decides whether ChangeProfileRequesst
            // runs.
            this.force = this.model.Force;

            #region --- Host上のPortgroup名称、VirtualNic一覧作成 ---
            // Host name and network info are refreshed before the lists are built, because the
            // lists and the ErrorProcess messages read them.
            TargetHost.RefreshName();
            TargetHost.RefreshNetworkInfo();
            CreatePortGroupListAndInfo();
            VirtualEthernetCard[] nictemp = TargetVM.GetVirtualDevicesWithoutSnapshot<VirtualEthernetCard>();

            // Sorting gives stable positions. The card at sorted position i gets key i+1, so with
            // two cards the keys 1 and 2 line up with profile indexes 1 and 2 of the model.
            Array.Sort(nictemp, VirtualEthernetCardObject.SortKey());

            vEthernetCardDict = new SortedDictionary<int, VirtualEthernetCard>();
            int rawCount = 0;
            for (int i = 0; i < nictemp.Length; i++)
            {
                rawCount = i + 1;
                vEthernetCardDict.Add(rawCount, nictemp[i]);
            }

            #endregion
            // A value of zero means no limit: both loops compare against it only when it is
            // non-zero.
            MaxLimitNumNic = ReconfigOption.SupportedMaxHwLimitNumNic;

            // Without force, profile requests are left exactly as the model gives them.
            if (force == false)
            {
                return;
            }
            ChangeProfileRequesst();
        }

        /// <summary>
        /// Logs one line per card, chosen by its backing type. A distributed port backing shows the
        /// switch UUID and the portgroupKey, falling back to portKey when that key is empty. A
        /// device backing shows the device name, with an empty string for null. Other backings, or
        /// a missing port, produce no line.
        /// </summary>
        protected override void PrintLogObjectImpl()
        {
            VMwareLogger.Trace1.Log(string.Format("Network : Force[{0}]", force));
            foreach (KeyValuePair<int, VimApi.VirtualEthernetCard> o in vEthernetCardDict)
            {
                VirtualEthernetCardDistributedVirtualPortBackingInfo backing = o.Value.backing as VirtualEthernetCardDistributedVirtualPortBackingInfo;
                if (backing != null)
                {
                    if (backing.port != null)
                    {
                        string pg = string.IsNullOrEmpty(backing.port.portgroupKey) ? backing.port.portKey : backing.port.portgroupKey;
                        VMwareLogger.Trace1.Log(string.Format("Network : Index[{0}] Key[{1}] SW[{2}] GP[{3}]", o.Key, o.Value.key, backing.port.switchUuid, pg));
                    }
                    continue;
                }
                VirtualDeviceDeviceBackingInfo dbacking = o.Value.backing as VirtualDeviceDeviceBackingInfo;
                if (dbacking != null)
                {
                    string dn = string.IsNullOrEmpty(dbacking.deviceName) ? "" : dbacking.deviceName;
                    VMwareLogger.Trace1.Log(string.Format("Network : Index[{0}] Key[{1}] Device[{2}]", o.Key, o.Value.key, dn));
                    continue;
                }
            }
        }

        /// <summary>
        /// Walks the indexes 1 to VirtualNicCount and checks each card/profile pair by request. It
        /// may throw, and it may change ConnectedDevice or lower Request to None for
        /// ConfigureDevice to act on.
        /// </summary>
        protected override void ValidateImpl()
        {
            base.ValidateImpl();

            if (ObjectExtension.IsNull(model) == true)
            {
                // Modelが無い場合、もしくは、要素の型がModelTypesと合致しない場合は処理しない。
                throw new OperationException("Model is not specified.");
            }

            for (int i = 1; i <= model.VirtualNicCount; i++)
            {
                VirtualEthernetCard nic = GetVirtualEthernetCard(i);
                var profile = model.GetNetworkProfile(i);

                // define the number of limits (SM-3341)
                if (MaxLimitNumNic != 0 && i > MaxLimitNumNic && profile != null)
                {
                    PrintLog(string.Format(Resource.OverSupportedMaxNumNic, TargetVM.Name, MaxLimitNumNic));
                    return;
                }

                // 状態チェック
                if (profile != null && !object.Equals(profile.Request, ProfileRequest.None))
                {
                    // Suspend状態の場合はハードウェア構成変更を行うとエラーになる
                    if (TargetVM.PowerState == VirtualMachinePowerState.suspended)
                    {
                        throw new OperationException(string.Format(Resource.SuspendNotAllowedNicMod, TargetVM.Name));
                    }
                }

                // An existing card accepts Update, Remove, Connect, Change or None. Add on a slot
                // that already holds a card throws NotSupportedException.
                if (nic != null && profile != null)
                {
                    if (
                            !object.Equals(profile.Request, ProfileRequest.Update) 
                         && !object.Equals(profile.Request, ProfileRequest.Remove) 
                         && !object.Equals(profile.Request, ProfileRequest.Connect) 
                         && !object.Equals(profile.Request, ProfileRequest.Change)
                         && !object.Equals(profile.Request, ProfileRequest.None) 
                       ) 
                    {
                        throw new NotSupportedException("Invalid request : " + profile.Request);
                    }

                    if (object.Equals(profile.Request, ProfileRequest.Update) || object.Equals(profile.Request, ProfileRequest.Change))
                    {
                        // port groupを空文字に指定された場合、forceの値によらずdefaultに変更するように軌道修正
                        if (string.IsNullOrEmpty(profile.ConnectedDevice))
                        {
                            profile.ConnectedDevice = "Unknown Network";
                            PrintLog(Resource.PortGroupNotSpecified);
                            continue;
                        }
                    }

                    if (object.Equals(profile.Request, ProfileRequest.Update) || object.Equals(profile.Request, ProfileRequest.Change))
                    {
                        #region --- 指定したポートグループが存在するかを確認する ---
                        checkPortGroupName(profile);
                        #endregion
                        #region --- TrafficShaping指定時の情報チェック ---
                        checkTrafficShaping(profile);
                        #endregion
                    }
                    
                    if (object.Equals(profile.Request, ProfileRequest.Remove))
                    {
                        // The hot-remove check runs only when CheckConfigurationForRunning returns
                        // true. Otherwise the Remove is kept as requested.
                        if (CheckConfigurationForRunning() == true)
                        {
                            #region --- ホットリムーブ可否チェック ---
                            checkHotRemove(profile, nic);
                            #endregion
                        }
                    }
                }

                // A free slot accepts only Add or None. Unlike Update, an Add with an empty port
                // group name throws instead of falling back.
                if (nic == null && profile != null)
                {
                    if (!object.Equals(profile.Request, ProfileRequest.Add) && !object.Equals(profile.Request, ProfileRequest.None))
                    {
                        throw new NotSupportedException("Invalid request : " + profile.Request);
                    }

                    if (object.Equals(profile.Request, ProfileRequest.Add))
                    {
                        if (string.IsNullOrEmpty(profile.ConnectedDevice) == true)
                        {
                            throw new OperationException(Resource.PortGroupNotSpecified);
                        }
                    }

                    if (object.Equals(profile.Request, ProfileRequest.Add))
                    {
                        #region --- 指定したポートグループが存在するかを確認する ---
                        checkPortGroupName(profile);
                        #endregion
                        #region --- TrafficShaping指定時の情報チェック ---
                        checkTrafficShaping(profile);
                        #endregion
                    }

                    if (object.Equals(profile.Request, ProfileRequest.Add))
                    {
                        // The hot-add check runs only when CheckConfigurationForRunning returns
                        // true, and it may lower the Add to None.
                        if (CheckConfigurationForRunning() == true)
                        {
                            #region --- ホットアド可否チェック ---
                            checkHotAdd(profile);
                            #endregion
                        }
                    }
                }
            }
            
            return;
        }

        /// <summary>
        /// Returns false without touching specList when model validation failed. Otherwise it adds
        /// at most one spec per index and returns true only if at least one spec was added; a null
        /// spec from a factory is skipped.
        /// </summary>
        protected override bool ConfigureDevice(ref List<VirtualDeviceConfigSpec> specList)
        {
            if (model.SuccessValidate == false)
            {
                return false;
            }

            bool configSizeChanged = false;
            for (int i = 1; i <= model.VirtualNicCount; i++)
            {
                VirtualEthernetCard nic = GetVirtualEthernetCard(i);
                var profile = model.GetNetworkProfile(i);

                // define the number of limits (SM-3341)
                if (MaxLimitNumNic != 0 && i > MaxLimitNumNic)
                {
                    break;
                }

                if (nic != null && profile != null)
                {
                    if (object.Equals(profile.Request, ProfileRequest.Remove))
                    {
                        VirtualDeviceConfigSpec vdcspec = VirtualEthernetCardObject.CreateRemoveConfigSpec(nic);
                        if (ObjectExtension.IsNotNull(vdcspec) == true)
                        {
                            configSizeChanged = true;
                            specList.Add(vdcspec);
                        }
                        continue;
                    }
                    if (object.Equals(profile.Request, ProfileRequest.Update) || object.Equals(profile.Request, ProfileRequest.Change))
                    {
                        VirtualEthernetCardBindSpec bindspec = new VirtualEthernetCardBindSpec();
                        // The port group name and the requested connected state go into the bind
                        // spec for both Update and Change.
                        bindspec.Name = profile.ConnectedDevice;
                        bindspec.IsConnected = profile.ActiveState;
                        // FindByName returns null for standard port group names, so DvSwitch and
                        // DvPortgroup stay unset and only the name is bound.
                        var info = DvPortgroupInfo.FindByName(profile.ConnectedDevice, dvPortgroupInfos);
                        if (info != null)
                        {
                            bindspec.DvSwitch = info.DvSwitch;
                            bindspec.DvPortgroup = info.DvPortgroup;
                        }
                        VirtualDeviceConfigSpec vdcspec = VirtualEthernetCardObject.CreateUpdateConfigSpec(nic, bindspec, TargetVM.PowerState);
                        if (ObjectExtension.IsNotNull(vdcspec) == true)
                        {
                            configSizeChanged = true;
                            specList.Add(vdcspec);
                        }
                        continue;
                    }
                    if (object.Equals(profile.Request, ProfileRequest.Connect))
                    {
                        // Connect sets only IsConnected, with no name or switch, so just the
                        // connection state is passed to CreateUpdateConfigSpec.
                        VirtualEthernetCardBindSpec bindspec = new VirtualEthernetCardBindSpec();
                        bindspec.IsConnected = profile.ActiveState;
                        VirtualDeviceConfigSpec vdcspec = VirtualEthernetCardObject.CreateUpdateConfigSpec(nic, bindspec, TargetVM.PowerState);
                        if (ObjectExtension.IsNotNull(vdcspec) == true)
                        {
                            configSizeChanged = true;
                            specList.Add(vdcspec);
                        }
                        continue;
                    }
                    
                    // Existing cards with None, including those lowered by checkHotRemove, only
                    // get a trace line with the card key.
                    if (object.Equals(profile.Request, ProfileRequest.None))
                    {
                        VMwareLogger.Trace1.Log("none type : " + nic.key);
                        continue;
                    }
                    VMwareLogger.Trace1.Log("Invalid request type : " + nic.key);
                }

                if (nic == null && profile != null)
                {
                    if (object.Equals(profile.Request, ProfileRequest.Add))
                    {
                        // Same card type choice and fallback as checkHotAdd, so the card that was
                        // checked for hot add is the one added.
                        VirtualEthernetCard virtualNic = VirtualEthernetCardObject.CreateInstance(ReconfigOption.RecommendedEthernetCard);
                        if (virtualNic == null)
                        {
                            virtualNic = new VirtualPCNet32();
                        }

                        VirtualEthernetCardBindSpec bindspec = new VirtualEthernetCardBindSpec();
                        bindspec.Name = profile.ConnectedDevice;
                        bindspec.IsConnected = profile.ActiveState;
                        var info = DvPortgroupInfo.FindByName(profile.ConnectedDevice, dvPortgroupInfos);
                        if (info != null)
                        {
                            bindspec.DvSwitch = info.DvSwitch;
                            bindspec.DvPortgroup = info.DvPortgroup;
                        }
                        // Add uses CreateAddConfigSpec with a new card instance, while Update and
                        // Change pass the existing card to CreateUpdateConfigSpec.
                        VirtualDeviceConfigSpec vdcspec = VirtualEthernetCardObject.CreateAddConfigSpec(virtualNic, bindspec);
                        if (ObjectExtension.IsNotNull(vdcspec) == true)
                        {
                            specList.Add(vdcspec);
                            configSizeChanged = true;
                        }
                        continue;
                    }

                    // A free slot with a non-Add request, such as None after a hot-add downgrade,
                    // is only logged.
                    VMwareLogger.Trace1.Log("Invalid request type : " + profile.IndexId);
                }
            }

            return configSizeChanged;
        }

        #endregion

        /// <summary>
        /// Force mode only. Every profile is set to ActiveState true, and an Update on a slot with
        /// no card becomes an Add. Cards past the last model index get new Remove profiles.
        /// </summary>
        private void ChangeProfileRequesst()
        {
            int rawCount = 0;
            // After this loop rawCount equals VirtualNicCount, or zero when there are no profile
            // slots, and the second loop starts from it.
            for (int i = 0; i < model.VirtualNicCount; i++)
            {
                rawCount = i + 1;
                VirtualEthernetCard nic = GetVirtualEthernetCard(rawCount);
                var profile = model.GetNetworkProfile(rawCount);
                if (profile != null)
                {
                    profile.ActiveState = true;
                }
                if (nic == null || profile == null)
                {
                    // ポートグループ接続設定
                    if (nic == null && profile != null && object.Equals(profile.Request, ProfileRequest.Update))
                    {
                        profile.Request = ProfileRequest.Add;
                        continue;
                    }
                    continue;
                }
            }
            // For example, with four cards and a VirtualNicCount of 2, i runs 2 and 3, so cards at
            // indexes 3 and 4 get Remove profiles. With a count of 0, every card gets one.
            for (int i = rawCount; i < vEthernetCardDict.Count; i++)
            {
                int index = i + 1;
                VirtualEthernetCard nic = GetVirtualEthernetCard(index);
                if (nic != null)
                {
                    ZenvoNor.Model.NetworkProfile profile = new ZenvoNor.Model.NetworkProfile();
                    profile.Type = ZenvoNor.NetworkType.eth;
                    profile.Request = ZenvoNor.ProfileRequest.Remove;
                    profile.IndexId = index;
                    profile.ActiveState = true;
                    // The new profile carries the same index as its card key, so later lookups by
                    // index pair it with that card.
                    model.AddNetworkProfile(index, profile);
                }
            }
            // Logs the model after the changes so the rewritten requests appear in the trace.
            model.PrintLogObject();
        }
    }
}

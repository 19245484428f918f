/*
 * Applies a list of network profiles to a PFC controller. Each profile names a node type (VTN,
 * virtual bridge or virtual router) and a request, and MainOperation sends it to a create or
 * remove routine. VTN data is collected from the controller once at the start into VtnInfoList.
 * Remove paths look the target up in the CMDB, find the matching collected entry by name, and
 * remove links touching a node before the node itself. Creating a VTN reads its NetworkSetting,
 * reads controller state again, and walks the VTN, its bridges, routers and links, creating only
 * what the controller lacks before committing. After all profiles, changes are committed and the
 * VTN data is collected again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using NetworkDeviceDao = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;
using VirtualTenantNetworkDao = ZenvoNor.ConfigurationManagement.Dao.VirtualTenantNetwork;
using NetworkSettingDao = ZenvoNor.ConfigurationManagement.Dao.NetworkSetting;

namespace ZenvoNor.Provider.PFCProvider.Operation.VTN
{
    /// <summary>
    /// Supplies the ValidateParameter, LoggingStart, LoggingEnd and MainOperation overrides of
    /// PFCOperationBase, plus the per-node create and remove steps they lead to.
    /// </summary>
    public class ConfigureNetwork : PFCOperationBase, IConfigureNetwork
    {
        /// <summary>
        /// 作成対象のVirtualTenantNetworkです。
        /// </summary>
        private VirtualTenantNetwork Vtn;

        /// <summary>
        /// 取得または設定する対象のマシンを指定します。
        /// </summary>
        public Machine Machine { get; private set; }

        /// <summary>
        /// 取得または設定する対象の機器を指定します。
        /// </summary>
        public NetworkDevice NetworkDevice { get; private set; }

        /// <summary>
        /// 取得または設定する対象のデータセンターを指定します。
        /// </summary>
        public PhysicalGroup Datacenter { get; private set; }

        /// <summary>
        /// 対象のマシンまたは機器に対して作成するネットワークを取得または設定します。
        /// </summary>
        public IList<NetworkProfile> NetworkProfiles { get; private set; }

        /// <summary>
        /// 接続先PFCクラスタからコレクトしたVTNの情報を取得または設定します。
        /// </summary>
        public List<VirtualTenantNetworkInfo> VtnInfoList { get; private set; }

        /// <summary>
        /// VTNを構成するVirtualBridgeを削除する操作を実行します。
        /// </summary>
        /// <param name="profile">対象のNetworkProfile</param>
        private void ConfigureVirtualBridge(NetworkProfile profile)
        {
            // Bridges are only removed through this path; a Make request for a bridge is reported
            // as not supported, because bridges are created as part of their VTN in
            // CreateVirtualTenantNetwork.
            if (profile.Request == ProfileRequest.Remove)
            {
                DeletePfcBridge(profile);
            }
            else
            {
                ThrowNotSupportedException(ProviderUtility.GetMethodName(), string.Format(
                    CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
            }
        }

        /// <summary>
        /// VTNを構成するVirtualBridgeを削除する操作を実行します。
        /// </summary>
        /// <param name="profile">削除するVirtualBridgeのNetworkProfile</param>
        private void DeletePfcBridge(NetworkProfile profile)
        {
            NetworkDevice vbr;
            VirtualTenantNetwork vtn;
            // The CMDB transaction is used only for lookups; the bridge and VTN records are held
            // in locals declared outside the using block, so the controller work below runs after
            // the transaction is disposed.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                NetworkDeviceDao vbrDao = tran.GetDao<NetworkDeviceDao>();
                vbr = vbrDao.Read(profile.TargetGuid);
                // A missing record is reported through ThrowArgumentException; the next lines read
                // vbr.ParentId, so this check has to stay ahead of them.
                if (vbr == null)
                {
                    ThrowArgumentException(ProviderUtility.GetMethodName(), string.Format(
                       CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
                }

                VirtualTenantNetworkDao vtnDao = tran.GetDao<VirtualTenantNetworkDao>();
                // TargetGuid is the bridge's own CMDB key, and its ParentId is the key of the
                // owning VTN; the VTN's name is what ties the CMDB record to the controller data
                // in VtnInfoList.
                vtn = vtnDao.Read(vbr.ParentId);
                if (vtn == null)
                {
                    ThrowArgumentException(ProviderUtility.GetMethodName(), string.Format(
                        CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
                }
            }

            VirtualTenantNetworkInfo pfcVtnInfo = null;
            VirtualBridgeInfo pfcBridgeInfo = null;
            // The first collected entry that reports the VTN name is used, and the bridge is
            // looked up by name inside that entry only; later entries are not searched.
            foreach (VirtualTenantNetworkInfo vtnInfo in this.VtnInfoList)
            {
                if (vtnInfo.ExistsVirtualTenantNetwork(vtn.Name))
                {
                    pfcVtnInfo = vtnInfo;
                    pfcBridgeInfo = vtnInfo.FindVirtualBridge(vbr.Name);
                    break;
                }
            }

            // Both a VTN absent from the controller and a VTN without a bridge of this name end
            // here and are reported the same way.
            if (pfcVtnInfo == null || pfcBridgeInfo == null)
            {
                this.ThrowOperationException(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                    Resources.ErrorNotFoundParameter));
            }

            // Every link whose Node1 or Node2 equals the bridge name is removed, whichever end it
            // is on; for example, a link from br1 to rt1 and a link from rt1 to br1 are both
            // removed when br1 is deleted.
            foreach (VirtualLink link in pfcVtnInfo.VirtualLinkList)
            {
                if (link.Node1.Equals(pfcBridgeInfo.Bridge.Name)
                    || link.Node2.Equals(pfcBridgeInfo.Bridge.Name))
                {
                    this.RemoveVirtualLink(pfcVtnInfo.VirtualTenantNetwork, link);
                }
            }

            // The bridge is removed after its links, within the VTN object taken from the
            // controller data rather than the CMDB record.
            this.RemoveBridge(pfcVtnInfo.VirtualTenantNetwork, pfcBridgeInfo.Bridge);
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                CultureInfo.CurrentCulture, Resources.UsualDeleteBridge, pfcBridgeInfo.Bridge.Name,
                pfcVtnInfo.VirtualTenantNetwork.Name));
        }

        /// <summary>
        /// VTNを構成するVirtualRouterを削除する操作を実行します。
        /// </summary>
        /// <param name="profile">対象のNetworkProfile</param>
        private void ConfigureVirtualRouter(NetworkProfile profile)
        {
            // As with bridges, routers are only removed here; Make requests for a router are
            // reported as not supported.
            if (profile.Request == ProfileRequest.Remove)
            {
                this.DeletePfcRouter(profile);
            }
            else
            {
                this.ThrowNotSupportedException(ProviderUtility.GetMethodName(), string.Format(
                        CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
            }
        }

        /// <summary>
        /// VTNを構成するVirtualRouterを削除する操作を実行します。
        /// </summary>
        /// <param name="profile">削除するVirtualRouterのNetworkProfile</param>
        private void DeletePfcRouter(NetworkProfile profile)
        {
            // Follows the same steps as DeletePfcBridge, using FindVirtualRouter and the Router of
            // the found info in place of the bridge lookups.
            NetworkDevice vrt;
            VirtualTenantNetwork vtn;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                NetworkDeviceDao vrtDao = tran.GetDao<NetworkDeviceDao>();
                vrt = vrtDao.Read(profile.TargetGuid);
                if (vrt == null)
                {
                    ThrowArgumentException(ProviderUtility.GetMethodName(), string.Format(
                       CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
                }

                VirtualTenantNetworkDao vtnDao = tran.GetDao<VirtualTenantNetworkDao>();
                vtn = vtnDao.Read(vrt.ParentId);
                if (vtn == null)
                {
                    ThrowArgumentException(ProviderUtility.GetMethodName(), string.Format(
                        CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
                }
            }

            VirtualTenantNetworkInfo pfcVtnInfo = null;
            VirtualRouterInfo pfcVrtInfo = null;
            foreach (VirtualTenantNetworkInfo vtnInfo in this.VtnInfoList)
            {
                if (vtnInfo.ExistsVirtualTenantNetwork(vtn.Name))
                {
                    pfcVtnInfo = vtnInfo;
                    pfcVrtInfo = vtnInfo.FindVirtualRouter(vrt.Name);
                    break;
                }
            }

            if (pfcVtnInfo == null || pfcVrtInfo == null)
            {
                this.ThrowOperationException(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                    Resources.ErrorNotFoundParameter));
            }

            // Links attached to the router on either end are removed before RemoveRouter runs.
            foreach (VirtualLink link in pfcVtnInfo.VirtualLinkList)
            {
                if (link.Node1.Equals(pfcVrtInfo.Router.Name)
                    || link.Node2.Equals(pfcVrtInfo.Router.Name))
                {
                    this.RemoveVirtualLink(pfcVtnInfo.VirtualTenantNetwork, link);
                }
            }

            this.RemoveRouter(pfcVtnInfo.VirtualTenantNetwork, pfcVrtInfo.Router);
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                CultureInfo.CurrentCulture, Resources.UsualDeleteRouter, pfcVrtInfo.Router.Name,
                pfcVtnInfo.VirtualTenantNetwork.Name));
        }
        /// <summary>
        /// ネットワークＳＬＡを作成または削除する操作を実行します。
        /// </summary>
        /// <param name="profile">対象のNetworkProfile</param>
        private void ConfigureVirtualTenantNetwork(NetworkProfile profile)
        {
            // VTNs are the only node type here that accept both Make and Remove; any other request
            // value is reported as not supported.
            switch (profile.Request)
            {
                case ProfileRequest.Make:
                    this.CreatePfcVtn(profile);
                    break;
                case ProfileRequest.Remove:
                    this.DeletePfcVtn(profile);
                    break;
                default:
                    this.ThrowNotSupportedException(ProviderUtility.GetMethodName(), string.Format(
                        CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
                    break;
            }
        }

        /// <summary>
        /// ネットワークＳＬＡからVTNを作成する操作を実行します。
        /// </summary>
        /// <param name="profile">作成するネットワークのプロファイル</param>
        private void CreatePfcVtn(NetworkProfile profile)
        {
            // GetParameter checks that a setting exists for TargetGuid and that it carries
            // VirtualTenantNetworkSetting before it is passed on.
            this.CreateVirtualTenantNetwork(GetParameter(profile));
        }


        /// <summary>
        /// ネットワークＳＬＡからVTNを削除する操作を実行します。
        /// </summary>
        /// <param name="profile">削除するネットワークのプロファイル</param>
        private void DeletePfcVtn(NetworkProfile profile)
        {
            VirtualTenantNetwork vtn;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                VirtualTenantNetworkDao vtnDao = tran.GetDao<VirtualTenantNetworkDao>();
                // Here TargetGuid is the VTN's own key, unlike bridge and router removal, where it
                // names the device and the VTN is reached through ParentId.
                vtn = vtnDao.Read(profile.TargetGuid);
                if (vtn == null)
                {
                    ThrowArgumentException(ProviderUtility.GetMethodName(), string.Format(
                        CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
                }
            }

            VirtualTenantNetworkInfo pfcVtnInfo = null;
            foreach (VirtualTenantNetworkInfo vtnInfo in this.VtnInfoList)
            {
                // The match is made on each entry's VirtualTenantNetwork name, ignoring case under
                // the current culture, whereas bridge and router removal ask the entry through
                // ExistsVirtualTenantNetwork.
                if (string.Equals(vtnInfo.VirtualTenantNetwork.Name, vtn.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    pfcVtnInfo = vtnInfo;
                    break;
                }
            }

            if (pfcVtnInfo == null)
            {
                this.ThrowOperationException(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                    Resources.ErrorNotFoundParameter));
            }

            // Only RemoveVTN is called here; this method removes no links, bridges or routers
            // beforehand.
            this.RemoveVTN(pfcVtnInfo.VirtualTenantNetwork);

            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                CultureInfo.CurrentCulture, Resources.UsualDeleteVtn, pfcVtnInfo.VirtualTenantNetwork.Name, base.Manager.HostName));
        }

        /// <summary>
        /// 初期設定を行うコンストラクタです。
        /// </summary>
        /// <param name="manager">プロビジョニング共通オブジェクト</param>
        /// <param name="machine">対象のマシン</param>
        /// <param name="device">対象の機器</param>
        /// <param name="datacenter">対象のデータセンター</param>
        /// <param name="profiles">対象のマシンまたは機器に対して作成するネットワーク</param>
        public ConfigureNetwork(Manager manager, Machine machine, NetworkDevice device,
            PhysicalGroup datacenter, IList<NetworkProfile> profiles)
            : base(manager, true, Resources.OperationConfigurePFlow)
        {
            // MainOperation walks the profiles in list order, so their order decides the order of
            // the controller changes within one commit.
            this.NetworkProfiles = profiles;
        }

        /// <summary>
        /// 操作を開始する前にログ出力を行います。
        /// </summary>
        protected override void LoggingStart()
        {
            // The start message is logged before the base start logging, and in LoggingEnd the end
            // messages follow the base end logging, so this operation's messages enclose whatever
            // the base writes.
            Logger.StartLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceStartOperation, Resources.OperationConfigurePFlow, ModelStringBuilder.GetManager(Manager)));
            base.LoggingStart();
        }

        /// <summary>
        /// 操作を終了した後にログ出力を行います。
        /// </summary>
        protected override void LoggingEnd()
        {
            base.LoggingEnd();
            // The end message goes both to NotifyMessage and to the trace log; the elapsed time
            // comes from the inherited stopwatch.
            this.NotifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, Resources.OperationConfigurePFlow,
                ModelStringBuilder.GetManager(Manager)));
            Logger.EndLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceEndOperation, Resources.OperationConfigurePFlow, ModelStringBuilder.GetManager(Manager)), this.stopwatch.Elapsed);
        }

        /// <summary>
        /// 操作に使用するパラメータの検証を行います。
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();
            // A null or empty list is rejected here; MainOperation divides by
            // NetworkProfiles.Count, so an empty list reaching it would be a division by zero.
            if (this.NetworkProfiles == null || this.NetworkProfiles.Count <= 0)
            {
                ThrowArgumentException(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                    Resources.ErrorArgumentException, "NetworkProfile"));
            }
        }

        /// <summary>
        /// 操作に必要なメイン処理を行います。
        /// </summary>
        protected override void MainOperation()
        {
            // 接続先の情報をすべて取得
            this.VtnInfoList = this.GetVirtualTenantNetworkInfo();

            // Progress runs 25 once collection is done, then about 50 spread across the profiles,
            // then 80 before the commit and 95 after the final collect.
            int currentProgress = 25; // 開始処理完了
            this.SetProgressPercentage(ProviderUtility.GetMethodName(), currentProgress);
            // Integer division: with 3 profiles each step adds 16, ending at 25 + 48 = 73 before
            // the jump to 80; with 1 profile it reaches 75; with more than 50 profiles each step
            // is 0 and progress stays at 25 until it is set to 80.
            int percent = 50 / this.NetworkProfiles.Count;
            foreach (NetworkProfile profile in this.NetworkProfiles)
            {
                NetworkNodeType nodeType = default(NetworkNodeType);
                // The result of TryParse is ignored: if DeviceName is not a name or number of
                // NetworkNodeType, nodeType keeps its default value and goes to whichever case
                // that value matches. The parse is case-sensitive, so a lower-case name does not
                // match.
                Enum.TryParse(profile.DeviceName, out nodeType);
                switch (nodeType)
                {
                    case NetworkNodeType.VirtualTenantNetwork:
                        this.ConfigureVirtualTenantNetwork(profile);
                        break;
                    case NetworkNodeType.VirtualBridge:
                        this.ConfigureVirtualBridge(profile);
                        break;
                    case NetworkNodeType.VirtualRouter:
                        this.ConfigureVirtualRouter(profile);
                        break;
                    // Any other node type stops the run as not supported, so later profiles in the
                    // list are not handled.
                    default:
                        ThrowNotSupportedException(ProviderUtility.GetMethodName(), string.Format(
                            CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
                        break;
                }
                currentProgress += percent;
                this.SetProgressPercentage(ProviderUtility.GetMethodName(), currentProgress);
            }
            // Set to 80 whatever value the loop reached, for example up from 73 with three
            // profiles.
            this.SetProgressPercentage(ProviderUtility.GetMethodName(), 80);
            // PFCに対し変更を適用
            this.Commit();

            // 接続先のVTN情報をコレクト
            Collect.CollectVirtualTenantNetwork cmd = new Collect.CollectVirtualTenantNetwork(base.Manager);
            // Runs only after Commit, so the collect reads the controller after this run's changes
            // have been applied.
            cmd.InvokeProcess();
            this.SetProgressPercentage(ProviderUtility.GetMethodName(), 95);
        }

        /// <summary>
        /// プロファイルに対応するネットワーク設定を取得します。
        /// </summary>
        /// <param name="profile">対象のプロファイル</param>
        /// <returns>ネットワーク設定</returns>
        private NetworkSetting GetParameter(NetworkProfile profile)
        {
            NetworkSetting netSetting;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                NetworkSettingDao networkSetDao = tran.GetDao<NetworkSettingDao>();
                // All NetworkSetting records are enumerated and the first whose Network.Identifier
                // equals the profile's TargetGuid is taken; with no match, Find returns null.
                List<NetworkSetting> networkSetList = new List<NetworkSetting>(networkSetDao.Enumerate());
                Predicate<NetworkSetting> predicate = delegate (NetworkSetting network)
                {
                    return network.Network.Identifier.Equals(profile.TargetGuid);
                };
                netSetting = networkSetList.Find(predicate);
            }
            // A setting without VirtualTenantNetworkSetting is reported the same way as a missing
            // one, so only settings that describe a VTN get through.
            if (netSetting == null || netSetting.VirtualTenantNetworkSetting == null)
            {
                ThrowArgumentException(ProviderUtility.GetMethodName(), string.Format(
                    CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
            }
            return netSetting;
        }

        /// <summary>
        /// ネットワーク設定からVTNを作成し、変更を適用します。
        /// </summary>
        /// <param name="netSetting">作成するネットワークの設定</param>
        private void CreateVirtualTenantNetwork(NetworkSetting netSetting)
        {
            VirtualTenantNetworkInfo vtnInfo = ConvertToVirtualTenantNetworkInfo(netSetting);
            // The Vtn field keeps the VTN built from the most recent Make profile.
            this.Vtn = vtnInfo.VirtualTenantNetwork;
            // Controller state is read again here instead of using VtnInfoList, and the first
            // collected entry that reports the requested VTN name is taken as the controller's
            // view of it.
            VirtualTenantNetworkInfo pfcVtnInfo = new List<VirtualTenantNetworkInfo>(this.GetVirtualTenantNetworkInfo())
                .Find((VirtualTenantNetworkInfo pfcVtn) =>
                { return pfcVtn.ExistsVirtualTenantNetwork(vtnInfo.VirtualTenantNetwork.Name); });
            if (pfcVtnInfo == null)
            {
                // When the VTN is absent, a new empty info object is used for the controller side,
                // and CreatePfcVtn fills in its VirtualTenantNetwork after creating the VTN.
                pfcVtnInfo = new VirtualTenantNetworkInfo();
            }

            // The VTN is handled first, then bridges, then routers, and links last, after the
            // nodes they may join. Each helper creates only what the controller info lacks, so
            // applying the same setting twice skips what already exists.
            this.CreatePfcVtn(vtnInfo, pfcVtnInfo);
            foreach (VirtualBridgeInfo bridgeInfo in vtnInfo.VirtualBridgeList)
            {
                this.CreatePfcBridge(vtnInfo.VirtualTenantNetwork, bridgeInfo, pfcVtnInfo);
            }

            foreach (VirtualRouterInfo routerInfo in vtnInfo.VirtualRouterList)
            {
                this.CreatePfcRouter(vtnInfo.VirtualTenantNetwork, routerInfo, pfcVtnInfo);
            }

            foreach (VirtualLink link in vtnInfo.VirtualLinkList)
            {
                this.CreatePfcVirutalLink(vtnInfo.VirtualTenantNetwork, link, pfcVtnInfo);
            }
            // This commit applies one VTN's changes before MainOperation moves on to the next
            // profile; MainOperation commits once more after the loop.
            this.Commit();
        }

        /// <summary>
        /// VirtualTenantNetworkの作成を行います。
        /// </summary>
        /// <param name="vtnInfo">作成するVirtualTenantNetworkの情報</param>
        /// <param name="pfcVtnInfo">VirtualTenantNetworkの情報</param>
        private void CreatePfcVtn(VirtualTenantNetworkInfo vtnInfo, VirtualTenantNetworkInfo pfcVtnInfo)
        {
            // An existing VTN is neither recreated nor changed; only a skip message is logged, and
            // the bridges, routers and links are still checked by the caller.
            if (pfcVtnInfo.VirtualTenantNetwork != null)
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, Resources.TraceSkipCreatePfcData, pfcVtnInfo.VirtualTenantNetwork.Name));
                return;
            }
            this.CreateVTN(vtnInfo.VirtualTenantNetwork);
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                CultureInfo.CurrentCulture, Resources.UsualCreateVtn, vtnInfo.VirtualTenantNetwork.Name, base.Manager.HostName));
            // Recording the VTN on pfcVtnInfo marks it as present in this run's controller info.
            pfcVtnInfo.VirtualTenantNetwork = vtnInfo.VirtualTenantNetwork;
        }

        /// <summary>
        /// Bridgeの作成を行います。
        /// </summary>
        /// <param name="vtn">Bridgeを作成するVirtualTenantNetwork</param>
        /// <param name="bridgeInfo">作成するBridgeの情報</param>
        /// <param name="pfcVtnInfo">vtnの情報</param>
        private void CreatePfcBridge(VirtualTenantNetwork vtn, VirtualBridgeInfo bridgeInfo, VirtualTenantNetworkInfo pfcVtnInfo)
        {
            // A bridge is matched by name only. For a new bridge, a fresh info holding just the
            // Bridge is used for the VLAN and interface checks; for an existing one, the collected
            // info with its current VLANs and interfaces is used.
            VirtualBridgeInfo pfcBridgeInfo = pfcVtnInfo.FindVirtualBridge(bridgeInfo.Bridge.Name);
            if (pfcBridgeInfo == null)
            {
                this.CreateBridge(vtn, bridgeInfo.Bridge);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, Resources.UsualCreateBridge, bridgeInfo.Bridge.Name, vtn.Name));
                pfcBridgeInfo = new VirtualBridgeInfo();
                pfcBridgeInfo.Bridge = bridgeInfo.Bridge;
            }
            else
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, Resources.TraceSkipCreatePfcData, bridgeInfo.Bridge.Name));
            }

            // VLANs are handled before interfaces, each item against the same controller-side
            // bridge info.
            foreach (DeviceVlan vlan in bridgeInfo.VlanList)
            {
                this.CreatePfcBridgeVlan(vtn, bridgeInfo.Bridge, vlan, pfcBridgeInfo);
            }

            foreach (DevicePort port in bridgeInfo.InterfaceList)
            {
                this.CreatePfcBridgeInterface(vtn, bridgeInfo.Bridge, port, pfcBridgeInfo);
            }
        }

        /// <summary>
        /// Bridgeにバインドされているvlanの作成を行います。
        /// </summary>
        private void CreatePfcBridgeVlan(VirtualTenantNetwork vtn, NetworkDevice bridge, DeviceVlan vlan, VirtualBridgeInfo pfcBirdgeInfo)
        {
            // A VLAN that already matches on both VlanId and ExternalId is left alone.
            DeviceVlan pfcVlan = pfcBirdgeInfo.FindVlan(vlan.VlanId, vlan.ExternalId);
            if (pfcVlan != null)
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                     CultureInfo.CurrentCulture, Resources.TraceSkipCreatePfcData, vlan.Name));
                return;
            }

            // The controller bridge may carry at most one VLAN here: with more than one, the error
            // goes to both the log and NotifyMessage, and nothing is changed for this VLAN.
            if (pfcBirdgeInfo.VlanList.Count > 1)
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ERROR, Resources.ErrorExtensionVlanNotSupported);
                this.NotifyMessage(EventHistoryLevel.Error, Resources.ErrorExtensionVlanNotSupported);
                return;
            }
            else if (pfcBirdgeInfo.VlanList.Count == 1)
            {
                // With exactly one VLAN on the controller, an ExternalId on it blocks any change,
                // reported with the same error.
                if (!string.IsNullOrEmpty(pfcBirdgeInfo.VlanList[0].ExternalId))
                {
                    // VLAN-IDを変更する場合はデフォルトのVLANが拡張可能であることが前提
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ERROR, Resources.ErrorExtensionVlanNotSupported);
                    this.NotifyMessage(EventHistoryLevel.Error, Resources.ErrorExtensionVlanNotSupported);
                    return;
                }

                // Example: the controller has VLAN 10 without an ExternalId and VLAN 20 is
                // requested, so 10 is removed and 20 is set; if 10 is requested with a different
                // ExternalId, the ids are equal and nothing is changed.
                if (pfcBirdgeInfo.VlanList[0].VlanId != vlan.VlanId)
                {
                    // VlanをBridgeにつける場合、デフォルトVlanについているかを判定
                    this.UpdateVlanToBridge(vtn, bridge, vlan, pfcBirdgeInfo.VlanList[0]);
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                        CultureInfo.CurrentCulture, Resources.UsualSetVlan, bridge.Name, vlan.VlanId));
                }
            }
            else
            {
                // The controller bridge has no VLAN yet, so the requested one is set directly.
                this.SetVlanToBridge(vtn, bridge, vlan);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, Resources.UsualSetVlan, bridge.Name, vlan.VlanId));
            }
        }

        /// <summary>
        /// VBRとバインドされているVlanの情報を変更したパラメータに更新します。
        /// </summary>
        /// <param name="vtn">変更するVlanが存在するVirtualTenantNetwork</param>
        /// <param name="vbr">変更するVBRの情報</param>
        /// <param name="newVlan">変更するVlanの情報</param>
        /// <param name="oldVlan">変更されるVlanの情報</param>
        private void UpdateVlanToBridge(VirtualTenantNetwork vtn, NetworkDevice vbr, DeviceVlan newVlan, DeviceVlan oldVlan)
        {
            // Removal comes first, so the bridge is not given a second VLAN, which
            // CreatePfcBridgeVlan treats as unsupported.
            this.RemoveVlanFromBridge(vtn, vbr, oldVlan);
            this.SetVlanToBridge(vtn, vbr, newVlan);
        }

        /// <summary>
        /// Bridgeにバインドされているインターフェースの作成を行います。
        /// </summary>
        private void CreatePfcBridgeInterface(VirtualTenantNetwork vtn, NetworkDevice bridge, DevicePort port, VirtualBridgeInfo pfcBirdgeInfo)
        {
            // Bridge interfaces are matched by name, and an existing one is skipped with no
            // further change, unlike router interfaces, whose addresses are set on every pass.
            DevicePort pfcPort = pfcBirdgeInfo.FindInterface(port.Name);
            if (pfcPort != null)
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                       CultureInfo.CurrentCulture, Resources.TraceSkipCreatePfcData, port.Name));
                return;
            }
            this.CreateBridgeInterface(vtn, bridge, port);
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                CultureInfo.CurrentCulture, Resources.UsualCreateBridgeInterface, port.Name, bridge.Name));
        }

        /// <summary>
        /// Routerの作成を行います。
        /// </summary>
        /// <param name="vtn">Routerを作成するVirtualTenantNetwork</param>
        /// <param name="routerInfo">作成するRouterの情報</param>
        /// <param name="pfcVtnInfo">vtnの情報</param>
        private void CreatePfcRouter(VirtualTenantNetwork vtn, VirtualRouterInfo routerInfo, VirtualTenantNetworkInfo pfcVtnInfo)
        {
            VirtualRouterInfo pfcRouterInfo = pfcVtnInfo.FindVirtualRouter(routerInfo.Router.Name);
            if (pfcRouterInfo == null)
            {
                // A new router is created before its interfaces and routes, which are then checked
                // against a fresh info holding only the Router.
                this.CreateRouter(vtn, routerInfo.Router);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, Resources.UsualCreateRouter, routerInfo.Router.Name, vtn.Name));
                pfcRouterInfo = new VirtualRouterInfo();
                pfcRouterInfo.Router = routerInfo.Router;
            }
            else
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, Resources.TraceSkipCreatePfcData, routerInfo.Router.Name));
            }

            foreach (DevicePort port in routerInfo.InterfaceList)
            {
                this.CreatePfcRouterInterface(vtn, routerInfo.Router, port, pfcRouterInfo);
            }

            foreach (DeviceRouting routing in routerInfo.RoutingList)
            {
                this.CreatePfcRouting(vtn, routerInfo.Router, routing, pfcRouterInfo);
            }
        }

        /// <summary>
        /// Routerにバインドされているインターフェースの作成を行います。
        /// </summary>
        private void CreatePfcRouterInterface(VirtualTenantNetwork vtn, NetworkDevice router, DevicePort port, VirtualRouterInfo pfcRouterInfo)
        {
            // Matched by name. A new interface gets a local DevicePort holding only its Name, so
            // its MacAddress is empty and the MAC removal below does not run for it.
            DevicePort pfcPort = pfcRouterInfo.FindInterface(port.Name);
            if (pfcPort == null)
            {
                this.CreateRouterInterface(vtn, router, port);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, Resources.UsualCreateRouterInterface, port.Name, router.Name));
                pfcPort = new DevicePort();
                pfcPort.Name = port.Name;
            }
            else
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, Resources.TraceSkipCreatePfcData, port.Name));
            }

            // The IP address is set for new and existing interfaces alike.
            this.SetInterfaceIpAddress(vtn, router, port);

            // If the request has no MAC but the controller interface has one, that MAC is removed;
            // if the request has a MAC it is set, even when the controller already holds the same
            // value; if both are empty nothing happens.
            if (string.IsNullOrEmpty(port.MacAddress) && !string.IsNullOrEmpty(pfcPort.MacAddress))
            {
                this.RemoveInterfaceMacAddress(vtn, router, pfcPort);
            }
            if (!string.IsNullOrEmpty(port.MacAddress))
            {
                this.SetInterfaceMacAddress(vtn, router, port);
            }
        }

        /// <summary>
        /// Routerにバインドされているルーティングの作成を行います。
        /// </summary>
        private void CreatePfcRouting(VirtualTenantNetwork vtn, NetworkDevice router, DeviceRouting routing, VirtualRouterInfo pfcRouterInfo)
        {
            // Routes are keyed by destination address and mask: a new key is created, an existing
            // key with another gateway is replaced, and an existing key with the same gateway is
            // left as it is.
            DeviceRouting pfcRouting = pfcRouterInfo.FindRouting(routing.DestinationAddress, routing.DestinationMask);
            if (pfcRouting == null)
            {
                this.CreateRouting(vtn, router, routing);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO,
                    string.Format(
                        CultureInfo.CurrentCulture, Resources.UsualCreateRouterRouting, routing.DestinationAddress,
                        routing.RoutingGateway, router.Name));
            }
            else
            {
                // Example: same destination and mask, controller gateway G1 and requested gateway
                // G2, so the G1 route is deleted and the G2 route created.
                if (!routing.RoutingGateway.Equals(pfcRouting.RoutingGateway))
                {
                    this.UpdateRouting(vtn, router, routing, pfcRouting);
                }
            }
        }

        /// <summary>
        /// routerルーティングに変更を適用します。
        /// </summary>
        /// <param name="vtn">変更するルーティングが存在するVirtualTenantNetwork</param>
        /// <param name="vrt">変更するroute情報</param>
        /// <param name="newRouting">変更するルーティングの設定</param>
        /// <param name="oldRouting">変更されるルーティングの設定</param>
        private void UpdateRouting(VirtualTenantNetwork vtn, NetworkDevice vrt, DeviceRouting newRouting, DeviceRouting oldRouting)
        {
            // The delete comes first because both routes share the destination address and mask
            // that identify a route.
            this.DeleteRouting(vtn, vrt, oldRouting);
            this.CreateRouting(vtn, vrt, newRouting);
        }

        /// <summary>
        /// VirtualLinkの作成を行います。
        /// </summary>
        /// <param name="vtn">VirtualLinkを作成するVirtualTenantNetwork</param>
        /// <param name="link">作成するVirtualLinkの情報</param>
        /// <param name="pfcVtnInfo">vtnの情報</param>
        private void CreatePfcVirutalLink(VirtualTenantNetwork vtn, VirtualLink link, VirtualTenantNetworkInfo pfcVtnInfo)
        {
            // FindVirtualLink receives the whole link, so what counts as a match is decided there;
            // a found link is skipped and the controller's link name is logged.
            VirtualLink pfcLink = pfcVtnInfo.FindVirtualLink(link);
            if (pfcLink != null)
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                    CultureInfo.CurrentCulture, Resources.TraceSkipCreatePfcData, pfcLink.Name));
                return;
            }
            this.CreateVirtualLink(vtn, link);
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.INFO, string.Format(
                CultureInfo.CurrentCulture, Resources.UsualCreateVirtualLink, link.Name, vtn.Name));
        }
    }
}

/*
 * Brings the CMDB record of one vCenter manager up to date with what the vCenter reports.
 * MainOperation requires a product version and resolves the vCenter from the connection info. It
 * then either links that vCenter in the CMDB or checks that the linked record still matches,
 * before UpdateManager stores the manager fields and CollectVxlan syncs network scopes. The
 * VCenter field set in MainOperation is read later by CollectVxlan and GetCmdbDatacenters, so
 * those calls depend on it being set first. CollectVxlan fills CmdbScopeList and ReserveScopeList
 * for OverVirtualNetworkScope, and releases every reserved identifier in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using ZenvoNor.ConfigurationManagement;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VCNSProvider;

namespace ZenvoNor.Provider.VCNSProvider.Operation.Collect
{
    /// <summary>
    /// Implements CollectManager operation
    /// </summary>
    public class CollectManager : VCNSOperationBase, ICollectManager
    {
        /// <summary>
        /// When false, CollectVxlan skips the VMware switch collection step; the constructor
        /// defaults it to true, while RefreshAll passes false.
        /// </summary>
        private bool CollectDvSwitchFlag;

        /// <summary>
        /// vCenter server that manages the managed device.
        /// </summary>
        /// <remarks>
        /// The value is nothing while the Invoke of super class is executed.
        /// The referance mean Manager object that be set before MainOperaion stage.
        /// </remarks>
        private Manager VCenter;

        /// <summary>
        /// 回収処理により更新するネットワークスコープの識別子リスト
        /// </summary>
        private List<Guid> ReserveScopeList;

        /// <summary>
        /// CMDB内のネットワークスコープ一覧
        /// </summary>
        private List<VirtualNetworkScope> CmdbScopeList;

        /// <summary>
        /// Creates a new instance of the CollectManager class that takes the parameter.
        /// </summary>
        /// <param name="manager">The manager object which is operation subject.</param>
        /// <param name="lockOperation">Flag of lock operation.</param>
        /// <param name="collectDvSwitchFlag">true/false dvswitch information update flg.</param>
        public CollectManager(Manager manager, bool lockOperation = true, bool collectDvSwitchFlag = true) : base(manager, lockOperation, Resources.OperationCollectManager, false)
        {
            CollectDvSwitchFlag = collectDvSwitchFlag;
        }

        /// <summary>
        /// The operation tracing start.
        /// </summary>
        protected override void LoggingStart()
        {
            // The start entry is written before the base start logic, so this class's start and
            // end entries enclose the base class's own entries.
            Logger.StartLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, this.OperationName, ModelStringBuilder.GetManager(base.Manager)));
            base.LoggingStart();
        }

        /// <summary>
        /// The operation tracing end.
        /// </summary>
        protected override void LoggingEnd()
        {
            // Mirrors LoggingStart: the base end logic runs first, and the elapsed time comes from
            // the inherited Stopwatch.
            base.LoggingEnd();
            Logger.EndLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, this.OperationName, ModelStringBuilder.GetManager(base.Manager)), this.Stopwatch.Elapsed);
        }

        /// <summary>
        /// The main operation of CollectManager
        /// </summary>
        /// <remarks>
        /// Get the version that is relied on ProductVersion.
        /// </remarks>
        protected override void MainOperation()
        {
            this.ProductVersion = GetVersion();
            // A null or empty version is treated as an unsupported product and ends the operation
            // before any CMDB work.
            if (string.IsNullOrEmpty(this.ProductVersion))
            {
                ThrowNotSupportedException(ProviderUtility.GetMethodName(), Resources.ErrorNotSupportVCNS);
            }
            // Progress is reported as 25 after the version check and 75 after all CMDB updates; no
            // values in between are reported here.
            SetProgressPercentage(ProviderUtility.GetMethodName(), 25);

            // Keeps only the text before the first colon of the connection info, so "host:443"
            // yields "host". Empty info, or info starting with a colon, gives an empty address and
            // fails the check below.
            string ipAddress = GetVirtualCenterConnectInfo().Split(':')[0];
            if (string.IsNullOrEmpty(ipAddress))
            {
                ThrowOperationException(ProviderUtility.GetMethodName(), Resources.ErrorNotConnectVCenter);
            }

            // vCenterから念のためvCenter情報を再度取得
            this.VCenter = GetVirtualCenterServer(ipAddress);
            if (this.VCenter == null)
            {
                ThrowOperationException(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotFoundVCenter, ipAddress));
            }

            // Vcenterオブジェクトの情報取得
            Manager cmdbVCenter = null;
            // When the CMDB has no vCenter linked to this manager, the freshly fetched one is
            // linked and committed at once. cmdbVCenter then stays null, so the comparison below
            // is skipped on a first link.
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                cmdbVCenter = CmdbUtility.GetVirtualCenterServer(session, base.Manager);
                if (cmdbVCenter == null)
                {
                    CmdbUtility.ConnectVCenter(session, base.Manager, this.VCenter);
                    session.Commit();
                }
            }

            //　vCenterに紐づくCMDB上の情報と VIM からの情報を比較してVCの情報が変更された事を確認する
            if (cmdbVCenter != null && !CompareVirtualCenterInfo(this.VCenter, cmdbVCenter))
            {
                // Only an already linked vCenter is compared; a mismatch stops the operation
                // before any manager or scope data is written.
                ThrowOperationException(ProviderUtility.GetMethodName(), Resources.ErrorChangedVCenter);
            }

            // Each step commits its own transaction, so the manager record is already saved if the
            // scope sync later throws.
            UpdateManager();
            CollectVxlan();

            SetProgressPercentage(ProviderUtility.GetMethodName(), 75);
        }

        /// <summary>
        /// Updates the CMDB情報 for manager object by vCenter.
        /// </summary>
        private void UpdateManager()
        {
            // The manager is marked as successfully connected and as a RefreshAll target. It is
            // then written with false as the third argument of CmdbUtility.UpdateManager, where
            // ModifyManager passes its UpdatePassword flag instead.
            base.Manager.ProductName = ProductName;
            base.Manager.Version = ProductVersion;
            base.Manager.RefreshAllTarget = true;
            base.Manager.ConnectionStatus = ConnectionStatus.Success;

            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                CmdbUtility.UpdateManager(session, base.Manager, false);
                session.Commit();
            }
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, string.Format(Resources.TraceDataUpdateDB, ModelStringBuilder.GetManager(base.Manager)));
        }

        /// <summary>
        /// vCenterのVXLANネットワーク・DvSwitchの情報を更新する
        /// </summary>
        public void CollectVxlan()
        {
            // The outer transaction only reads the CMDB scope list; each scope's writes go through
            // their own transaction in OverVirtualNetworkScope.
            using ( Transaction session = Cmdb.Default.GetTransaction() )
            {
                //VirtualNW情報のフラグ制御
                if (CollectDvSwitchFlag)
                {
                    // A failure in the switch collection is rethrown through
                    // ThrowOperationException, so no scope is read or changed in that case.
                    CollectDvSwitch();
                }

                // CMDBにあるNetworkScope情報を全て取ってくる（ReserveScopeList：宙吊りデータの取得にも利用する）
                this.CmdbScopeList = CmdbUtility.EnumerateVirtualNetworkScope(session, this.VCenter);

                // CMDBに登録されているの予約情報内の宙吊りの情報を取得する
                this.ReserveScopeList = GetReserveData(new List<ModelBase>(this.CmdbScopeList));

                // The try/finally passes every identifier in ReserveScopeList to UnreserveModel,
                // even when fetching or writing scopes throws.
                try
                {
                    // VCから取得した情報から論理スイッチの格納用変数取得
                    List<VirtualNetworkScope> scopeList = GetVirtualNetworkScopeList();
                    OverVirtualNetworkScope(scopeList);
                }
                finally
                {
                    // 宙吊りが残らないよう、予約を解除する
                    this.ReserveScopeList.ForEach( vtnId => UnreserveModel(vtnId) );
                }
            }
        }

        /// <summary>
        /// vCenter配下のDvSwitch情報の更新
        /// </summary>
        private void CollectDvSwitch()
        {
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, "start VMProvider CollectSwitch.");

            // VMProviderのインスタンス化
            var vmProvider = new ZenvoNor.Provider.VM.VMware.VMwareProvider();

            // collectswitch関数起動
            ICollectSwitch csOprecator = vmProvider.CollectSwitch();
            // Invoke reports failure through the Exception property instead of throwing here, so
            // that property is checked and turned into this operation's own exception using its
            // message.
            csOprecator.Invoke();
            if (csOprecator.Exception != null)
            {
                ThrowOperationException(ProviderUtility.GetMethodName(), csOprecator.Exception.Message);
            }
            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, "end VMProvider CollectSwitch.");

            return;
        }
        /// <summary>
        /// ネットワークスコープ情報の上書きを行う
        /// </summary>
        /// <param name="scopeList">vCenter情報の情報</param>
        private void OverVirtualNetworkScope(List<VirtualNetworkScope> scopeList)
        {
            // Each vCenter scope is matched to a CMDB scope by name, ignoring case under the
            // current culture, and written in its own transaction. A matched CMDB scope is removed
            // from CmdbScopeList, so whatever remains after this loop has no vCenter counterpart.
            foreach (VirtualNetworkScope scope in scopeList)
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, string.Format(CultureInfo.CurrentCulture, Resources.TraceDataCollect, ModelStringBuilder.GetVirtualNetworkScope(scope)));

                using ( Transaction session = Cmdb.Default.GetTransaction() )
                {
                    // NetworkScopeに接続されているDCのリストを取得する
                    List<PhysicalGroup> connectDcOfVsList = GetCmdbDatacenters(scope, session);
                    // A scope none of whose datacenters exist in the CMDB is skipped without a
                    // commit. Any CMDB scope of the same name is then not removed from
                    // CmdbScopeList and reaches the final loop as a leftover.
                    if (connectDcOfVsList.Count <= 0)
                    {
                        // DatacenterがDBに登録されていない場合はスキップする
                        continue;
                    }

                    // CMDB上のスコープを検索する為のキーを用意
                    VirtualNetworkScope cmdbScope = CmdbScopeList.Find(target => target.Name.Equals(scope.Name, StringComparison.CurrentCultureIgnoreCase));

                    // A new scope is created together with the deduplicated datacenter list from
                    // GetCmdbDatacenters.
                    if (cmdbScope == null)
                    {
                        //CMDBに存在しない場合は新規登録
                        CmdbUtility.CreateVirtualNetworkScope(session, scope, connectDcOfVsList);
                        Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, string.Format(CultureInfo.CurrentCulture, Resources.TraceDataRegisterDB, ModelStringBuilder.GetVirtualNetworkScope(scope)));
                    }
                    else
                    {
                        // CMDBに存在する場合は、対象情報の上書き処理
                        scope.Identifier = cmdbScope.Identifier;

                        // 作成・更新中の場合は更新しない
                        if (ReserveScopeList.Contains(cmdbScope.Identifier))
                        {
                            Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, string.Format(CultureInfo.CurrentCulture, Resources.TraceSkipCreateCmdbData, ModelStringBuilder.GetVirtualNetworkScope(scope)));
                            CmdbUtility.ChangeConnectDatacenter(session, scope, connectDcOfVsList);
                            OverWriteVxlan(session, scope, cmdbScope);
                        }

                        // Removing the match marks the CMDB scope as seen. This is allowed inside
                        // the loop because the loop walks scopeList, not CmdbScopeList.
                        CmdbScopeList.Remove(cmdbScope);
                    }

                    // PortGroupに接続されているVlanデータに対してネットワークスコープを紐づける
                    ConnectPortGroup(session, scope);

                    // The commit comes after ConnectPortGroup, so a scope's changes and its port
                    // group links are saved together. A throw leaves only the current scope
                    // uncommitted; earlier scopes are already committed.
                    session.Commit();
                }
            }

            // 残ったネットワークスコープ情報全ては削除する
            foreach ( VirtualNetworkScope cmdbScope in CmdbScopeList )
            {
                // 作成・更新中の場合は削除しない。
                if (ReserveScopeList.Contains(cmdbScope.Identifier))
                {
                    using ( Transaction session = Cmdb.Default.GetTransaction() )
                    {
                        CmdbUtility.DeleteVirtualNetworkScope(session, cmdbScope);
                        session.Commit();
                    }
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, string.Format(CultureInfo.CurrentCulture, Resources.TraceDataDeleteDB, ModelStringBuilder.GetVirtualNetworkScope(cmdbScope)));
                }
            }
        }

        /// <summary>
        /// 接続しているDatacenterとしてCMDB上に登録されているリストを取得する
        /// </summary>
        /// <param name="scope">ネットワークスコープ情報</param>
        /// <param name="session">CMDB接続用変数</param>
        /// <returns>DC情報もリスト(CMDB)</returns>
        private List<PhysicalGroup> GetCmdbDatacenters(VirtualNetworkScope scope, Transaction session)
        {
            // Looks up each datacenter of the scope in the CMDB by name under this vCenter, drops
            // names with no record and keeps one entry per CMDB identifier. For example, two
            // entries resolving to the same record yield a list of one. An empty result makes
            // OverVirtualNetworkScope skip the scope.
            List<PhysicalGroup> rtnList = new List<PhysicalGroup>();
            // ネットワークスコープのDCリストを走査して、CMDBに登録されているデータを検索する
            foreach (PhysicalGroup vsDc in scope.DatacenterList)
            {
                PhysicalGroup cmdbDc = CmdbUtility.GetDatacenter(session, this.VCenter, vsDc.Name);
                if (cmdbDc == null)
                {
                    // データが存在しない場合は何もしない
                    continue;
                }

                // 重複データチェックを行い、存在しないデータだけを追加する
                if (!rtnList.Exists(target => target.Identifier == cmdbDc.Identifier))
                {
                    rtnList.Add(cmdbDc);
                }
            }
            return rtnList;
        }

        /// <summary>
        /// VxLAN情報の上書き
        /// </summary>
        /// <param name="session">Transaction</param>
        /// <param name="scope">vsNW情報</param>
        /// <param name="cmdbScope">CMDBのネットワークスコープ情報</param>
        private void OverWriteVxlan(Transaction session, VirtualNetworkScope scope, VirtualNetworkScope cmdbScope)
        {
            // VXLAN settings are matched by name, ignoring case, against a copy of the CMDB
            // scope's list. New ones are created, and each match is removed from
            // cmdbScope.VxlanList, so the final loop deletes the CMDB settings that vCenter no
            // longer reports.
            foreach (OverlayVlanSetting vxlan in scope.VxlanList)
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, string.Format(CultureInfo.CurrentCulture, Resources.TraceDataCollect, ModelStringBuilder.GetOverlayVlanSetting(vxlan)));

                // CMDB上のVxLANを検索する為のキーを用意
                OverlayVlanSetting cmdbVxlan = new List<OverlayVlanSetting>(cmdbScope.VxlanList).Find(target => target.Name.Equals(vxlan.Name, StringComparison.CurrentCultureIgnoreCase));

                if (cmdbVxlan == null)
                {
                    // CMDBに存在しない場合は新規登録
                    CmdbUtility.CreateOverlayVlanSetting(session, vxlan, scope);
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, string.Format(CultureInfo.CurrentCulture, Resources.TraceDataRegisterDB, ModelStringBuilder.GetOverlayVlanSetting(vxlan)));
                }
                else
                {
                    // CMDBにデータが存在する場合は差分チェック
                    vxlan.Identifier = cmdbVxlan.Identifier;

                    // The vCenter setting has just taken the CMDB identifier, so the update
                    // targets the stored record. It is written only when Description, ExtendId or
                    // MulticastAddress differ.
                    if (cmdbVxlan.Description != vxlan.Description
                        || cmdbVxlan.ExtendId != vxlan.ExtendId
                        || !cmdbVxlan.MulticastAddress.Equals(vxlan.MulticastAddress))
                    {
                        CmdbUtility.UpdateOverlayVlanSetting(session, vxlan, scope);
                        Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, string.Format(CultureInfo.CurrentCulture, Resources.TraceDataUpdateDB, ModelStringBuilder.GetOverlayVlanSetting(vxlan)));
                    }
                    else
                    {
                        Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, string.Format(CultureInfo.CurrentCulture, Resources.TraceSkipCreateCmdbData, ModelStringBuilder.GetOverlayVlanSetting(vxlan)));
                    }

                    // CMDBのVxLANリストから削除
                    cmdbScope.VxlanList.Remove(cmdbVxlan);
                }
            }

            // 残ったVxLAN情報全ては削除する
            foreach (OverlayVlanSetting cmdbVxlan in cmdbScope.VxlanList)
            {
                // These deletions run in the caller's transaction, so they are committed together
                // with the scope in OverVirtualNetworkScope.
                CmdbUtility.DeleteOverlayVlanSetting(session, cmdbVxlan);
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.ImplementInformation, string.Format(CultureInfo.CurrentCulture, Resources.TraceDataDeleteDB, ModelStringBuilder.GetOverlayVlanSetting(cmdbVxlan)));
            }
        }

        /// <summary>
        /// Vlanにネットワークスコープを紐づける。
        /// </summary>
        /// <param name="session">CMDB操作用変数</param>
        /// <param name="scope">ネットワークスコープ情報</param>
        private void ConnectPortGroup(Transaction session, VirtualNetworkScope scope)
        {
            // まず、全てのVlanデータを取得する
            List<DeviceVlan> devVlanList = CmdbUtility.EnumerateDeviceVlan(session);

            // VxLANに紐づいているDVPortを取得し、紐づいた情報を検索する
            foreach (OverlayVlanSetting vxlan in scope.VxlanList)
            {
                // A fresh list is built per VXLAN, so ChangeConnectDeviceVlan receives only that
                // VXLAN's matches. It is still called when nothing matched, with an empty list.
                List<DeviceVlan> connectDeviceVlanList = new List<DeviceVlan>();
                foreach (string id in vxlan.PortGroupExternalIdList)
                {
                    // Empty ids are logged with the literal "Empty" in place of the id and
                    // skipped.
                    if (string.IsNullOrEmpty(id))
                    {
                        Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.Error, string.Format(Resources.WarningNotFoundPortGroup, "Empty"));
                        continue;
                    }

                    // externalIDにて検索する
                    DeviceVlan devVlan = devVlanList.Find( pg => string.Equals(pg.ExternalId, id, StringComparison.CurrentCultureIgnoreCase) );

                    // An id with no device VLAN in the CMDB is only logged; the VXLAN is still
                    // linked to the ids that were found.
                    if (devVlan == null)
                    {
                        // DBに存在しない(VMprovider側の再取得が必要。相互での一貫性が取れなくなるので、個別での再取得は行わない)
                        Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.Error, string.Format(Resources.WarningNotFoundPortGroup, id));
                        continue;
                    }

                    connectDeviceVlanList.Add(devVlan);
                }

                // ネットワークスコープを変更する
                CmdbUtility.ChangeConnectDeviceVlan(session, vxlan, connectDeviceVlanList);
            }
        }
    }
}

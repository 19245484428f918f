/*
 * Changes a virtual server group on a load balancer: the old group is torn down on the device over
 * SSH, the new one is built, and only then is the CMDB updated. All checks run against one
 * snapshot of the device's groups. Matching real servers of the old group are removed, and the old
 * virtual server is deleted once none remain. The new virtual server is created with retries, and
 * removed real servers inside the new segment are added to it. A failure other than a
 * ConnectionException restores the old group before the error is rethrown.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.SLBProvider.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// 配下仮想サーバ更新Operationクラス。
    /// </summary>
    /// <remarks>
    /// 配下仮想サーバ(LoadBalancerGroup)の情報更新を行う。
    /// </remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class UpdateVSRS : SLBOperationBase, IUpdateVSRS
    {
        #region メンバー変数
        /// <summary>
        /// 仮想サーバと実サーバの作成に失敗した場合のリトライ回数
        /// </summary>
        private const int CONTINUE_COUNT = 5;

        /// <summary>
        /// 仮想サーバと実サーバの作成に失敗した場合のリトライ時間
        /// </summary>
        private const int RETRY_WAITTIME = 2000;

        /// <summary>
        /// LoadBalancer
        /// </summary>
        private NetworkDevice device;

        /// <summary>
        /// 更新前配下仮想サーバ
        /// </summary>
        private LoadBalancerGroup oldLBGroup;

        /// <summary>
        /// 更新後配下仮想サーバ
        /// </summary>
        private LoadBalancerGroup newLBGroup;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理サーバ</param>
        /// <param name="device">ロードバランサ</param>
        /// <param name="oldGroup">更新前LBグループ</param>
        /// <param name="newGroup">更新後LBグループ</param>
        public UpdateVSRS(Manager manager, NetworkDevice device, LoadBalancerGroup oldGroup, LoadBalancerGroup newGroup) : base(manager)
        {
            this.device = device;
            this.oldLBGroup = oldGroup;
            this.newLBGroup = newGroup;
        }

        /// <summary>
        /// Operation実行
        /// </summary>
        protected override void Worker()
        {
            // Holding OperationLockObject keeps this whole teardown and rebuild from running at
            // the same time as another operation on the same lock.
            lock (OperationLockObject)
            {
                UpdateLBVirtualServer();
            }
        }

        /// <summary>
        /// 配下仮想サーバ情報更新処理
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void UpdateLBVirtualServer()
        {
            CheckParameter(NetworkDevice);
            CheckParameter(OldGroup);
            CheckParameter(NewGroup);
            // Refuses the change while any server group is still tied to the old group.
            CheckGroupRelation(OldGroup);
            CheckNotSupport(NetworkDevice, NewGroup);
            CheckVirtualPortSetting(NewGroup.VirtualPort);
            // Defaults are filled into the new group only, before logging and the duplicate
            // checks.
            SetDefaultParameter(NetworkDevice, NewGroup);
            Logger.StartLog(
                Utility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, Resources.OperationModifyVirtualServer, GetParameterString(OldGroup)),
                out ProcessTime);

            List<LoadBalancerGroup> cmdbLBGroupList = new List<LoadBalancerGroup>();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // This snapshot is used for the duplicate checks below; the transaction only reads
                // and is not committed.
                cmdbLBGroupList = GetLBGroups(transaction, NetworkDevice);
            }

            // 登録済みの配下仮想サーバと新規追加または更新しようとしている配下仮想サーバが重複する場合に
            // 更新しようとしている配下仮想サーバが更新対象の配下仮想サーバ（更新前）でなければ重複エラーとする
            if (ContainsLBGroup(NewGroup, cmdbLBGroupList))
            {
                LoadBalancerGroup registedLBGroup = GetLBGroup(NewGroup, cmdbLBGroupList);
                Guid registLBGroupId = OldGroup.Identifier;

                // A match is allowed only when it is the group being edited: if the new settings
                // match only the stored entry of the old group itself, its Identifier equals
                // OldGroup's and no error is raised.
                if (!registLBGroupId.Equals(registedLBGroup.Identifier))
                {
                    ThrowOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorDuplicateData));
                }
            }

            CheckDuplicateVS(NewGroup, cmdbLBGroupList);
            CheckDuplicateIp(NewGroup, NetworkDevice);
            SetProgressPercentage(Utility.GetMethodName(), 25);

            SSHOpen();
            SetProgressPercentage(Utility.GetMethodName(), 50);
            try
            {
                VirtualServer oldVS;
                try
                {
                    // The returned virtual server carries in RsList the real servers removed here,
                    // and both the rebuild and the rollback work from it. It is null when the old
                    // virtual server is not on the device.
                    oldVS = DeleteOldLBGroup();
                    try
                    {
                        CreateNewLBGroup(oldVS);
                    }
                    catch (ConnectionException)
                    {
                        // A ConnectionException is passed on without attempting the rollback.
                        throw;
                    }
                    catch (Exception)
                    {
                        // Any other failure restores the old virtual server and its removed real
                        // servers before the original exception is rethrown.
                        RollBackLBGrooup(oldVS);
                        Logger.DebugLog(Utility.GetMethodName(), DLevel.Lv3, Resources.TraceRollBackData);
                        throw;
                    }

                    // Reached only after the device work returns without an exception, so a failed
                    // change makes no CMDB write.
                    UpdateLoadBalancerData();
                }
                catch (Exception ex)
                {
                    ThrowOperationException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorOperation, Resources.OperationModifyVirtualServer, GetParameterString(NewGroup), ex.Message),
                        ex);
                }
            }
            finally
            {
                SSHClose();
            }

            SetProgressPercentage(Utility.GetMethodName(), 100);
            // The completion message names the group by its old parameters.
            NotifyMessage(
                string.Format(CultureInfo.CurrentCulture, Resources.UsualUpdateVirtualServer, GetParameterString(OldGroup), GetParameterString(NetworkDevice)));
            Logger.EndLog(
                Utility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, Resources.OperationModifyVirtualServer),
                ProcessTime);
        }

        /// <summary>
        /// 配下仮想サーバ情報更新
        /// </summary>
        private void UpdateLoadBalancerData()
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // Clears only the DELETE_PENDING bit and keeps any other sub-status bits, so a
                // delete-pending group becomes active again.
                NewGroup.ManagedSubStatus &= ~ManagedSubStatus.DELETE_PENDING;
                UpdateLBGroup(transaction, NewGroup);
                transaction.Commit();
            }
            List<LoadBalancerGroupRelation> groupRelationList = new List<LoadBalancerGroupRelation>();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // Relations are read after the group update has been committed, in a separate
                // read-only transaction.
                groupRelationList = GetLoadBalancerGroupRelation(transaction, NewGroup);
            }
            ModifyLBGroupRelation(groupRelationList);
        }

        /// <summary>
        /// IPアドレスセグメント情報毎に配下仮想サーバ情報の変更作業を行う
        /// </summary>
        /// <param name="groupRelationList">IP情報リスト</param>
        private void ModifyLBGroupRelation(List<LoadBalancerGroupRelation> groupRelationList)
        {
            foreach (LoadBalancerGroupRelation relation in groupRelationList)
            {
                IpAddressDefinition cmdbIpDef = new IpAddressDefinition();
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // Each relation's IP definition is read in its own transaction.
                    cmdbIpDef = GetIpAddressDefinition(transaction, relation);
                }
                ModifyRelation(relation, cmdbIpDef);
            }
        }

        /// <summary>
        /// 変更する配下仮想サーバがセグメント外になる場合は割り当て済みのIPアドレス情報を解放する
        /// </summary>
        /// <param name="groupRelation">配下実サーバ</param>
        /// <param name="ipDef">IPアドレス情報</param>
        private void ModifyRelation(LoadBalancerGroupRelation groupRelation, IpAddressDefinition ipDef)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // A relation whose address falls outside the new group's segment is deleted, and
                // any other is moved to the new group. Each relation commits separately, so the
                // ones processed before a failure stay changed.
                if (IsOutOfSegment(NewGroup, ipDef))
                {
                    DeleteLoadBalancerGroupRelation(transaction, groupRelation);
                }
                else
                {
                    UpdateLoadBalancerGroupRelation(transaction, groupRelation, NewGroup);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// 旧配下仮想サーバ情報削除処理
        /// </summary>
        /// <returns>旧実サーバリスト</returns>
        private VirtualServer DeleteOldLBGroup()
        {
            // 再作成する際に必要なので取得
            List<RealServer> oldRs = DeleteRsData();
            // Real servers are removed first, because DeleteVsData deletes the virtual server only
            // when its list is empty. DeleteVsData reads the table again, so its RsList then holds
            // just the real servers still on the device.
            VirtualServer oldVS = DeleteVsData();
            if (oldVS != null && oldRs != null)
            {
                // RsList is replaced by the removed real servers, so later re-adding restores
                // exactly those. When either part is null, the virtual server is returned
                // unchanged.
                oldVS.RsList = oldRs;
            }
            return oldVS;
        }

        /// <summary>
        /// 実サーバ情報削除処理
        /// </summary>
        /// <returns>実サーバ情報</returns>
        private List<RealServer> DeleteRsData()
        {
            List<RealServer> rsList = new List<RealServer>();
            // Read over the open SSH session. Null is returned when the old virtual server is not
            // on the device, and an empty list when none of its real servers qualify.
            LoadBalancerTable table = CollectLoadBalancerTable(NetworkDevice.FunctionType);
            if (!ContainsVirtualServer(OldGroup, table))
            {
                return null;
            }
            VirtualServer vs = GetVirtualServer(OldGroup, table);
            if (vs == null)
            {
                return null;
            }
            foreach (RealServer rs in vs.RsList)
            {
                // Only real servers matching the group's settings are removed. The network address
                // that Utility.GetNetworkAddress derives from the server IP and the group mask
                // must equal the group's Segment. The port text and weight must equal the group
                // defaults, so a default port of 80 is compared as "80".
                if (OldGroup.Segment.Equals(Utility.GetNetworkAddress(rs.Ip, OldGroup.NetMask)))
                {
                    if (OldGroup.DefaultRealServerPort.ToString().Equals(rs.Port) && OldGroup.DefaultRealServerCapacity == rs.Weight)
                    {
                        // Interop以外の場合は転送方式も同じこと
                        if (Utility.IsInterSecVmlb(NetworkDevice.FunctionType) || OldGroup.ForwardType == Utility.ToForwardType(rs.OptionInfo))
                        {
                            try
                            {
                                DeleteRealServer(OldGroup, rs);
                            }
                            catch (ConnectionException)
                            {
                                // On a ConnectionException, no re-add is attempted.
                                throw;
                            }
                            catch (Exception)
                            {
                                // Real servers already removed in this loop are added back before the error is rethrown.
                                foreach (RealServer removed in rsList)
                                {
                                    AddRealServer(OldGroup, removed);
                                }
                                throw;
                            }
                            // Recorded only after its delete returns, so a failing server is never
                            // part of the list that gets re-added.
                            rsList.Add(rs);
                        }
                    }
                }
            }
            return rsList;
        }

        /// <summary>
        /// 仮想サーバ情報削除処理
        /// </summary>
        /// <returns>仮想サーバ情報</returns>
        private VirtualServer DeleteVsData()
        {
            LoadBalancerTable table = CollectLoadBalancerTable(NetworkDevice.FunctionType);
            if (!ContainsVirtualServer(OldGroup, table))
            {
                return null;
            }
            VirtualServer vs = GetVirtualServer(OldGroup, table);
            if (vs == null)
            {
                return null;
            }
            // If real servers are still attached, the virtual server is kept. A warning is logged
            // and sent, and the same object is still returned for the rebuild.
            if (vs.RsList.Count != 0)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.WarningNotDeleteVirtualServer, OldGroup.Name, NetworkDevice.Name);
                Logger.DebugLog(Utility.GetMethodName(), DLevel.Lv0, message);
                NotifyMessage(EventHistoryLevel.Warning, message);
                return vs;
            }
            DeleteVirtualServer(OldGroup);
            return vs;
        }

        /// <summary>
        /// 新配下仮想サーバ情報作成処理
        /// </summary>
        /// <param name="oldVS">実サーバ情報</param>
        private void CreateNewLBGroup(VirtualServer oldVS)
        {
            // The new virtual server is created only if the device has none for the new group, for
            // example when the old one was kept because real servers remained.
            if (!ContainsVirtualServer(NewGroup, CollectLoadBalancerTable(NetworkDevice.FunctionType)))
            {
                CreateVirtualServerData(oldVS);
            }
            // Adds back the removed real servers that lie in the new group's segment.
            AddRealServerData(NewGroup, oldVS, false);
        }

        /// <summary>
        /// 仮想サーバ情報作成処理
        /// </summary>
        /// <param name="oldVS">実サーバ情報</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void CreateVirtualServerData(VirtualServer oldVS)
        {
            // Allows up to six attempts in total: after the sixth failure retryCount is 6, exceeds
            // CONTINUE_COUNT of 5, and the exception is rethrown. Each of the five retries waits
            // RETRY_WAITTIME of 2000 ms, about 10 seconds in all.
            int retryCount = 0;
            while (true)
            {
                try
                {
                    ReCreateVirtualServer(NewGroup, oldVS);
                }
                catch (ConnectionException)
                {
                    // A ConnectionException is not retried.
                    throw;
                }
                catch (Exception ex)
                {
                    retryCount++;
                    if (retryCount > CONTINUE_COUNT)
                    {
                        throw;
                    }
                    Logger.DebugLog(
                        Utility.GetCallMethodName(3),
                        DLevel.Lv2,
                        string.Format(CultureInfo.CurrentCulture, Resources.InfomationRetryCreateVirtualServer, retryCount, CONTINUE_COUNT));
                    Logger.ExceptionLog(Utility.GetCallMethodName(3), DLevel.Lv2, ex);
                    Thread.Sleep(RETRY_WAITTIME);
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// 配下仮想サーバ情報のロールバック
        /// </summary>
        /// <param name="oldVS">実サーバ情報</param>
        private void RollBackLBGrooup(VirtualServer oldVS)
        {
            // The old virtual server is recreated only if it is missing from the device table.
            if (!ContainsVirtualServer(OldGroup, CollectLoadBalancerTable(NetworkDevice.FunctionType)))
            {
                ReCreateVirtualServer(OldGroup, oldVS);
            }

            // With isRollBack true, every stored real server is added back without the segment
            // filter.
            AddRealServerData(OldGroup, oldVS, true);
        }

        /// <summary>
        /// 配下仮想サーバに指定されたセグメントの実サーバ情報を保持する
        /// </summary>
        /// <param name="lbGroup">配下仮想サーバ</param>
        /// <param name="oldVS">実サーバ情報</param>
        /// <param name="isRollBack">ロールバック判断フラグ</param>
        private void AddRealServerData(LoadBalancerGroup lbGroup, VirtualServer oldVS, bool isRollBack)
        {
            // There is nothing to add when the old virtual server was not on the device.
            if (oldVS == null) return;

            foreach (RealServer rs in oldVS.RsList)
            {
                if (!isRollBack)
                {
                    // ロールバック時はすべて保持する
                    if (!lbGroup.Segment.Equals(Utility.GetNetworkAddress(rs.Ip, lbGroup.NetMask)))
                    {
                        continue;
                    }
                    // Outside a rollback, each real server kept for the new group is adjusted by
                    // SetRealServerData before it is added.
                    SetRealServerData(lbGroup, rs);
                }
                AddRealServer(lbGroup, rs);
            }
        }

        /// <summary>
        /// 更新対象の配下仮想サーバが更新作業中に配下実サーバに登録されていた場合はエラーにする
        /// </summary>
        /// <param name="lbGroup">配下仮想サーバ</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
        private void CheckGroupRelation(LoadBalancerGroup lbGroup)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.ServerGroup serverGroupDao = transaction.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                // Any server group enumerated for this load balancer group blocks the change; the
                // error names the first one found.
                List<Model.ServerGroup> serverGroupList = new List<Model.ServerGroup>(serverGroupDao.Enumerate(lbGroup));
                if (serverGroupList.Count > 0)
                {
                    ThrowOperationException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorEditLoadBalancerGroup, serverGroupList[0].Name, lbGroup.Name));
                }
            }
        }

        /// <summary>
        /// ロードバランサプロパティ
        /// </summary>
        public NetworkDevice NetworkDevice
        {
            get { return this.device; }
        }

        /// <summary>
        /// 更新前LBグループプロパティ
        /// </summary>
        public LoadBalancerGroup OldGroup
        {
            get { return this.oldLBGroup; }
        }

        /// <summary>
        /// 更新後LBグループプロパティ
        /// </summary>
        public LoadBalancerGroup NewGroup
        {
            get { return this.newLBGroup; }
        }
    }
}

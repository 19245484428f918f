/*
 * Collects one manager's load balancers over SSH and brings the CMDB's load balancer groups in
 * line with what was collected. Worker holds the SSH session open around CollectNetworkDevice,
 * which reserves the manager's network devices and runs CollectLoadBalancerGroup for each one it
 * reserved. That method reads and reserves the device's groups, fetches its virtual server table
 * and converts it to groups. It then updates product data, applies old-version fixes, creates or
 * updates groups, and marks the rest delete-pending. The four list fields carry state between
 * these steps.
 */
using System;
using System.Globalization;
using System.Net;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// Load balancer collect class.
    /// </summary>
    public class CollectLoadBalancerGroupBase : SLBOperationBase
    {
        #region Constructor

        /// <summary>
        /// CollectLoadBalancerGroupインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">管理ソフトウェア</param>
        public CollectLoadBalancerGroupBase(Manager manager)
            : base(manager)
        {
            // All four lists start empty and are replaced by the collection methods before use.
            this.reserveNetworkDevice = new List<Guid>();
            this.reserveLBGroup = new List<Guid>();
            this.cmdbNetworkDevice = new List<NetworkDevice>();
            this.cmdbLBGroup = new List<LoadBalancerGroup>();
        }

        #endregion

        #region Fields
        /// <summary>
        /// Holds the device identifiers reserved in CollectNetworkDevice, plus the identifiers of
        /// new groups that CreateLBGroup appends. All of them are released together when
        /// CollectNetworkDevice ends.
        /// </summary>
        private List<Guid> reserveNetworkDevice;
        /// <summary>
        /// Holds the group identifiers reserved for the device being processed. It is replaced for
        /// each device and filters every group update and every delete-pending change.
        /// </summary>
        private List<Guid> reserveLBGroup;
        /// <summary>
        /// Holds the network devices read from the CMDB for this manager.
        /// </summary>
        private List<NetworkDevice> cmdbNetworkDevice;
        /// <summary>
        /// Holds the groups read for the current device. UpdateLBGroup removes each entry that a
        /// collected group matches, so whatever remains afterwards is treated as absent on the
        /// device.
        /// </summary>
        private List<LoadBalancerGroup> cmdbLBGroup;
        #endregion

        #region Operator

        /// <summary>
        /// 各スレッドで実行されるワーカースレッドメソッドです。
        /// </summary>
        protected override void Worker()
        {
            // The session is opened before any collection and closed in finally, so it is released
            // even when collection throws.
            base.SSHOpen();

            try
            {
                CollectNetworkDevice();
            }
            finally
            {
                base.SSHClose();
            }
        }

        #endregion

        #region Private Method

        #region CollectNetworkDevice

        /// <summary>
        /// 機器情報の取得を実行します
        /// </summary>
        private void CollectNetworkDevice()
        {
            // NetWorkDevice取得
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                // The transaction only spans the read. Reservation and the per-device work happen
                // afterwards with their own transactions.
                cmdbNetworkDevice = GetNetworkDevices(tran, base.Manager);
            }
            // データ予約
            reserveNetworkDevice = ReserveData(cmdbNetworkDevice);
            try
            {
                // FindAll builds a new list before ForEach starts, so identifiers that
                // CreateLBGroup later appends to reserveNetworkDevice do not change which devices
                // are visited. Only devices whose reservation succeeded are processed.
                cmdbNetworkDevice.FindAll(cmdbLB => reserveNetworkDevice.Contains(cmdbLB.Identifier)).ForEach(
                    new Action<NetworkDevice>(
                        delegate(NetworkDevice lb)
                        {
                            CollectLoadBalancerGroup(lb);
                        }));
            }
            finally
            {
                // This runs even when a device fails. It releases every reserved device and every
                // new group identifier added during collection.
                UnreserveData(reserveNetworkDevice);
            }
        }

        /// <summary>
        /// ロードバランサ情報の取得を実行します
        /// </summary>
        /// <param name="lb">ロードバランサ</param>
        private void CollectLoadBalancerGroup(NetworkDevice lb)
        {
            // LoadBalancerGroup取得
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                // This replaces the previous device's groups, so no group state carries over from
                // one device to the next.
                cmdbLBGroup = GetLBGroups(tran, lb);
            }

            // データ予約
            reserveLBGroup = ReserveData(cmdbLBGroup);
            // Order matters here. UpdateOldVersionData scans the full cmdbLBGroup before
            // RegistryLBGroup removes matched entries from it, and DeleteLBGroup must come last so
            // that only unmatched groups remain.
            try
            {
                // 仮想サーバ収集
                LoadBalancerTable collectLbTable = CollectLoadBalancerTable(lb.FunctionType);

                // LBG変換
                List<LoadBalancerGroup> collectLBGroups = ConvertLBGroups(collectLbTable);

                // システムバージョン更新
                UpdateProductData(lb, collectLbTable.SystemInfo);

                // 旧Ver構成変更更新（セッション特性、自動切り替え用仮想ポート）
                UpdateOldVersionData(lb, collectLBGroups);

                // LBG情報登録
                RegistryLBGroup(lb, collectLBGroups);

                // 不要なLBG情報を削除(pending)
                DeleteLBGroup();
            }
            finally
            {
                // Only this device's group reservations are released here. Identifiers of newly
                // created groups stay reserved until CollectNetworkDevice finishes.
                UnreserveData(reserveLBGroup);
            }
        }

        #endregion
        #region UpdateSofeWareVersion

        /// <summary>
        /// ロードバランサ、管理ソフトウェアのバージョン更新
        /// </summary>
        /// <param name="lb">ロードバランサ</param>
        /// <param name="systemInfo">機器バージョン</param>
        private void UpdateProductData(NetworkDevice lb, string systemInfo)
        {
            // A device with no ModelName gets its model, version and license type written first.
            // That call also overwrites lb.FunctionType, which GetProductData and the checks below
            // then read.
            if (lb.ModelName == null)
            {
                UpdateLoadBalancerData(lb, systemInfo);
            }

            // 製品情報を取得
            string getInfo = GetProductData(lb.FunctionType);

            // バージョンが変わっていない
            if ((Utility.IsInterSecVmlb(lb.FunctionType) && base.Manager.ProductName == getInfo) ||
                (!Utility.IsInterSecVmlb(lb.FunctionType) && base.Manager.Version == getInfo))
            {
                // Product data is unchanged: the device is rewritten only when its OsVersion
                // differs from the manager's Version, and the manager itself is left alone.
                if (base.Manager.Version != lb.OsVersion)
                {
                    UpdateLoadBalancerData(lb, systemInfo);
                }
                return;
            }

            // 管理ソフトウェアのロードバランサ種別を更新
            UpdateManagerData(lb, getInfo);

            // LBのバージョンを更新
            UpdateLoadBalancerData(lb, systemInfo);
        }

        #endregion
        #region UpdateOldVersionData

        /// <summary>
        /// バージョンアップ時の対応アップデート
        /// </summary>
        /// <param name="lb">ロードバランサ</param>
        /// <param name="collectLBGroups">収集したロードバランサグループ</param>
        private void UpdateOldVersionData(NetworkDevice lb, List<LoadBalancerGroup> collectLBGroups)
        {
            // CMDBが存在しない
            if (reserveLBGroup.Count == 0) return;

            // セッション特性変更（IP-Vmlb V4.4/A30）
            UpdateSessionType();

            // 自動切り替え用仮想ポート変更（IP-Vmlb V1.0/V1.1）
            UpdatePortNo(collectLBGroups);
        }

        #endregion
        #region UpdateSessionType

        /// <summary>
        /// セッション特性変更（IP-Vmlb V4.4/A30）
        /// </summary>
        private void UpdateSessionType()
        {
            // Each reserved group still set to UpDataPreserve is switched to UpDataPreserveVlan,
            // with one committed transaction per group. The object inside cmdbLBGroup is changed
            // in place.
            cmdbLBGroup.FindAll(
                lbGroup => lbGroup.SessionType == SessionType.UpDataPreserve &&
                    reserveLBGroup.Contains(lbGroup.Identifier)).ForEach(
                new Action<LoadBalancerGroup>(
                    delegate(LoadBalancerGroup lbGroup)
                    {
                        using (Transaction tran = Cmdb.Default.GetTransaction())
                        {
                            lbGroup.SessionType = SessionType.UpDataPreserveVlan;
                            UpdateLBGroup(tran, lbGroup);
                            tran.Commit();
                        }
                        Logger.DebugLog(Utility.GetMethodName(), DLevel.INFO, "Update " + GetParameterString(lbGroup));
                    }));
        }

        #endregion
        #region UpdatePortNo

        /// <summary>
        /// 自動切り替え用仮想ポート変更（IP-Vmlb V1.0/V1.1）
        /// </summary>
        /// <param name="collectLBGroups">収集したロードバランサグループ</param>
        private void UpdatePortNo(List<LoadBalancerGroup> collectLBGroups)
        {
            // Only reserved groups with ProtectFlag set are candidates. A candidate with no
            // matching collected group is left untouched.
            cmdbLBGroup.FindAll(
                lbGroup => lbGroup.ProtectFlag &&
                    reserveLBGroup.Contains(lbGroup.Identifier)).ForEach(
                new Action<LoadBalancerGroup>(
                    delegate(LoadBalancerGroup lbGroup)
                    {
                        if (ContainsLBGroupVirtualServer(lbGroup, collectLBGroups))
                        {
                            // 収集データ
                            LoadBalancerGroup collectLbG = GetLBGroupVirtualServer(lbGroup, collectLBGroups);

                            using (Transaction tran = Cmdb.Default.GetTransaction())
                            {
                                // ポート番号更改・保護フラグ更改
                                lbGroup.VirtualPort = collectLbG.VirtualPort;
                                // The change is made on the object held in cmdbLBGroup, so
                                // RegistryLBGroup's later comparison sees ProtectFlag false and
                                // the new VirtualPort.
                                lbGroup.ProtectFlag = false;
                                UpdateLBGroup(tran, lbGroup);
                                tran.Commit();
                            }

                            Logger.DebugLog(Utility.GetMethodName(), DLevel.INFO, "Update " + GetParameterString(lbGroup));
                        }
                    }));
        }

        #endregion
        #region RegistryLBGroup

        /// <summary>
        /// LBG情報（新規、更新）登録
        /// </summary>
        /// <param name="lb">ロードバランサ</param>
        /// <param name="collectLBGroups">収集したロードバランサグループ</param>
        private void RegistryLBGroup(NetworkDevice lb, List<LoadBalancerGroup> collectLBGroups)
        {
            // createLBGroups records every group already handled in this call, both existing CMDB
            // matches and newly created groups. A collected group that matches one of them again
            // is skipped.
            List<LoadBalancerGroup> createLBGroups = new List<LoadBalancerGroup>();

            // 収集情報
            foreach (LoadBalancerGroup collectLbG in collectLBGroups)
            {
                // IPビルトインは偽装が入るのでここで戻す
                if (Utility.IsNewSpecificationInterSecVmlb(lb) &&
                    collectLbG.SessionType == SessionType.Off)
                {
                    // This is set before logging and before CreateLBGroup, so a newly created
                    // group is stored with RR. UpdateLBGroup copies no LoadBalanceType.
                    collectLbG.LoadBalanceType = LoadBalanceType.RR;
                }

                Logger.DebugLog(Utility.GetMethodName(), DLevel.DEBUG, "Collect " + GetParameterString(collectLbG));

                // This check must come first. UpdateLBGroup removes the matched group from
                // cmdbLBGroup, so a second collected entry for it would otherwise miss the CMDB
                // match and be created anew.
                if (ContainsLBGroup(collectLbG, createLBGroups)) continue;

                // An existing group is added to createLBGroups before UpdateLBGroup removes it
                // from cmdbLBGroup, so later duplicates still find it.
                if (ContainsLBGroup(collectLbG, cmdbLBGroup))
                {
                    // CMDB情報あり
                    // 登録用に取得
                    createLBGroups.Add(GetLBGroup(collectLbG, cmdbLBGroup));

                    // LBG情報更新
                    UpdateLBGroup(collectLbG);
                }
                else
                {
                    // CMDB情報なし
                    // 表示させるとき用の整形
                    collectLbG.Segment = IPAddress.Parse(string.Format("{0}.{1}.{2}.0",
                        collectLbG.Segment.GetAddressBytes()[0],
                        collectLbG.Segment.GetAddressBytes()[1],
                        collectLbG.Segment.GetAddressBytes()[2]));
                    collectLbG.NetMask = IPAddress.Parse("255.255.255.0");

                    // LBG情報新規登録
                    CreateLBGroup(lb, collectLbG);
                    // Adding the new group here lets the check at the top of the loop skip later
                    // duplicates of it.
                    createLBGroups.Add(collectLbG);
                }
            }
        }

        /// <summary>
        /// LBG情報新規登録
        /// </summary>
        /// <param name="lb">ロードバランサ</param>
        /// <param name="lbGroup">収集したロードバランサグループ</param>
        private void CreateLBGroup(NetworkDevice lb, LoadBalancerGroup lbGroup)
        {
            // トランザクション取得
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                CreateLBGroup(tran, lb, lbGroup);

                // The new group is reserved inside the same transaction scope. On success its
                // identifier goes into reserveNetworkDevice rather than reserveLBGroup, so it
                // stays reserved until CollectNetworkDevice releases that list after all devices.
                if (ReserveModel(lbGroup.Identifier, lbGroup.Name))
                {
                    // unreserve用 ネットワークデバイスリストに追加
                    reserveNetworkDevice.Add(lbGroup.Identifier);
                }

                // コミット
                tran.Commit();
            }

            Logger.DebugLog(Utility.GetMethodName(), DLevel.INFO, "Create " + GetParameterString(lbGroup));
        }

        /// <summary>
        /// LBG情報更新
        /// </summary>
        /// <param name="collectLbG">LBG情報</param>
        private void UpdateLBGroup(LoadBalancerGroup collectLbG)
        {
            // The matched group is removed from cmdbLBGroup whether or not it is updated, so
            // DeleteLBGroup does not mark it pending.
            LoadBalancerGroup updateLbGroup = GetLBGroup(collectLbG, cmdbLBGroup);
            cmdbLBGroup.Remove(updateLbGroup);

            // The group is written only when it was reserved in this pass and IsUpdateTarget
            // reports a difference. An unreserved or unchanged group is left as it is.
            if (!(reserveLBGroup.Contains(updateLbGroup.Identifier) && IsUpdateTarget(collectLbG, updateLbGroup)))
            {
                return;
            }

            // 更新
            updateLbGroup.PersistentTime = collectLbG.PersistentTime;
            updateLbGroup.CookiePersistentTime = collectLbG.CookiePersistentTime;
            updateLbGroup.CpuLoadCapacity = collectLbG.CpuLoadCapacity;
            updateLbGroup.RangeNetMask = collectLbG.RangeNetMask;
            updateLbGroup.MaxConnectionCount = collectLbG.MaxConnectionCount;
            updateLbGroup.ProtectFlag = collectLbG.ProtectFlag;
            // Clears the configuration-differences bit and the pending deletion of a group seen again,
            // and keeps any other sub-status bits.
            updateLbGroup.ManagedSubStatus &= ~(ManagedSubStatus.ConfigurationDifferences | ManagedSubStatus.DELETE_PENDING);
            // All copied fields and the cleared status bits are written in one committed
            // transaction.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                UpdateLBGroup(tran, updateLbGroup);
                tran.Commit();
            }

            Logger.DebugLog(Utility.GetMethodName(), DLevel.INFO, "Update " + GetParameterString(collectLbG));
        }
        #endregion
        #region UpdateLoadBalancerData

        /// <summary>
        /// ロードバランサのバージョン、ライセンスタイプを更新します。
        /// </summary>
        /// <param name="lb">ロードバランサ</param>
        /// <param name="systemInfo">機器バージョン</param>
        private void UpdateLoadBalancerData(NetworkDevice lb, string systemInfo)
        {
            // Without collected system information nothing is written, not even the license type.
            if (String.IsNullOrEmpty(systemInfo)) return;

            FunctionType type = FunctionType.SoftwareLoadBalancer;

            // ライセンスタイプ
            type |= FindFile(IDFilePass) ? FunctionType.NoLimitedLicense : FunctionType.TrialLicense;
            // The type is rebuilt from SoftwareLoadBalancer plus one license flag, chosen by
            // whether FindFile finds IDFilePass. Any other bits previously in lb.FunctionType are
            // dropped.
            lb.FunctionType = type;
            lb.ModelName = systemInfo;
            // This copies the manager's current Version, which is why UpdateProductData updates
            // the manager before calling this method.
            lb.OsVersion = base.Manager.Version;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                UpdateNetworkDevice(tran, lb);
                tran.Commit();
            }
        }

        /// <summary>
        /// マネージャのロードバランサ種別を更新します。
        /// </summary>
        /// <param name="lb">ロードバランサ</param>
        /// <param name="systemInfo">追加情報</param>
        private void UpdateManagerData(NetworkDevice lb, string systemInfo)
        {
            // With empty information the manager stays as it is, but UpdateProductData still goes
            // on to update the load balancer.
            if (String.IsNullOrEmpty(systemInfo)) return;

            base.Manager.ProductName = Utility.IsInterSecVmlb(lb.FunctionType) ? systemInfo : Resources.LinuxVirtualServer;
            // For InterSec Vmlb devices, the collected text becomes ProductName and Version comes
            // from GetVersionData formatted with one fractional digit. For other devices,
            // ProductName is a fixed resource string and the collected text becomes Version.
            base.Manager.Version = Utility.IsInterSecVmlb(lb.FunctionType) ? GetVersionData(lb.FunctionType).ToString("F1") : systemInfo;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                UpdateManager(tran, base.Manager, false);
                tran.Commit();
            }
        }
        #endregion
        #region DeleteLBGroup

        /// <summary>
        /// CMDBだけに存在するLBG情報を削除
        /// </summary>
        private void DeleteLBGroup()
        {
            // By now cmdbLBGroup holds only groups that no collected entry matched. Each reserved
            // one is flagged delete-pending through ChangeDeletePending, one transaction per
            // group, rather than being removed here.
            cmdbLBGroup.FindAll(group => reserveLBGroup.Contains(group.Identifier)).ForEach(
                new Action<LoadBalancerGroup>(
                    delegate(LoadBalancerGroup group)
                    {
                        using (Transaction tran = Cmdb.Default.GetTransaction())
                        {
                            ChangeDeletePending(tran, group, true);
                            tran.Commit();
                        }
                        Logger.DebugLog(Utility.GetMethodName(), DLevel.WARN, "Delete(or Pending) " + GetParameterString(group));
                    }));
        }

        #endregion
        #region ConvertLBGroups

        /// <summary>
        /// 収集したロードバランサからロードバランサグループ（CMDB使用のもの）の
        /// コレクションに変換する。
        /// </summary>
        /// <param name="lbTable">ロードバランサ</param>
        /// <returns>ロードバランサグループのコレクション</returns>
        private List<LoadBalancerGroup> ConvertLBGroups(LoadBalancerTable lbTable)
        {
            List<LoadBalancerGroup> lbGroups = new List<LoadBalancerGroup>();

            // Virtual servers with OneOne port configuration, LC balancing or PersistentType None
            // produce no groups. An empty VsList yields an empty list.
            lbTable.VsList.FindAll(server =>
                server.PortType != PortConfigType.OneOne &&
                server.Type != LoadBalanceType.LC &&
                server.PersistentType != SessionType.None).ForEach(
                new Action<VirtualServer>(
                    delegate(VirtualServer server)
                    {
                        // The per-server overload returns a list of groups for each server, which
                        // is appended here.
                        lbGroups.AddRange(ConvertLBGroups(server));
                    }));

            return lbGroups;
        }
        #endregion

        #region IsUpdateTarget
        /// <summary>
        /// 更新対象かどうかチェックします
        /// </summary>
        /// <param name="lbGroup">更新LBG</param>
        /// <param name="findLBGroup">見つけたLBG</param>
        /// <returns>true:更新対象 false:更新対象ではない</returns>
        private static bool IsUpdateTarget(LoadBalancerGroup lbGroup, LoadBalancerGroup findLBGroup)
        {
            // Returns true when any of the six compared fields differs, or when the stored group
            // is delete-pending. For example, identical values with DELETE_PENDING set give true,
            // so the group is rewritten and the pending bit cleared.
            return !(findLBGroup.PersistentTime == lbGroup.PersistentTime &&
                     findLBGroup.CookiePersistentTime == lbGroup.CookiePersistentTime &&
                     findLBGroup.CpuLoadCapacity == lbGroup.CpuLoadCapacity &&
                     Utility.IsEqualIpAddress(findLBGroup.RangeNetMask, lbGroup.RangeNetMask) &&
                     findLBGroup.MaxConnectionCount == lbGroup.MaxConnectionCount &&
                     findLBGroup.ProtectFlag == lbGroup.ProtectFlag &&
                     !Utility.IsDeletePending(findLBGroup.ManagedSubStatus)); // DELETE_PENDING中に削除された時は、強制更新
        }
        #endregion
        #region ReserveData

        /// <summary>
        /// データを予約します。
        /// </summary>
        /// <param name="devices">予約するネットワークデバイス</param>
        /// <returns>予約が成功したデバイスのコレクション</returns>
        private List<Guid> ReserveData(List<NetworkDevice> devices)
        {
            Logger.DebugLog(Utility.GetMethodName(), DLevel.DEBUG,
                string.Format(CultureInfo.CurrentCulture, Resources.TraceReserve));

            List<Guid> reserve = new List<Guid>();
            foreach (NetworkDevice device in devices)
            {
                // A device whose reservation fails is left out of the result, so every later step
                // filtered by this list skips it.
                if (ReserveModel(device.Identifier, device.Name))
                {
                    reserve.Add(device.Identifier);
                }
            }

            return reserve;
        }

        /// <summary>
        /// データを予約します。
        /// </summary>
        /// <param name="lbGroups">予約する負荷分散グループ</param>
        /// <returns>予約が成功したデバイスのコレクション</returns>
        private List<Guid> ReserveData(List<LoadBalancerGroup> lbGroups)
        {
            Logger.DebugLog(Utility.GetMethodName(), DLevel.DEBUG,
                string.Format(CultureInfo.CurrentCulture, Resources.TraceReserve));

            List<Guid> reserve = new List<Guid>();
            foreach (LoadBalancerGroup lbGroup in lbGroups)
            {
                // As with devices, groups whose reservation fails are dropped, and this class
                // neither updates them nor marks them delete-pending.
                if (ReserveModel(lbGroup.Identifier, lbGroup.Name))
                {
                    reserve.Add(lbGroup.Identifier);
                }
            }

            return reserve;
        }
        #endregion
        #region UnreserveData

        /// <summary>
        /// 予約したデバイスを開放します。
        /// </summary>
        /// <param name="reserveModels">予約されたデバイスのコレクション</param>
        private void UnreserveData(List<Guid> reserveModels)
        {
            reserveModels.ForEach(
                new Action<Guid>(
                    delegate(Guid model)
                    {
                        // Every identifier in the list is released. For reserveNetworkDevice this
                        // includes the groups created during collection.
                        UnreserveModel(model);
                    }));
        }
        #endregion

        #endregion
    }
}

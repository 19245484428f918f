/*
 * Synchronizes the CMDB's load balancer records with what the NetvisorPro reports for the current
 * manager. Worker opens one protocol for both steps. The first step promotes unknown load
 * balancers that the NetvisorPro reports under the same name and IP to managed, operational
 * devices linked to the manager. The second step reconciles the manager's load balancers: it
 * creates newly reported ones and clears DeletePending on ones seen again. Reserved ones no longer
 * reported are either marked DeletePending together with their groups, or removed if unmanaged.
 * Each step reserves the records it handles and releases them in a finally. Reads use a short
 * transaction that is never committed, and each write gets its own committed transaction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// CollectLoadBalancerの実装を行うクラスです。<br/>
    /// </summary>
    public class CollectLoadBalancerBase : NetvisorProOperationBase
    {
        #region コンストラクタ

        /// <summary>
        /// <see cref="CollectLoadBalancerBase"/>クラスのインスタンスを初期化します。<br/>
        /// </summary>
        /// <param name="manager">監視装置情報</param>
        public CollectLoadBalancerBase(Manager manager) : base(manager)
        {
            // 処理なし
        }

        /// <summary>
        /// <see cref="CollectLoadBalancerBase"/>クラスのインスタンスを初期化します。<br/>
        /// </summary>
        /// <param name="manager">監視装置情報</param>
        /// <param name="refreshSkip">情報の更新有無</param>
        public CollectLoadBalancerBase(Manager manager, bool refreshSkip) : base(manager, refreshSkip)
        {
            // 処理なし
        }

        #endregion

        /// <summary>
        /// CollectNetworkDevice処理の実装を行います。<br/>
        /// </summary>
        protected override void Worker()
        {
            // Sets up the protocol field that both update steps use to query the NetvisorPro; it
            // is released in the finally below.
            CreateProtocol(Manager);

            // updateNetworkDevice runs before collectNetworkDevice, and both share the same open
            // protocol.
            try
            {
                // 未知負荷分散装置の更新処理を行います。
                updateNetworkDevice();

                // 負荷分散装置の情報を更新する。
                collectNetworkDevice();
            }
            finally
            {
                DeleteProtocol();
            }
        }

        /// <summary>
        /// 未知のネットワーク機器の情報を更新する処理を実装します。<br/>
        /// </summary>
        private void updateNetworkDevice()
        {
            // Filled inside the read-only transaction below and used after it is disposed, so no
            // transaction stays open while the NetvisorPro is queried.
            List<NetworkDevice> getLoadBalancersList = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The session is never committed here; it only serves to read the unknown load
                // balancers.
                getLoadBalancersList = getUnknownLoadBalancers(session);
            }

            // 検索した負荷分散装置情報が0件だった場合は、更新処理を行わない。
            if (getLoadBalancersList.Count == 0)
            {
                // Returning before GetReserveData means nothing was reserved, so there is nothing
                // to release.
                return;
            }

            // 負荷分散装置情報に予約リストを作成する
            List<Guid> reserveModels = GetReserveData(getLoadBalancersList);

            // The finally releases every reservation made above, including when the loop exits
            // early or throws.
            try
            {
                // 負荷分散装置情報によって更新処理を行います。
                foreach (NetworkDevice loadbalancer in getLoadBalancersList)
                {
                    // 予約リストに含まれているかどうか
                    if (!reserveModels.Contains(loadbalancer.Identifier))
                    {
                        // A device missing from the reservation list is logged at ERROR level with
                        // the device description.
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(),
                            DLevel.ERROR,
                            String.Format(CultureInfo.CurrentCulture, Resources.ErrorNotReserve, typeof(NetworkDevice).Name, getDeviceString(loadbalancer)));
                        // This return ends the whole loop, so the remaining unknown devices are
                        // not processed in this run; the finally still releases the reservations.
                        return;
                    }

                    // netvisorproから、コンピュータシステムを取得する。
                    List<ComputerSystem> computerSystems = protocol.GetComputerSystem(loadbalancer.Name, loadbalancer.IpAddress.ToString());

                    // Every computer system the NetvisorPro returns for this name and IP is
                    // converted. Only those whose converted name and IP both equal the stored
                    // device's values lead to an update.
                    foreach (ComputerSystem computerSystem in computerSystems)
                    {
                        // 負荷分散機装置情報をコンピュータシステムから変換する。
                        NetworkDevice collectDevice = ConvertNetworkDevice(computerSystem);

                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(),
                            DLevel.DEBUG5,
                            String.Format("Collect LoardBalancer [Name={0}, IpAddress={1}, Type={2}]", collectDevice.Name, collectDevice.IpAddress, collectDevice.Type));

                        // 一致したというデータが存在しているかどうかの判定
                        if (collectDevice.Name != loadbalancer.Name || collectDevice.IpAddress.Equals(loadbalancer.IpAddress) != true)
                        {
                            // A differing name, or an IP address that is not Equals-equal to the
                            // stored one, skips that computer system.
                            continue;
                        }

                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(),
                            DLevel.INFO,
                            String.Format("Update LoadBalancer [Name={0}, IpAddress={1}, Type={2}]", collectDevice.Name, collectDevice.IpAddress, collectDevice.Type));

                        // 未知負荷分散装置情報の監視ステータスなどを管理状態に更新します。
                        // 収集した負荷分散装置情報で、既存情報を更新します。
                        loadbalancer.Type = collectDevice.Type;
                        // Only Type and FunctionType are copied from the collected data; name and
                        // IP already match.
                        loadbalancer.FunctionType = collectDevice.FunctionType;
                        // The status is forced to MANAGED/OPERATIONAL, so the device no longer
                        // counts as unknown.
                        loadbalancer.ManagedStatus = ManagedStatus.MANAGED;
                        loadbalancer.ManagedSubStatus = ManagedSubStatus.OPERATIONAL;

                        // Each matching computer system is written and committed in its own
                        // transaction.
                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            ZenvoNor.ConfigurationManagement.Dao.NetworkDevice networkDeviceDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.NetworkDevice>();
                            // The device is updated before the relation check below, inside the
                            // same transaction, so both become visible at one commit.
                            networkDeviceDao.Update(loadbalancer, false);

                            // 監視装置-ネットワーク機器のリレーション情報の新規作成します。
                            ZenvoNor.ConfigurationManagement.Dao.ManagerRelation managerRelationDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ManagerRelation>();
                            // The link is created only when no manager–device relation exists yet,
                            // so a second match does not connect the device twice.
                            if (managerRelationDao.Read(Manager.Identifier, loadbalancer.Identifier) == null)
                            {
                                // Connects the device to this manager with an empty string
                                // argument.
                                networkDeviceDao.Connect(Manager, loadbalancer, "");
                            }

                            // コミットする。
                            session.Commit();
                        }
                    }
                }
            }
            finally
            {
                // 予約解除する。
                ReleaseReserveModels(reserveModels);
            }
        }

        /// <summary>
        /// 監視装置が保持するネットワーク機器の情報を更新する処理を実装します。<br/>
        /// </summary>
        private void collectNetworkDevice()
        {
            // Assigned inside the read transaction below and then shrunk as devices are matched,
            // so that only unreported devices remain.
            List<NetworkDevice> loadedList = null;

            // The full NetvisorPro load balancer list is fetched before any CMDB transaction is
            // opened.
            List<ComputerSystem> netvisorproComputerSystemList = protocol.GetLoadBalancer();

            // A read-only transaction that is never committed; it only loads the devices stored
            // for this manager.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // デバイス情報すべて取得する。
                loadedList = getLoadBalancers(session, Manager);
            }

            // インスタンスが使用中かどうか
            List<Guid> reserveModels = GetReserveData(loadedList);
            // The finally releases both the reservations from GetReserveData and those added for
            // newly created devices.
            try
            {
                // Each reported computer system either creates a new device or matches a stored
                // one by name and IP.
                foreach (ComputerSystem computerSystem in netvisorproComputerSystemList)
                {
                    // NetVisorProから読み込んだ情報を元に、ネットワークデバイスを生成します。
                    NetworkDevice collectedNetDevice = ConvertNetworkDevice(computerSystem);

                    // The converted name, IP and type are logged at DEBUG5 level before the
                    // create-or-match decision.
                    NetvisorProProviderLog.NetDebugLog(
                        NetworkUtility.GetMethodName(),
                        DLevel.DEBUG5,
                        string.Format("Collect Device [Name={0}, IpAddress={1}, Type={2}]", collectedNetDevice.Name, collectedNetDevice.IpAddress, collectedNetDevice.Type));

                    // 検索したデバイス情報を全部対象とする。
                    if (!containsNetworkDevice(collectedNetDevice.Name, collectedNetDevice.IpAddress, loadedList))
                    {
                        // ロード先に存在しない場合はNetworkDevice作成処理を行います。                        
                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            // 負荷分散装置が保持するデバイス情報を作成します。
                            createLoadBalancer(session, Manager, collectedNetDevice);

                            // 予約リストに追加する
                            reserveModels = AddReserveData(collectedNetDevice.Identifier, reserveModels);
                            // Adding the new identifier before commit means the finally also
                            // releases the reservation on the created device. Because the device
                            // is not in loadedList, the removal loop below never sees it.
                            session.Commit();
                        }
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(),
                            DLevel.INFO,
                            String.Format("Create LoadBalancer [Name={0}, IpAddress={1}, Type={2}]", collectedNetDevice.Name, collectedNetDevice.IpAddress, collectedNetDevice.Type));
                    }
                    else
                    {
                        // ロード先に存在する場合はDeletePending更新を解除します。
                        NetworkDevice loadedNetDevice = getNetworkDevice(computerSystem.Name,
                            computerSystem.IpAddress, loadedList);
                        // Removing matched devices leaves only unreported ones. For example,
                        // stored A, B, C and reported A, C, D: D is created, A and C are removed
                        // from the list, and only B reaches the loop below.
                        loadedList.Remove(loadedNetDevice);

                        // 予約リストに含まれている場合
                        if (reserveModels.Contains(loadedNetDevice.Identifier))
                        {
                            // DeletePending is cleared only for reserved devices; an unreserved
                            // matched device is left unchanged but still removed from loadedList.
                            using (Transaction session = Cmdb.Default.GetTransaction())
                            {
                                // DeletePending更新を解除する。
                                changeDeletePending(session, loadedNetDevice, false);
                                session.Commit();
                            }
                        }
                    }
                }

                // NetvisorProに見つからない予約済みデータの場合
                foreach (NetworkDevice loadedNetDevice in loadedList.FindAll(delegate (NetworkDevice device) {
                    // Only reserved leftovers are handled; unreserved devices missing from the
                    // NetvisorPro are left untouched.
                    return (reserveModels.Contains(device.Identifier));
                }))
                {
                    // The missing device is logged at ERROR level with the WarningCollect text,
                    // and an event message naming it is sent.
                    NetvisorProProviderLog.NetDebugLog(
                        NetworkUtility.GetMethodName(),
                        DLevel.ERROR,
                        String.Format(CultureInfo.CurrentCulture, Resources.WarningCollect, typeof(NetworkDevice).Name, getDeviceString(loadedNetDevice)));

                    // イベントログ出力
                    notifyMessage(String.Format(CultureInfo.CurrentCulture, Resources.UsualDosentExist, loadedNetDevice.Name));

                    // Each missing device gets its own transaction, so one failure does not undo
                    // the others already committed.
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // 管理済みの場合、DeletePending更新を行います。
                        if (loadedNetDevice.ManagedStatus == ManagedStatus.MANAGED)
                        {
                            // 負荷分散装置が保持する負荷分散グループと保持する負荷分散情報のDeletePending更新を行います。
                            changeDeletePending(session, loadedNetDevice, true);

                            // 配下のデータ情報もDeletePending更新を行います。
                            SetDeletePending(session, loadedNetDevice);
                        }
                        // 管理対象の以外場合
                        else
                        {
                            // A device that is not MANAGED is deleted outright instead of being
                            // marked DeletePending.
                            removeNetworkDevice(session, loadedNetDevice);
                        }
                        // Commits either the DeletePending marks on the device and its groups, or
                        // the removal.
                        session.Commit();
                    }
                }
            }
            finally
            {
                // 予約情報の解除
                ReleaseReserveModels(reserveModels);
            }
        }

        /// <summary>
        /// デバイスに関連するデータのDeletePendingを行います。<br/>
        /// </summary>
        /// <param name="session">トランザクションオブジェクト</param>
        /// <param name="device">負荷分散機装置情報</param>
        private void SetDeletePending(Transaction session, NetworkDevice device)
        {
            // 負荷分散装置の保持するの負荷分散機能グループを取得する。
            List<LoadBalancerGroup> loadedLoadBalancer = getLoadBalancerGroups(session, device);

            // 検出データのDeletePending更新を行う。
            foreach (LoadBalancerGroup balancerData in loadedLoadBalancer)
            {
                // DeletePending更新する
                changeDeletePending(session, balancerData, true);
            }
        }
    }
}

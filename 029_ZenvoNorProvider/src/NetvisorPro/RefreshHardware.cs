/*
 * Refreshes one network device and its ports from a NetvisorPro manager linked to it in the CMDB.
 * Worker holds CollectLockInstance for the whole refresh, so it does not overlap with other code
 * that locks the same object. The refresh lists the device's managers, uses the first one of
 * NetvisorPro type, reserves the device and asks the NetvisorPro for it by name and IP. If the
 * device is still reported, its DeletePending is cleared and its ports are reconciled. If it is
 * not, the device and all its ports are marked DeletePending. Port reconciliation creates new
 * ports, clears DeletePending on ports seen again, and marks missing ports DeletePending if
 * managed or removes them otherwise.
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
    /// デバイスのハードウェア情報を更新するクラスです。<br/>
    /// </summary>
    public class RefreshHardware : NetvisorProOperationBase, IRefreshHardware
    {
        /// <summary>
        /// Held as ModelBase and cast to NetworkDevice where used. The base gets a null manager
        /// because the manager comes from the CMDB at refresh time.
        /// </summary>
        private ModelBase device;

        /// <summary>
        /// <see cref="RefreshHardware"/>クラスのインスタンスを初期化します。<br/>
        /// </summary>
        /// <param name="device">ハードウェア情報の更新する対象のデバイスのデータ</param>
        public RefreshHardware(ModelBase device) : base(null)
        {
            // パラメータをメンバ変数に格納する。
            this.device = device;
        }

        /// <summary>
        /// サービスメソッドの処理を実装します。<br/>
        /// </summary>
        protected override void Worker()
        {
            // The lock covers the CMDB reads, the NetvisorPro queries and all writes of one
            // refresh.
            lock (CollectLockInstance)
            {
                // ハードウェア情報の更新処理を行います。
                refreshHardwareData();
            }
        }

        /// <summary>
        /// ハードウェア情報の更新処理を実装します。<br/>
        /// </summary>
        private void refreshHardwareData()
        {
            // ログ出力
            NetvisorProProviderLog.StartLog(
                NetworkUtility.GetMethodName(),
                String.Format(CultureInfo.CurrentCulture, Resources.TraceRefreshHardware, Resources.Start, getDeviceString((NetworkDevice)device)),
                ref ProcessTime);

            // 進捗度数の通知
            SetProgressPercentage(NetworkUtility.GetMethodName(), 10);

            // デバイスの取得
            List<Manager> managerList = null;
            // A read-only transaction that is never committed; it only lists the managers linked
            // to the device.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The manager DAO is requested from this read-only session only to enumerate the
                // device's managers.
                ZenvoNor.ConfigurationManagement.Dao.Manager dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                // The list is copied into a new List, so it stays usable after the session is
                // disposed.
                managerList = new List<Manager>(dao.Enumerate(device as NetworkDevice));
            }

            // Managers are tried in enumeration order; only those of NetvisorPro type lead to any
            // work.
            foreach (Manager manager in managerList)
            {
                // Managers of any other type are skipped without opening a protocol.
                if (manager.Type == ManagerType.NETVISOR_PRO)
                {
                    // A protocol is opened only for the NetvisorPro manager that is about to be
                    // queried.
                    CreateProtocol(manager);
                    // The finally releases this manager's protocol whether collection returns,
                    // breaks or throws.
                    try
                    {
                        // デバイス情報を更新します。
                        collectNetworkDevice(manager, device as NetworkDevice);
                        // Stops after the first NetvisorPro manager; the finally still runs before
                        // the loop exits, so the protocol is released.
                        break;
                    }
                    finally
                    {
                        // Releases the protocol opened for this manager before the loop exits.
                        DeleteProtocol();
                    }
                }
            }

            // Reached even when no linked manager is of NetvisorPro type; in that case nothing was
            // changed.
            SetProgressPercentage(NetworkUtility.GetMethodName(), 100);

            // ログ出力
            NetvisorProProviderLog.EndLog(
                NetworkUtility.GetMethodName(),
                String.Format(CultureInfo.CurrentCulture, Resources.TraceRefreshHardware, Resources.End, getDeviceString((NetworkDevice)device)),
                ProcessTime);
        }

        /// <summary>
        /// デバイス情報を更新する処理を実装します。<br/>
        /// 本メソッドは、トランザクションの内側では呼ばないで下さい。<br/>
        /// </summary>
        /// <param name="manager">監視装置</param>
        /// <param name="refreshDevice">更新対象のデバイス</param>
        private void collectNetworkDevice(Manager manager, NetworkDevice refreshDevice)
        {
            // 予約リストを作成する
            List<Guid> reserveModels = AddReserveData(refreshDevice.Identifier, new List<Guid>());
            // The finally releases the reservation on every path, including the early return
            // below.
            try
            {
                // If the device could not be reserved, the method returns without querying or
                // changing anything.
                if (!reserveModels.Contains(refreshDevice.Identifier) == true)
                {
                    // 予約されていないの場合、次に進まず、メソッドの処理を終了する。（ポリシーの変更ため）
                    return;
                }

                // Netvisorproからコンピュータシステムを取得する。
                List<ComputerSystem> computerSystems = protocol.GetComputerSystem(refreshDevice.Name, refreshDevice.IpAddress.ToString());

                // 更新対象のコンピュータシステムと一致するのデータが存在している場合
                if (computerSystems.Count > 0)
                {
                    // ロード先のレコードをDeletePending更新を解除する。
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // Clearing DeletePending is committed in this session.
                        changeDeletePending(session, refreshDevice, false);
                        // The device's DeletePending is cleared and committed before its ports are
                        // reconciled in separate transactions.
                        session.Commit();
                    }

                    // デバイスポート情報の更新処理を行います。
                    collectDevicePort(refreshDevice);
                }
                // 一致するものが存在しない場合
                else
                {
                    // 警告ログの設定
                    NetvisorProProviderLog.NetDebugLog(
                        NetworkUtility.GetMethodName(),
                        DLevel.WARNING,
                        String.Format(CultureInfo.CurrentCulture, Resources.WarningCollect,
                        typeof(NetworkDevice).Name, getDeviceString(refreshDevice)));

                    // イベントログ出力
                    notifyMessage(String.Format(CultureInfo.CurrentCulture, Resources.UsualDosentExist, refreshDevice.Name));

                    // ロード先のDeletePending更新処理を行う。
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // デバイスの状態を更新します。
                        changeDeletePending(session, refreshDevice, true);

                        // デバイスに関連するデータのDeletePending更新する為に、すべてのサブデバイスのデータリストを取得する。
                        SetDeletePending(session, refreshDevice);
                        // コミットする。
                        session.Commit();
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
        /// デバイスポート情報を更新する処理を実装ます。<br/>
        /// 本メソッドは、作業中のトランザクションが存在しているかぎり呼ばないで下さい。<br/>
        /// </summary>
        /// <param name="device">対象デバイス</param>
        private void collectDevicePort(NetworkDevice device)
        {
            // トランザクション(CMDB)を作る。
            List<DevicePort> loadedPortList = null;
            // A read-only transaction that loads the stored ports and is disposed before the
            // NetvisorPro is queried.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // ロード元の論理Device情報を取得します。
                loadedPortList = getDevicePorts(session, device);
            }

            // Netvisorから物理デバイスを取得する
            List <LANEndPoint> LANEndPointList = protocol.GetLANEndPoint(device.Name);

            // ロード元情報のループ
            foreach (LANEndPoint collectedLANEndPoint in LANEndPointList)
            {
                // IPアドレスと物理重複の判定
                if (containsDevicePort(device.IpAddress, collectedLANEndPoint.Name, loadedPortList) == false)
                {
                    // 追加されたデータ情報
                    DevicePort addPort = ConvertDevicePort(collectedLANEndPoint);
                    // Links the new port to the device being refreshed before it is created.
                    addPort.ParentId = device.Identifier;

                    // 作成する。 
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // Each new port is created and committed in its own transaction.
                        createDevicePort(session, device, addPort);
                        // Commits this single new port, so ports already created stay saved if a
                        // later one fails.
                        session.Commit();
                    }
                }
                // 一致した物理Deviceが存在した場合
                else
                {
                    // ロードされたデバイス情報
                    DevicePort loadedDevicePortData = getDevicePort(device.IpAddress, collectedLANEndPoint.Name, loadedPortList);

                    // ロード元の情報から、一致したデータを削除する
                    loadedPortList.Remove(loadedDevicePortData);

                    // 更新
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // DeletePending更新を解除する。
                        changeDeletePending(session, loadedDevicePortData, false);
                        // Matched ports are removed from loadedPortList first, so after this loop
                        // the list holds only ports the NetvisorPro no longer reports.
                        session.Commit();
                    }
                }
            }

            // ロード後情報のループ
            foreach (DevicePort loadedDevicePortData in loadedPortList)
            {
                // 警告ログを記録します。
                NetvisorProProviderLog.NetDebugLog(
                    NetworkUtility.GetMethodName(),
                    DLevel.WARNING,
                    string.Format(CultureInfo.CurrentCulture, Resources.WarningCollect,
                    typeof(DevicePort).Name, getPortString(loadedDevicePortData)));

                // 削除を行います。
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // A port that is still MANAGED is kept and marked DeletePending instead of
                    // being deleted.
                    if (loadedDevicePortData.ManagedStatus == ManagedStatus.MANAGED)
                    {
                        // DeletePending更新を行います。
                        changeDeletePending(session, loadedDevicePortData, true);
                    }
                    else
                    {
                        // A port that is not MANAGED is deleted outright.
                        removeDevicePort(session, loadedDevicePortData);
                    }
                    // コミットする。
                    session.Commit();
                }
            }
        }

        /// <summary>
        /// デバイスと関連するデータのDeletePending更新を行います。<br/>
        /// </summary>
        /// <param name="session">トランザクション(CMDB)</param>
        /// <param name="device">デバイス</param>
        private void SetDeletePending(Transaction session, NetworkDevice device)
        {
            // デバイスの情報を取得する。
            List<DevicePort> loadedDevicePortList = getDevicePorts(session, device);
            // 検索したデータ分だけ、ループする。
            foreach (DevicePort loadedData in loadedDevicePortList)
            {
                // DeletePending更新する
                changeDeletePending(session, loadedData, true);
            }
        }

        #region プロパティ

        /// <summary>
        /// ハードウェア情報の更新対象となるデバイスを取得します。<br/>
        /// </summary>
        public ModelBase HardwareDevice
        {
            // Returns the device exactly as passed to the constructor, typed as ModelBase.
            get { return device; }
        }
        #endregion

    }
}

/*
 * Reconciles the configuration database's switches and their ports with what NetvisorPro reports
 * for one manager. Worker opens the connection stored in the inherited protocol field. It then
 * confirms switches in the unknown state by looking each one up by name and IP address. Next it
 * walks NetvisorPro's full switch list: missing switches are created, and stored switches that
 * were not returned are marked for deletion or removed. Ports of each switch are reconciled the
 * same way. Each pass reserves the records it will touch with GetReserveData, acts only on records
 * in that reservation, and releases them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.NetworkProvider;
using NetworkDeviceDao = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;
using ManagerRelationDao = ZenvoNor.ConfigurationManagement.Dao.ManagerRelation;
using DevicePortDao = ZenvoNor.ConfigurationManagement.Dao.DevicePort;

namespace ZenvoNor.Provider.NetvisorPro
{
    /// <summary>
    /// スイッチの収集処理の基本クラスです。
    /// </summary>
    public class CollectSwitchBase : NetvisorProOperationBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理サーバのModel</param>
        public CollectSwitchBase(Manager manager)
            : base(manager) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">管理サーバのModel</param>
        /// <param name="refreshSkip">スキップフラグ</param>
        public CollectSwitchBase(Manager manager, bool refreshSkip)
            : base(manager, refreshSkip) { }

        /// <summary>
        /// ワーカープロシージャを実行します。
        /// </summary>
        protected override void Worker()
        {
            // Every NetvisorPro query in this class goes through the protocol object created here,
            // so it must exist before either step runs.
            this.CreateProtocol(this.Manager);
            // The order matters: switches confirmed by updateNetworkDevice are set to Normal and
            // connected to this manager before collectNetworkDevice reads the switch list.
            try
            {
                //未知のとき、実装状態を更新する。
                this.updateNetworkDevice();
                //NetvisorProからスイッチを取得し、実装状態に追加
                this.collectNetworkDevice();
            }
            finally
            {
                // Runs even when a step throws, so the connection is closed on every exit path.
                this.DeleteProtocol();
            }
        }

        /// <summary>
        /// 未知のスイッチ情報を更新
        /// </summary>
        private void updateNetworkDevice()
        {
            // 実装状態が未知のスイッチのリストを取得
            List<NetworkDevice> list = null;
            // Read-only session with no commit; the list stays in use after the session is
            // disposed.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                list = this.getUnknownSwitchs(session);
            }
            // With no unknown switches there is nothing to reserve or query, so the method returns
            // before GetReserveData.
            if (list.Count == 0)
            {
                return;
            }

            // ワークエリアとして使用するControlRecordを取得
            var reserveModels = this.GetReserveData(list);
            // The try starts right after reserving, so the finally releases the reservation even
            // when a NetvisorPro query throws.
            try
            {
                foreach (NetworkDevice networkDevice in list)
                {
                    // A switch that could not be reserved is logged at WARN and skipped instead of
                    // raising an exception, so the remaining unknown switches are still processed.
                    if (!reserveModels.Contains(networkDevice.Identifier))
                    {
                        // 例外が発生してしまうので、このまま処理を続行する方針とする
                        // オブジェクトが取得できなかった旨のログをDebugログに残す
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(), DLevel.WARN,
                            String.Format(CultureInfo.CurrentCulture, Resources.ErrorNotReserve,
                            typeof(NetworkDevice).Name, NetworkOperationBase.getDeviceString(networkDevice)));
                        continue;
                    }

                    // 名前とIPアドレスでNetvisorProのスイッチを検索
                    List<ComputerSystem> computerSystems = protocol.GetComputerSystem(networkDevice.Name, networkDevice.IpAddress.ToString());
                    foreach (ComputerSystem computerSystem in computerSystems)
                    {
                        // NetvisorProのオブジェクト → サービスプロセッサ用のオブジェクトへ変換
                        NetworkDevice collect = this.ConvertNetworkDevice(computerSystem);
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(), DLevel.TRACE,
                            String.Format("Collect Switch [Name={0}, IpAddress={1}, Type={2}]",
                                            collect.Name, collect.IpAddress, collect.Type));

                        // 名前の一致チェック
                        if (collect.Name == networkDevice.Name && collect.IpAddress.Equals(networkDevice.IpAddress))
                        {
                            // 名前とIPアドレスが一致する場合、確定して更新
                            NetvisorProProviderLog.NetDebugLog(
                                NetworkUtility.GetMethodName(), DLevel.INFO,
                                String.Format("Update Switch [Name={0}, IpAddress={1}, Type={2}]",
                                                networkDevice.Name, networkDevice.IpAddress, networkDevice.Type));

                            // 収集した情報を旧オブジェクトにセット
                            networkDevice.Type = collect.Type;
                            // After this, both statuses are Normal. A Normal switch that later
                            // goes missing from NetvisorPro is marked delete-pending in
                            // collectNetworkDevice rather than removed.
                            networkDevice.FunctionType = collect.FunctionType;
                            networkDevice.ManagedStatus = ManagedStatus.Normal;
                            networkDevice.ManagedSubStatus = ManagedSubStatus.Normal;

                            // The device update and the manager link are committed together in
                            // this one transaction.
                            using (Transaction session = Cmdb.Default.GetTransaction())
                            {
                                NetworkDeviceDao networkDeviceDao = session.GetDao<NetworkDeviceDao>();
                                networkDeviceDao.Update(networkDevice, false);

                                ManagerRelationDao managerRelationDao = session.GetDao<ManagerRelationDao>();
                                // Connect is called only when no relation between this manager and
                                // the switch can be read, so a switch that is already linked is
                                // not connected again.
                                if (managerRelationDao.Read(this.Manager.Identifier, networkDevice.Identifier) == null)
                                {
                                    //スイッチと管理サーバを関連づける
                                    networkDeviceDao.Connect(this.Manager, networkDevice, "");
                                }
                                // After this commit, the switch's ports are reconciled by
                                // updateDevicePort, outside this transaction.
                                session.Commit();
                            }
                            // ポートの実装状態を更新を行う
                            this.updateDevicePort(networkDevice);
                        }
                    }
                }
            }
            finally
            {
                // Releases every switch reserved above, including those skipped or left unmatched.
                this.ReleaseReserveModels(reserveModels);
            }
        }

        /// <summary>
        /// NetvisorProからスイッチの収集を行います。
        /// </summary>
        private void collectNetworkDevice()
        {
            // NetvisorProから取得したスイッチを格納するリストを宣言
            List<NetworkDevice> networkDeviceList;
            // 関連のあるスイッチリストを取得
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // Read-only. This list also tracks leftovers: each switch matched against
                // NetvisorPro is removed from it, so whatever remains after the loop was not
                // returned by NetvisorPro.
                networkDeviceList = this.getSwitchs(session,this.Manager);
            }

            // ワークエリアとして使用するControlRecordを取得
            var reserveModels = this.GetReserveData(networkDeviceList);
            // Example: the stored list is {B, C} and NetvisorPro returns {A, B}. A is created and
            // its ports collected. B is removed from the list, its ports are collected and any
            // pending deletion is cancelled. C stays in the list for the final loop.
            try
            {
                // NetvisorProからスイッチ情報を取得し、リストへ追加
                List<ComputerSystem> computerSystems = protocol.GetSwitch();
                // Returned switches are matched against stored ones by name and IP address through
                // containsNetworkDevice and getNetworkDevice.
                foreach (ComputerSystem computerSystem in computerSystems)
                {
                    // NetvisorProのオブジェクト → サービスプロセッサ用のオブジェクトへ変換
                    NetworkDevice adding = this.ConvertNetworkDevice(computerSystem);
                    NetvisorProProviderLog.NetDebugLog(
                        NetworkUtility.GetMethodName(), DLevel.TRACE,
                        String.Format("Collect Device [Name={0}, IpAddress={1}, Type={2}]",
                                        adding.Name, adding.IpAddress, adding.Type));
                    // 上記リストに追加したスイッチが存在するかチェックし、存在しない場合は作成
                    if (!this.containsNetworkDevice(adding.Name, adding.IpAddress, networkDeviceList))
                    {
                        // スイッチ情報が存在しないので、新規作成
                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            // The new switch is added to the reservation right after creation. The
                            // reassigned reserveModels is what the finally releases, so the new
                            // record is released with the rest.
                            this.createSwitch(session, this.Manager, adding);
                            // 新たに登録したオブジェクトをワークにAdd
                            reserveModels = this.AddReserveData(adding.Identifier, reserveModels);
                            session.Commit();
                        }
                        // Ports are collected for the new switch only if the reservation contains
                        // its identifier.
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(), DLevel.INFO,String.Format(
                            "Create Switch [Name={0}, IpAddress={1}, Type={2}]",
                            adding.Name, adding.IpAddress, adding.Type));

                        // 予約状態の場合は後続処理（ポート）を行う。 
                        if (reserveModels.Contains(adding.Identifier))
                        {
                            // スイッチのポート情報を登録する。
                            this.collectDevicePort(adding);
                        }
                    }
                    else
                    {
                        // スイッチ情報取得
                        NetworkDevice networkDevice = this.getNetworkDevice(adding.Name, adding.IpAddress, networkDeviceList);
                        // 取得した情報をリストから削除
                        // （ NetvisorProから取得した情報に存在しないスイッチ情報を削除するため ）
                        networkDeviceList.Remove(networkDevice);

                        // 予約状態の場合は後続処理（ポート）を行う。
                        if (reserveModels.Contains(networkDevice.Identifier))
                        {
                            // スイッチのポート情報を登録する。
                            this.collectDevicePort(networkDevice);

                            // 削除待ちの場合は削除のキャンセルを行う
                            using (Transaction session = Cmdb.Default.GetTransaction())
                            {
                                // Called for every reserved matched switch, whether or not it was
                                // pending. Passing false clears the delete-pending state once its
                                // ports have been collected.
                                this.changeDeletePending(session, networkDevice, false);
                                session.Commit();
                            }
                        }
                    }
                }
                // NetvisorProから返却されたスイッチ情報をもとに
                // リソースから削除されたスイッチを登録
                foreach (NetworkDevice networkDevice in networkDeviceList.FindAll(delegate(NetworkDevice device){
                    // Only leftovers that are reserved are handled; unreserved leftovers are left
                    // as they are.
                    return reserveModels.Contains(device.Identifier);
                }))
                {
                    // Each leftover is logged at WARN and then reported through notifyMessage
                    // using the switch name.
                    NetvisorProProviderLog.NetDebugLog(
                        NetworkUtility.GetMethodName(), DLevel.WARN,
                        String.Format(CultureInfo.CurrentCulture, Resources.WarningCollect,
                        typeof(NetworkDevice).Name, NetworkOperationBase.getDeviceString(networkDevice)));
                    // スイッチが存在しない旨を通知
                    this.notifyMessage(String.Format(CultureInfo.CurrentCulture, Resources.UsualDosentExist, networkDevice.Name));

                    // One transaction covers the switch and all its ports. A Normal switch is
                    // marked delete-pending along with every port; a switch in any other state,
                    // such as a provisional registration, is deleted.
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // リソースから削除されたオブジェクトだった場合
                        if (networkDevice.ManagedStatus == ManagedStatus.Normal)
                        {
                            // スイッチの削除待ち状態を登録する。
                            this.changeDeletePending(session, networkDevice, true);
                            // スイッチのポートの削除待ち状態を登録する。
                            this.SetDeletePending(session, networkDevice);
                        }
                        else
                        {
                            // 仮登録の状態で見つからない場合は削除する。
                            this.removeNetworkDevice(session, networkDevice);
                        }
                        // The delete-pending or removal changes for this one switch take effect
                        // here, independent of the other leftovers.
                        session.Commit();
                    }
                }
            }
            finally
            {
                // Releases the original reservation plus every switch added during creation.
                this.ReleaseReserveModels(reserveModels);
            }
        }

        /// <summary>
        /// デバイスポート情報を更新
        /// </summary>
        /// <param name="device">仮登録ネットワークデバイス</param>
        private void updateDevicePort(NetworkDevice device)
        {
            // 実装状態が未知のポートリストを取得
            List<DevicePort> list = null;
            // Read-only fetch of this switch's ports. Later, a stored port is matched to a
            // NetvisorPro endpoint by port name through containsUnkownDevicePort and
            // getUnkownDevicePort.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                list = this.getDevicePorts(session,device);
            }

            // ワークエリアとして使用するControlRecordを取得
            // Foreachで仮登録したポートが設定したワークエリアに存在する場合、処理を行う
            var reserveModels = this.GetReserveData(list);
            try
            {
                // Endpoints are requested by switch name. Here stored ports are matched by port
                // name alone, while collectDevicePort also uses the switch IP address.
                List<LANEndPoint> LANEndPoints = protocol.GetLANEndPoint(device.Name);
                foreach (LANEndPoint LANEndPoint in LANEndPoints)
                {
                    // NetvisorProのオブジェクト → サービスプロセッサ用のオブジェクトへ変換
                    DevicePort devicePortCollect = this.ConvertDevicePort(LANEndPoint);

                    NetvisorProProviderLog.NetDebugLog(
                        NetworkUtility.GetMethodName(), DLevel.TRACE,
                        String.Format("Collect Switch [Name={0}, InterfaceName={1}, Type={2}]",
                                        LANEndPoint.SysName, devicePortCollect.Name, devicePortCollect.Type));

                    // Endpoints without a matching stored port are ignored. This step only updates
                    // ports; it never creates or deletes them.
                    if (this.containsUnkownDevicePort(devicePortCollect.Name, list))
                    {
                        DevicePort devicePort = this.getUnkownDevicePort(devicePortCollect.Name, list);
                        // 処理を行っていい物理ポートが設定したワークエリアに存在する場合、処理を行う
                        if (reserveModels.Contains(devicePort.Identifier))
                        {
                            // 登録情報のみをログに残す
                            NetvisorProProviderLog.NetDebugLog(
                                NetworkUtility.GetMethodName(), DLevel.INFO,
                                String.Format("Update Port [Name={0}, TagType={1}]", devicePort.Name, devicePort.TagType));

                            // ポート情報を更新
                            devicePort.Name = devicePortCollect.Name;
                            // The stored port takes its type, both statuses, protect flag and tag
                            // type from the converted endpoint. Its status is therefore whatever
                            // ConvertDevicePort produced, not a fixed Normal as for switches.
                            devicePort.Type = devicePortCollect.Type;
                            devicePort.ManagedStatus = devicePortCollect.ManagedStatus;
                            devicePort.ManagedSubStatus = devicePortCollect.ManagedSubStatus;
                            devicePort.ProtectFlag = devicePortCollect.ProtectFlag;
                            devicePort.TagType = devicePortCollect.TagType;
                            // Each port is committed in its own transaction, so ports updated
                            // before a failure stay updated.
                            using (Transaction session = Cmdb.Default.GetTransaction())
                            {
                                DevicePortDao devicePortDao = session.GetDao<DevicePortDao>();
                                devicePortDao.Update(devicePort);
                                session.Commit();
                            }
                        }
                    }
                }
            }
            finally
            {
                // Releases the port reservation on every exit path.
                this.ReleaseReserveModels(reserveModels);
            }
        }

        /// <summary>
        /// スイッチのポート情報を収集を行います。
        /// </summary>
        /// <param name="device">スイッチの情報</param>
        private void collectDevicePort(NetworkDevice device)
        {
            // 関連のあるポートを格納するリストを宣言
            List<DevicePort> devicePorts;
            // Read-only fetch of the ports stored for this switch. The list is pruned as ports are
            // matched, leaving the ones NetvisorPro no longer reports.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                devicePorts = this.getDevicePorts(session, device);
            }

            // ワークエリアとして使用するControlRecordを取得
            var reserveModels = this.GetReserveData(devicePorts);
            // Follows the same reconcile pattern as collectNetworkDevice: create missing ports,
            // cancel pending deletion on matched ones, then handle the leftovers.
            try
            {
                // NetvisorProからポート情報を取得
                List<LANEndPoint> LANEndPoints = protocol.GetLANEndPoint(device.Name);
                foreach (LANEndPoint LANEndPoint in LANEndPoints)
                {
                    // NetvisorProのオブジェクト → サービスプロセッサ用のオブジェクトへ変換
                    DevicePort adding = this.ConvertDevicePort(LANEndPoint);
                    // The log shows the endpoint's system name next to the converted port name,
                    // which helps trace mismatches.
                    NetvisorProProviderLog.NetDebugLog(
                        NetworkUtility.GetMethodName(), DLevel.TRACE,
                        String.Format("Collect Interface [Name={0}, InterfaceName={1}, Type={2}]",
                                        LANEndPoint.SysName , adding.Name, adding.Type));

                    // 上記リストにポートが存在するかチェックし、
                    // 存在しない場合は作成
                    if (!this.containsDevicePort(device.IpAddress, adding.Name, devicePorts))
                    {
                        // A port is considered missing when no stored port has this switch's IP
                        // address together with this port name.
                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            this.createDevicePort(session, device , adding);
                            // 新たに登録したオブジェクトをワークにAdd
                            this.AddReserveData(adding.Identifier, reserveModels);
                            session.Commit();
                        }
                        // Logged only after the commit, so the log records only ports that were
                        // actually created.
                        NetvisorProProviderLog.NetDebugLog(
                            NetworkUtility.GetMethodName(), DLevel.INFO,
                            String.Format("Create Port [Name={0}, TagType={1}]", adding.Name, adding.TagType.ToString()));
                    }
                    else
                    {
                        // ポート情報取得
                        DevicePort devicePort = this.getDevicePort(device.IpAddress , adding.Name, devicePorts);
                        // 取得したポート情報をリストから削除
                        // ( NetvisorProから取得した情報に存在しないポート情報を削除するため )
                        devicePorts.Remove(devicePort);

                        // 予約状態の場合は後続処理を行う。
                        if (reserveModels.Contains(devicePort.Identifier))
                        {
                            // 削除待ちの場合は削除のキャンセルを行う
                            using (Transaction session = Cmdb.Default.GetTransaction())
                            {
                                // Clears delete-pending on each reserved matched port, whether or
                                // not it was pending.
                                this.changeDeletePending(session, devicePort, false);
                                session.Commit();
                            }
                        }
                    }
                }

                //NetvisorProから返却されたポート情報をもとに
                // リソースから削除されたポートを登録
                foreach (DevicePort devicePort in devicePorts.FindAll(delegate(DevicePort devicePort) 
                {
                    // Only reserved leftover ports are marked or removed.
                    return reserveModels.Contains(devicePort.Identifier);
                }))
                {   
                    NetvisorProProviderLog.NetDebugLog(
                        NetworkUtility.GetMethodName(), DLevel.WARN, 
                        String.Format(CultureInfo.CurrentCulture, Resources.WarningCollect, 
                        typeof(DevicePort).Name, NetworkOperationBase.getPortString(devicePort)));

                    // One transaction per leftover port.
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // A Normal port that is no longer reported becomes delete-pending; a port
                        // in any other state is deleted outright.
                        if (devicePort.ManagedStatus == ManagedStatus.Normal)
                        {
                            this.changeDeletePending(session, devicePort, true);
                        }
                        else
                        {
                            // 仮登録の状態で見つからない場合は削除する。
                            this.removeDevicePort(session, devicePort);
                        }
                        // Commits this port's pending mark or removal on its own.
                        session.Commit();
                    }
                }
            }
            finally
            {
                // Releases the reserved ports on every exit path.
                this.ReleaseReserveModels(reserveModels);
            }
        }
        /// <summary>
        /// スイッチのポートの削除待ち状態を登録します。
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="device">ネットワークデバイスモデル</param>
        private void SetDeletePending(Transaction session, NetworkDevice device)
        {
            // Uses the caller's session and does not commit, so these changes take effect with the
            // caller's Commit in collectNetworkDevice.
            List<DevicePort> devicePorts = this.getDevicePorts(session, device);
            foreach (DevicePort devicePort in devicePorts)
            {
                // Every port of the switch is marked delete-pending, without checking reservation
                // or current state.
                this.changeDeletePending(session, devicePort, true);
            }
        }
    }
}

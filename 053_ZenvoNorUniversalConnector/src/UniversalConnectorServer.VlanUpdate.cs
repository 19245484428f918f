/*
 * Changes an existing device VLAN, either on a virtual switch or on physical switch ports, and
 * returns the ID of the job that carries out the change. UpdateVLAN checks the request and reads
 * the stored VLAN and candidate ports inside a CMDB transaction. A virtual switch gets one modify
 * job built from the requested type, VLAN ID, secondary ID and traffic shaping. A physical change
 * becomes numbered action orders that either rebuild the VLAN or release and attach single ports.
 * A request that yields no orders only updates the stored description and returns null.
 */
namespace ZenvoNor.UniversalConnector
{
    using DevicePort = ZenvoNor.Model.DevicePort;
    using DeviceVlan = ZenvoNor.Model.DeviceVlan;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Core;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;

    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using Machine = ZenvoNor.Model.Machine;
    using Manager = ZenvoNor.Model.Manager;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;

    /// <summary>
    /// アップリンク連携機構の本体
    /// </summary>
    public partial class UniversalConnectorServer : global::ZenvoNor.UniversalConnector.IUniversalConnectorServer, IDisposable
    {
        /// <summary>
        /// VLAN変更処理
        /// </summary>
        /// <param name="deviceVlan">変更対象のDeviceVlanオブジェクト</param>
        /// <param name="portList">変更対象のポート群</param>
        /// <param name="switchIdentifier">変更対象のスイッチ</param>
        /// <returns>ジョブID (GUID)</returns>
        [API(Outline = "UpdateVLAN")]
        public string UpdateVLAN(DeviceVlan deviceVlan, DevicePort[] portList, Guid switchIdentifier, TrafficShapingPolicy trafficshappingPolicy)
        {
            // The delegate's result is cast to string, so each return inside it is a job ID or, on
            // the description-only route, null.
            return (string)TryInvokeAdministrators(delegate
            {
                // A null VLAN and one with an empty Identifier get the same not-found message,
                // since the stored record is read below by that Identifier.
                if (deviceVlan == null)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DeviceVlan"));
                }

                if (deviceVlan.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DeviceVlan"));
                }

                if (portList == null)
                {
                    // A null port list becomes an empty array so the later foreach runs zero times
                    // instead of throwing. On a physical switch whose VLAN name and ID are
                    // unchanged, that makes every unprotected port now bound to the VLAN a port to
                    // release.
                    portList = (new List<DevicePort>()).ToArray();
                }

                // The event for this call is looked up by the current managed thread ID, so an
                // entry must already exist for this thread. The same event is written to the
                // management log and passed as the job's event array.
                UniversalConnectorEvent cev = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] eventBase = new EventBase[] { cev };

                List<ActionOrder> actionOrderList = new List<ActionOrder>();
                // actionNumber numbers the action orders in the order they are added, starting at
                // 0, and is also their count; zero later selects the description-only route.
                int actionNumber = 0;
                // logSubject stays empty unless action orders are produced. It is filled before
                // the transaction closes and written to the management log after it.
                string logSubject = "";

                // The reads and the description update happen inside this transaction, while the
                // physical-switch job is built and started after it is disposed. In this method
                // only the description-only route calls Commit.
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    var dNetworkDevice = tran.GetDao<Dao.NetworkDevice>();
                    var dDeviceVlan = tran.GetDao<Dao.DeviceVlan>();
                    var dDevicePort = tran.GetDao<Dao.DevicePort>();
                    tran.GetDao<Dao.NetworkSetting>();
                    tran.GetDao<Dao.ServerGroup>();
                    var dMachine = tran.GetDao<Dao.Machine>();
                    var dManager = tran.GetDao<Dao.Manager>();

                    List<DevicePort> taggedPortList = new List<DevicePort>();
                    // Holds the requested ports by Identifier, so the release and attach passes
                    // can test membership and compare TagType without scanning a list.
                    Dictionary<Guid, DevicePort> addPortDictionary = new Dictionary<Guid, DevicePort>();

                    // The "B" format writes the GUID in braces. An empty GUID here means no switch
                    // was named, and the VLAN's manager decides which devices' ports are eligible.
                    Logger.DebugLogging(DLevel.TRACE, "Switch Identifier         : " + switchIdentifier.ToString("B"));

                    // -------------------
                    // 事前チェック
                    // -------------------
                    //   該当デバイスのチェック
                    NetworkDevice device = null;
                    Manager deviceVlanManager = null;
                    // Every port a requested port may refer to, by Identifier: either the ports of
                    // the named switch or the ports of all devices under the VLAN's manager.
                    Dictionary<Guid, DevicePort> devicePortListOfSwitch = new Dictionary<Guid, DevicePort>();

                    // The stored VLAN is the baseline. Requested values are compared against it to
                    // pick the changes, and it is what the delete, release and attach orders act
                    // on.
                    DeviceVlan dbDeviceVlan = dDeviceVlan.Read(deviceVlan.Identifier);
                    if (dbDeviceVlan == null)
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DeviceVlan"));

                    // デバイス指定あり
                    if (switchIdentifier != Guid.Empty)
                    {
                        // A named switch must exist and must not carry the Deleting flag. The flag
                        // is tested with a bitwise AND, so other ManagedSubStatus bits set
                        // alongside it do not hide it.
                        device = dNetworkDevice.Read(switchIdentifier);
                        if (device == null)
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, "NetworkDevice"));

                        if ((device.ManagedSubStatus & ManagedSubStatus.Deleting) == ManagedSubStatus.Deleting)
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageLostOrDeletePending, device.Name));

                        foreach (DevicePort port in dDevicePort.Enumerate(device))
                        {
                            // Dictionary.Add throws ArgumentException on a repeated key, so a port
                            // Identifier enumerated twice aborts the call.
                            devicePortListOfSwitch.Add(port.Identifier, port);
                        }
                    }

                    // デバイス指定なし
                    else
                    {
                        // Only the first manager of the VLAN whose type is OPTIMALPATH or
                        // DEVICEVIRTUALSWITCH is used; the break skips any later match.
                        foreach (Manager manager in dManager.Enumerate(dbDeviceVlan))
                        {
                            if (manager.Type == ManagerType.OPTIMALPATH ||
                                manager.Type == ManagerType.DEVICEVIRTUALSWITCH)
                            {
                                deviceVlanManager = manager;
                                break;
                            }
                        }

                        // With no named switch and no such manager there are no ports to check
                        // against, so the call fails here. When a manager is found, device stays
                        // null and the physical-switch route below runs with a null device.
                        if (deviceVlanManager == null)
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DeviceVlan Manager"));

                        foreach (NetworkDevice nd in dNetworkDevice.Enumerate(deviceVlanManager))
                        {
                            foreach (DevicePort port in dDevicePort.Enumerate(nd))
                            {
                                // Ports of all devices under the manager share one dictionary, so
                                // an Identifier repeated across devices also makes Add throw.
                                devicePortListOfSwitch.Add(port.Identifier, port);
                            }
                        }
                    }

                    //  指定したデフォルトvdsが対象のDeviceVlanに紐づいているかチェック
                    if (device != null)
                    {
                        // 仮想スイッチ
                        if (device.Type == NetworkDeviceType.VIRTUALNETWORK ||
                            device.Type == NetworkDeviceType.VIRTUALNETWORKDISTROUTED)
                        {
                            // タイプの変更のみは反映する
                            if (dbDeviceVlan.Type != deviceVlan.Type)
                            {
                                // On a virtual switch the requested type, VLAN ID and secondary ID
                                // are copied onto the stored VLAN object in memory; the name is
                                // not. This method writes none of them through the DAO; the modify
                                // job receives the changed object instead.
                                dbDeviceVlan.Type = deviceVlan.Type;
                            }

                            // VlanIDの変更のみを反映する
                            if (dbDeviceVlan.VlanId != deviceVlan.VlanId)
                            {
                                // The type is copied before this test, so the requested type
                                // decides it. Moving a distributed virtual switch VLAN to type
                                // VLANID with VLAN ID 100 runs CheckVirutualPortGroupId with 100,
                                // while a change to another type skips that check.
                                if (dbDeviceVlan.Type == VlanType.VLANID)
                                {
                                    if (device.Type == NetworkDeviceType.VIRTUALNETWORKDISTROUTED)
                                    {
                                        // PortGroupのVlanIdが重複していないかのチェック
                                        NetworkUtility.CheckVirutualPortGroupId(tran, device, deviceVlan.VlanId);
                                    }
                                }
                                dbDeviceVlan.VlanId = deviceVlan.VlanId;
                            }

                            // PVLAN IDの変更
                            if (dbDeviceVlan.SecondaryId != deviceVlan.SecondaryId)
                            {
                                // The secondary ID is copied as given, zero included. The shaping
                                // checks that follow reject any negative value and a peak below
                                // the average (average 100 with peak 50 fails). They also reject a
                                // shaping type other than None on a switch that is not
                                // VIRTUALNETWORKDISTROUTED. A null policy skips them all.
                                dbDeviceVlan.SecondaryId = deviceVlan.SecondaryId;
                            }

                            // 転送量設定
                            if (trafficshappingPolicy != null)
                            {
                                // 上り転送量(平均)
                                if (trafficshappingPolicy.AverageBandwidth < 0)
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, trafficshappingPolicy.AverageBandwidth));

                                // 上り転送量(制限)
                                if (trafficshappingPolicy.PeakBandwidth < 0 ||
                                    trafficshappingPolicy.PeakBandwidth < trafficshappingPolicy.AverageBandwidth)
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, trafficshappingPolicy.PeakBandwidth));

                                // 上限転送量(バースト)
                                if (trafficshappingPolicy.BurstSize < 0)
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, trafficshappingPolicy.BurstSize));

                                // タイプの整合チェック
                                if (device.Type != NetworkDeviceType.VIRTUALNETWORKDISTROUTED &&
                                    trafficshappingPolicy.Type != TrafficShapingType.None)
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, device.Type));
                            }

                            // Null or empty switch and VLAN names are logged as empty text.
                            string switchTmpName = (string.IsNullOrEmpty(device.Name)) ? "" : device.Name;
                            string vlanTmpName = (string.IsNullOrEmpty(dbDeviceVlan.Name)) ? "" : dbDeviceVlan.Name;
                            string eventSubject = string.Format(CultureInfo.CurrentCulture, "Device : {0}, Vlan : {1}", switchTmpName, vlanTmpName);
                            // A secondary ID of zero is logged as the VLAN ID alone, for example
                            // "10"; otherwise both are joined, so VLAN 10 with secondary 20 gives
                            // "10, 20".
                            string dVlanIDString = (dbDeviceVlan.SecondaryId == 0) ? dbDeviceVlan.VlanId.ToString() : dbDeviceVlan.VlanId.ToString() + ", " + dbDeviceVlan.SecondaryId.ToString();
                            // Without a shaping policy the four shaping fields are logged as empty
                            // strings.
                            string dAverageBandwidth = (trafficshappingPolicy != null) ? trafficshappingPolicy.AverageBandwidth.ToString() : string.Empty;
                            string dPeakBandwidth = (trafficshappingPolicy != null) ? trafficshappingPolicy.PeakBandwidth.ToString() : string.Empty;
                            string dBurstSize = (trafficshappingPolicy != null) ? trafficshappingPolicy.BurstSize.ToString() : string.Empty;
                            string dTypes = (trafficshappingPolicy != null) ? trafficshappingPolicy.Type.ToString() : string.Empty;

                            //-------------------
                            // ジョブの実行
                            //-------------------
                            Job job = ActionOrder.ModifyVirtualSwitchVLAN(Guid.Empty, eventBase, false, device, dbDeviceVlan, null, trafficshappingPolicy);

                            // -------------------
                            // ログの焼き込み
                            // -------------------
                            // 運用ログへ出力
                            ManagementLog.InformationLog(cev.ID, EventHistoryLevel.GENERAL, String.Format(CultureInfo.CurrentCulture, "{0} ({1})", (cev.EventHistory != null ? cev.EventHistory.Message : ""), eventSubject));
                            Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "ActionOrder.ModifyVirtualSwitchVLAN: VLAN is {0}", dbDeviceVlan.Name));
                            Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "{0}, ID=({1}), Type=({2})", eventSubject, dVlanIDString, dbDeviceVlan.Type));
                            Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "AverageBandwidth={0}, PeakBandwidth={1}, BurstSize={2}, Type={3}", dAverageBandwidth, dPeakBandwidth, dBurstSize, dTypes));

                            Logger.DebugLogging(DLevel.TRACE, "JobId : " + job.JobId);
                            // The virtual-switch route returns the modify job's ID from inside the
                            // transaction. The port handling below does not run, and Commit is not
                            // called.
                            return job.JobId;
                        }
                    }

                    // 以下物理スイッチ
                    if (devicePortListOfSwitch == null || devicePortListOfSwitch.Count == 0)
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Port of DeviceVlan"));

                    // 更新後のDevicePortに関する情報を格納
                    foreach (DevicePort port in portList)
                    {
                        // Identifier（必須）が存在するか
                        if (port.Identifier == Guid.Empty)
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, string.IsNullOrEmpty(port.Name) ? "Port" : port.Name));

                        // 更新するポートが対象となるVLANに所属しているか
                        if (!devicePortListOfSwitch.ContainsKey(port.Identifier))
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, string.IsNullOrEmpty(port.Name) ? "Port" : port.Name));


                        // 上書きする際には、元のデータを残しつつ、部分上書きする
                        DevicePort targetPort = devicePortListOfSwitch[port.Identifier];
                        // Only TagType is taken from the request. Every other field of the port
                        // comes from the stored copy, and that copy is what the later orders
                        // receive.
                        targetPort.TagType = port.TagType;

                        taggedPortList.Add(targetPort);
                        // Listing the same port Identifier twice in portList makes this Add throw
                        // ArgumentException.
                        addPortDictionary.Add(targetPort.Identifier, targetPort);
                    }

                    //   Vlan条件の反映
                    if (dbDeviceVlan.Name != deviceVlan.Name ||
                        dbDeviceVlan.VlanId != deviceVlan.VlanId)
                    {
                        // タグを削除（DevicePort）
                        Logger.DebugLogging(DLevel.TRACE, "ActionOrder.DeleteVLANBindOrder");
                        // A changed name or VLAN ID is applied by rebuilding. Bindings are removed
                        // (order 0), the VLAN is deleted (order 1), and a new one is created from
                        // the requested object with the requested ports (order 2). Port TagType
                        // differences and running machines are not checked on this route.
                        ActionOrder actionOrder = ActionOrder.DeleteVLANBindOrder(Guid.Empty, actionNumber, device, dbDeviceVlan);
                        actionOrder.Condition = PolicyActionCondition.Anytime.ToString();
                        // Each order is given the Anytime condition, and the VLAN's name and ID
                        // are added to its description, for example " (Office,100)".
                        actionOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0},{1})", dbDeviceVlan.Name, dbDeviceVlan.VlanId);
                        actionOrderList.Add(actionOrder);
                        actionNumber++;

                        // VLANの削除
                        Logger.DebugLogging(DLevel.TRACE, "ActionOrder.DeleteVLANOrder");
                        actionOrder = ActionOrder.DeleteVLANOrder(Guid.Empty, actionNumber, device, dbDeviceVlan);
                        actionOrder.Condition = PolicyActionCondition.Anytime.ToString();
                        actionOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0},{1})", dbDeviceVlan.Name, dbDeviceVlan.VlanId);
                        actionOrderList.Add(actionOrder);
                        actionNumber++;

                        // VLANの作成（DevicePort）
                        Logger.DebugLogging(DLevel.TRACE, "ActionOrder.CreateVLANOrder");
                        // Clearing the Identifier changes the caller's object, so the passed
                        // DeviceVlan no longer carries its original Identifier after the call. The
                        // create order gets a VLAN definition with no identity, and its
                        // description shows the new name and ID while the delete orders show the
                        // old ones.
                        deviceVlan.Identifier = Guid.Empty;
                        actionOrder = ActionOrder.CreateVLANOrder(Guid.Empty, actionNumber, device, deviceVlan, taggedPortList.ToArray());
                        actionOrder.Condition = PolicyActionCondition.Anytime.ToString();
                        actionOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0},{1})", deviceVlan.Name, deviceVlan.VlanId);
                        actionOrderList.Add(actionOrder);
                        actionNumber++;
                    }
                    else
                    {
                        //ポートの開放、接続を行う

                        // 処理前のポート状態を確認
                        Dictionary<Guid, DevicePort> registedPortList = new Dictionary<Guid, DevicePort>();
                        // The before-state holds only ports now bound to the VLAN and not
                        // protected, so this method never releases a protected port.
                        foreach (DevicePort regPort in dDevicePort.Enumerate(dbDeviceVlan))
                        {
                            // 保護されていないポートのみ対象
                            if (!regPort.ProtectFlag)
                            {
                                registedPortList.Add(regPort.Identifier, regPort);
                            }
                        }

                        // リストから既存のポートを一つ取り出し
                        foreach (Guid regPortIdentifier in registedPortList.Keys)
                        {
                            // 解放判定：更新後ポート情報に含まれない場合（Identifierの比較）、もしくはTagTypeが違う場合
                            if (!addPortDictionary.ContainsKey(regPortIdentifier) || registedPortList[regPortIdentifier].TagType != addPortDictionary[regPortIdentifier].TagType)
                            {
                                // ポートに接続中のマシンが稼働中（メンテナンス中以外）なら処理を中止する
                                foreach (Machine registVMachine in dMachine.Enumerate(registedPortList[regPortIdentifier]))
                                {
                                    // A port is released when it is missing from the request or
                                    // its TagType changed. Any machine on that port that is
                                    // RUNNING and not under MAINTENANCE first aborts the whole
                                    // call with ExecuteException, before any job exists.
                                    if (registVMachine.RunningStatus == RunningStatus.RUNNING
                                        && registVMachine.MaintenanceStatus != MaintenanceStatus.MAINTENANCE)
                                    {
                                        throw new ExecuteException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotChange, registVMachine.Name, registedPortList[regPortIdentifier].Name));
                                    }
                                }

                                // ポートの解放
                                Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "ActionOrder.UnregisterPortToVLANOrder {0}", registedPortList[regPortIdentifier].Name));
                                // All release orders are numbered before any attach order, so a
                                // port whose TagType changes is released and then attached again.
                                // For example, stored {A tagged, B untagged} against requested {A
                                // untagged, C tagged} gives releases for A and B, then attaches
                                // for A and C.
                                ActionOrder actionOrder = ActionOrder.UnregisterPortToVLANOrder(Guid.Empty, actionNumber, device, dbDeviceVlan, registedPortList[regPortIdentifier]);
                                actionOrder.Condition = PolicyActionCondition.Anytime.ToString();
                                actionOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", registedPortList[regPortIdentifier].Name);
                                actionOrderList.Add(actionOrder);

                                actionNumber++;
                            }
                        }

                        // リストから更新後のポートを一つ取り出し
                        foreach (DevicePort addPort in addPortDictionary.Values)
                        {
                            // 接続判定：登録済みポート情報に対象ポートがない場合
                            if (!registedPortList.ContainsKey(addPort.Identifier) || registedPortList[addPort.Identifier].TagType != addPort.TagType)
                            {
                                // ポートに接続中のマシンが稼働中（メンテナンス中以外）なら処理を中止する
                                foreach (Machine addMachine in dMachine.Enumerate(addPort))
                                {
                                    // Each port about to be attached gets the same running-machine
                                    // check. Attach orders name the stored VLAN, so the VLAN keeps
                                    // its identity.
                                    if (addMachine.RunningStatus == RunningStatus.RUNNING
                                        && addMachine.MaintenanceStatus != MaintenanceStatus.MAINTENANCE)
                                    {
                                        throw new ExecuteException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotChange, addMachine.Name, addPort.Name));
                                    }
                                }

                                // ポートの接続
                                Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "ActionOrder.RegisterPortToVLANOrder {0}", addPort.Name));
                                ActionOrder actionOrder = ActionOrder.RegisterPortToVLANOrder(Guid.Empty, actionNumber, device, dbDeviceVlan, addPort);
                                actionOrder.Condition = PolicyActionCondition.Anytime.ToString();
                                actionOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", addPort.Name);
                                actionOrderList.Add(actionOrder);

                                actionNumber++;
                            }
                        }
                    }

                    // ジョブで作成
                    if (actionNumber == 0)
                    {
                        // 説明の更新のみを行う
                        using (ReserveResource reserve = new ReserveResource(new ModelBase[] { dbDeviceVlan }))
                        {
                            // With no orders only the description can change. The VLAN is reserved
                            // and read again, so the comparison uses the current stored value; it
                            // is written and committed only if the description differs.
                            DeviceVlan updateDeviceVlan = dDeviceVlan.Read(dbDeviceVlan.Identifier);
                            if (updateDeviceVlan == null)
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, deviceVlan.Identifier.ToString("B")));

                            if (updateDeviceVlan.Description != deviceVlan.Description)
                            {
                                Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture, "Update VLAN Description [{0}] to [{1}].", updateDeviceVlan.Description, deviceVlan.Description));
                                updateDeviceVlan.Description = deviceVlan.Description;

                                dDeviceVlan.Update(updateDeviceVlan);
                                tran.Commit();
                            }
                        }
                        // Null also comes back when the description is unchanged, so a null result
                        // means no job was started, whether or not anything was written.
                        return null;    // 戻り値はnullとする
                    }
                    else
                    {
                        // The device name is empty when no switch was named, so the subject then
                        // reads like "Device : , Vlan : Office".
                        string switchTmpName = "";
                        if (device != null)
                        {
                            switchTmpName = (string.IsNullOrEmpty(device.Name)) ? "" : device.Name;
                        }

                        string vlanTmpName = (string.IsNullOrEmpty(deviceVlan.Name)) ? "" : dbDeviceVlan.Name;
                        logSubject = string.Format(CultureInfo.CurrentCulture, "Device : {0}, Vlan : {1}", switchTmpName, vlanTmpName);
                    }
                }

                // -------------------
                // ログの焼き込み
                // -------------------
                // 運用ログへ出力
                ManagementLog.InformationLog(cev.ID, EventHistoryLevel.GENERAL, String.Format(CultureInfo.CurrentCulture, "{0} ({1})", (cev.EventHistory != null ? cev.EventHistory.Message : ""), logSubject));

                //---------------------
                // ジョブの作成
                //---------------------
                Job dJob = new Job(
                                    eventBase,
                                    actionOrderList.ToArray());
                // The job is built from the thread's event and the numbered orders and started
                // with DoJob(false). Its JobId is the result of the physical-switch route.
                dJob.DoJob(false);
                Logger.DebugLogging(DLevel.TRACE, "JobId : " + dJob.JobId);
                return dJob.JobId;
            });
        }
    }
}

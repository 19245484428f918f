/*
 * Registers, moves and removes a machine's NIC and HBA parts, reads a machine's CPU socket parts
 * and updates network devices in the Cmdb store. Each public operation puts its work in a
 * ModifyCommand lambda and runs it through TryInvokeAdministrators or, for the socket read,
 * TryInvokeUsers. Inside, it checks the arguments, reads the target through a DAO or the static
 * DataAccess API and holds a ReserveResource on it. Writes go through a Cmdb transaction that is
 * committed at the end, except removing a LAN part, which uses static DataAccess calls. The NIC
 * update and the network-device update both lock on the UniversalConnectorServer type, so those
 * two never interleave. Every operation except the socket read then takes the event stored for the
 * current managed thread in activeEventList and writes a management log entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using System.ServiceModel;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Machine = ZenvoNor.Model.Machine;
using Parts = ZenvoNor.Model.Parts;
using PartsGroup = ZenvoNor.Model.PartsGroup;
using DevicePort = ZenvoNor.Model.DevicePort;
using NetworkDevice = ZenvoNor.Model.NetworkDevice;
using EngineMaintenanceOwner = ZenvoNor.MaintenanceOwner;

namespace ZenvoNor.UniversalConnector
{
    //-----------------------------------------------------------------------------------------------------
    //サービスクラスの実装
    //-----------------------------------------------------------------------------------------------------
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        #region APIs
        #region UpdateMachineNetworkSetting
        /// <summary>
        /// ネットワーク情報を更新します。
        /// </summary>
        /// <param name="machineIdentifier">
        /// 取り付け先のマシンの ID を指定します。
        /// </param>
        /// <param name="partsNic">
        /// ネットワーク情報。<br />
        /// ネットワーク情報のIDを指定し、新規にネットワーク情報を追加する場合は null を指定します。
        /// </param>
        /// <param name="devicePortIdentifier">
        /// 接続先のスイッチのポート の ID を指定します。
        /// </param>
        public void UpdateMachineNetworkSetting(Guid machineIdentifier, Parts partsNic, Guid devicePortIdentifier)
        {
            // All work runs inside the ModifyCommand lambda given to TryInvokeAdministrators; the
            // method itself returns nothing and the lambda returns true once the log entry is
            // written.
            TryInvokeAdministrators(new ModifyCommand(() =>
            {
                #region Argument Check
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }

                if (partsNic == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "NIC"));
                }

                // The format check runs on the caller's text before it is normalized; a null
                // Address is shown as an empty string in the error message.
                if (!Utility.IsMACAddress(partsNic.Address))
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.FormatError, "MACAddress", partsNic.Address ?? ""));
                }
                #endregion

                /* 変数初期化 */
                string mac = partsNic.Address.ToUpper().Replace('-', ':');
                // machineName is filled inside the transaction so the management log written after
                // the lock no longer needs the Machine object.
                string machineName = "";
                UniversalConnectorEvent uce;

                #region 数値格納
                // UpdateNetworkDevice takes the same type lock, so the two never interleave.
                // Inside the lock the caller's Parts object gets the normalized MAC: upper case
                // with ':' separators, so aa-bb-cc-01-02-03 becomes AA:BB:CC:01:02:03. Both the
                // duplicate search and the copy onto an existing part then use that form.
                lock (typeof(UniversalConnectorServer))
                {
                    /* NICのMACアドレスを更新 */
                    partsNic.Address = mac;

                    // Every DAO comes from this one transaction, so the part, group and port
                    // changes below are committed together by t.Commit at the end.
                    using (var t = Cmdb.Default.GetTransaction())
                    {
                        Dao.Parts partsDao = t.GetDao<Dao.Parts>();
                        Dao.Machine machineDao = t.GetDao<Dao.Machine>();
                        Dao.PartsGroup partsGroupDao = t.GetDao<Dao.PartsGroup>();
                        Dao.DevicePort dpDao = t.GetDao<Dao.DevicePort>();
                        Dao.NetworkDevice netDao = t.GetDao<Dao.NetworkDevice>();

                        // A running machine may be changed only when its MaintenanceOwner has the
                        // UC bit. For example, Running with no UC bit throws ExecuteException
                        // before anything is written.
                        Machine m = machineDao.Read(machineIdentifier);
                        if (m.RunningStatus == RunningStatus.Running && (m.MaintenanceOwner & EngineMaintenanceOwner.UC) == 0)
                        {
                            throw new ExecuteException(Resource.ExecuteExceptionRunning);
                        }
                        machineName = m.Name ?? "";

                        // The machine stays reserved until the whole update, including the commit,
                        // has finished.
                        using (ReserveResource rr = new ReserveResource(m))
                        {
                            Parts findedParts;
                            #region Parts
                            // An empty Identifier means a new NIC is being added; otherwise the
                            // Identifier selects an existing part to update.
                            if (Guid.Empty == partsNic.Identifier)
                            {
                                Logger.DebugLogging(DLevel.INFORMATION, "Identifier of parts is null.");
                                // MACアドレス以外を検索条件にアドレス検索はできない
                                var findPartList = partsDao.Find(partsNic.Address);
                                // Any stored part with the same normalized MAC makes the loop
                                // throw on its first item, so a new NIC is created only when the
                                // search returns nothing.
                                foreach (var findPart in findPartList)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageAlreadyRegistered, partsNic.Address));
                                }

                                #region Parts create
                                // A new NIC is stored as a prepared LAN part with
                                // RegistrationNotifySuceed, and the Discovered bit is OR-ed into
                                // whatever sub-status the caller supplied.
                                partsNic.ManagedStatus = ManagedStatus.RegistrationNotifySuceed;
                                partsNic.HardwareStatus = HardwareStatus.Prepared;
                                partsNic.Type = PartsType.LAN;
                                partsNic.ManagedSubStatus |= ManagedSubStatus.Discovered; //Discoveredフラグを立てる

                                partsDao.Create(partsNic); // Nicを登録する
                                #endregion

                                #region PartsGroup create
                                PartsGroup partsGroupNic = null;

                                // Only the first General group of the machine is used; the loop
                                // breaks at once.
                                foreach (var generalGroup in partsGroupDao.Enumerate(m, PartsGroupType.General))
                                {
                                    partsGroupNic = generalGroup;
                                    break;
                                }
                                // Generalが見つからなかったらPartsGroupを生成する
                                if (null == partsGroupNic)
                                {
                                    // When the machine has no General group, one named "Create UC"
                                    // is created and connected to the machine before the NIC is
                                    // attached to it.
                                    Logger.DebugLogging(DLevel.INFORMATION, "Not found PartsGroup. (type general)");

                                    // PartsGroup Create
                                    partsGroupNic = new PartsGroup();
                                    partsGroupNic.Type = PartsGroupType.General;
                                    partsGroupNic.ManagedStatus = ManagedStatus.RegistrationNotifySuceed;
                                    partsGroupNic.Name = "Create UC";
                                    partsGroupDao.Create(partsGroupNic);
                                    PartsGroupCollection partsGroupCollection = new PartsGroupCollection();
                                    partsGroupCollection.Add(partsGroupNic);
                                    partsGroupDao.Connect(m, partsGroupCollection);
                                }
                                #endregion

                                #region Parts
                                PartsCollection partsNicCollection = new PartsCollection();
                                partsNicCollection.Add(partsNic);
                                // Connecting the NIC to the group attaches it to the machine.
                                // findedParts then refers to the caller's object, so the port
                                // steps below treat new and existing NICs alike.
                                partsDao.Connect(partsGroupNic, partsNicCollection);

                                findedParts = partsNic;
                                #endregion
                            }
                            else
                            {
                                /* Partsの更新 */
                                findedParts = partsDao.Read(partsNic.Identifier);
                                // Address and Location are copied from the input onto the stored
                                // part, and ManagedStatus is forced to RegistrationNotifySuceed.
                                // The comparisons only skip assignments, because Update runs
                                // either way. A null input Location therefore clears the stored
                                // one.
                                if (partsNic.Address != findedParts.Address)
                                {
                                    findedParts.Address = partsNic.Address;
                                }
                                if (partsNic.Location != findedParts.Location)
                                {
                                    findedParts.Location = partsNic.Location;
                                }
                                if (findedParts.ManagedStatus != ManagedStatus.RegistrationNotifySuceed)
                                {
                                    findedParts.ManagedStatus = ManagedStatus.RegistrationNotifySuceed;
                                }

                                partsDao.Update(findedParts);
                            }
                            #endregion

                            /* スイッチ接続状態を更新 */
                            if (devicePortIdentifier != Guid.Empty)
                            {
                                // A non-empty port id means the NIC should sit on that switch
                                // port. The port and its network device must both exist, and
                                // neither may carry the LostOrDeletePending flag; otherwise the
                                // call throws before Commit is reached.
                                DevicePort targetDevicePort = dpDao.Read(devicePortIdentifier);
                                if (null == targetDevicePort)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageNotFountInformation, devicePortIdentifier.ToString("B")));
                                }

                                Logger.DebugLogging(DLevel.INFORMATION, string.Format(CultureInfo.InvariantCulture, "devicePort {0}:{1}", targetDevicePort.Identifier.ToString("D"), targetDevicePort.Name));

                                if ((targetDevicePort.ManagedSubStatus & ManagedSubStatus.LostOrDeletePending) == ManagedSubStatus.LostOrDeletePending)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageLostOrDeletePending, targetDevicePort.Name));
                                }

                                NetworkDevice networkDevice = netDao.Read(targetDevicePort);
                                if (null == networkDevice)
                                {
                                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "switch"));
                                }
                                if ((networkDevice.ManagedSubStatus & ManagedSubStatus.LostOrDeletePending) == ManagedSubStatus.LostOrDeletePending)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageLostOrDeletePending, string.IsNullOrEmpty(networkDevice.Name) ? "switch" : networkDevice.Name));
                                }

                                PartsCollection networkDevicedParts = new PartsCollection();

                                bool connected = false;
                                // connected is set when the part is already among the parts on the
                                // target port; in that case the port connections stay as they are.
                                foreach (var _devicePartsA in partsDao.Enumerate(targetDevicePort))
                                {
                                    if (_devicePartsA.Identifier == findedParts.Identifier)
                                    {
                                        connected = true;
                                        break;
                                    }
                                }
                                if (false == connected)
                                {
                                    Logger.DebugLogging(DLevel.INFORMATION, "devicePort to parts Connection!");
                                    // The part is first detached from every port it currently
                                    // uses, and each of those ports is set to Spare. Only then is
                                    // the part connected to the target port.
                                    networkDevicedParts.Add(findedParts);

                                    // spare_preped
                                    foreach (var spare_preped in dpDao.Enumerate(findedParts))
                                    {
                                        Logger.DevicePortLogging(spare_preped);
                                        partsDao.Disconnect(spare_preped, networkDevicedParts);
                                        // This extra DevicePort DAO also comes from transaction t,
                                        // so the Spare status is committed together with the rest.
                                        Dao.DevicePort updateTransactionDevicePort = t.GetDao<Dao.DevicePort>();
                                        spare_preped.ManagedStatus = ManagedStatus.Spare;
                                        updateTransactionDevicePort.Update(spare_preped);
                                    }

                                    partsDao.Connect(targetDevicePort, networkDevicedParts);
                                    // The target port is marked RegistrationNotifySuceed once the
                                    // part is attached.
                                    targetDevicePort.ManagedStatus = ManagedStatus.RegistrationNotifySuceed;
                                    dpDao.Update(targetDevicePort);
                                }
                            }
                            else
                            {
                                // An empty port id means disconnect: the NIC is detached from
                                // every port it is on, and those ports become Spare.
                                PartsCollection parts = new PartsCollection();
                                parts.Add(findedParts);

                                // spare preped
                                foreach (var spare_preped in dpDao.Enumerate(findedParts))
                                {
                                    /* 切断とステータス更新 */
                                        // Parts切断
                                        partsDao.Disconnect(spare_preped, parts);
                                        // DevicePortステータス更新
                                        Dao.DevicePort updateTransactionDevicePort = t.GetDao<Dao.DevicePort>();
                                        spare_preped.ManagedStatus = ManagedStatus.Spare;
                                        updateTransactionDevicePort.Update(spare_preped);
                                        Logger.DevicePortLogging(spare_preped);
                                }
                            }

                            // The Discovered bit is set once the NIC has a location or a port. For
                            // example, an existing NIC with an empty Location and no port id is
                            // saved without this second update.
                            if (false == string.IsNullOrEmpty(partsNic.Location) || devicePortIdentifier != Guid.Empty)
                            {
                                findedParts.ManagedSubStatus |= ManagedSubStatus.Discovered; //Discoveredフラグを立てる

                                partsDao.Update(findedParts);
                            }

                            // Commit is reached only when every check above has passed; an
                            // exception before it leaves t disposed without a commit.
                            t.Commit();
                        }
                    }
                }
                #endregion

                /* イベント情報 to MLS */
                uce = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // Write management log.
                ZenvoNor.DataAccess.ManagementLog.InformationLog(uce.ID, EventHistoryLevel.None, ActionLog.GetMessageWithTarget(uce.EventHistory, Resource.TargetNicData, machineName, Resource.ActionUpdate));

                // The management log is written after the lock is released. It uses the event
                // stored under the current managed thread id in activeEventList and the machine
                // name captured earlier.
                return true;
            }));
        }

        #endregion

        #region UpdateMachineStorageSetting

        /// <summary>
        /// HBA情報を更新します。
        /// </summary>
        /// <param name="machineIdentifier">
        /// ブレードのマシンの ID を指定します。
        /// </param>
        /// <param name="partsHba">
        /// HBA情報。<br />
        /// HBA情報のIDを指定し、新規にHBA情報を追加する場合は null を指定します。
        /// </param>
        public void UpdateMachineStorageSetting(Guid machineIdentifier, Parts partsHba)
        {
            // Same pattern as the NIC update but without the type lock. The machine is read and
            // checked outside any transaction, then reserved for the transaction that attaches and
            // updates the HBA.
            TryInvokeAdministrators(new ModifyCommand(() =>
            {
                #region Argument Check
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }

                // Uses the static DataAccess read rather than a transaction DAO. A running machine
                // without the UC maintenance bit is rejected before any reservation is taken.
                Machine machine = ZenvoNor.DataAccess.Machine.Read(machineIdentifier);
                if (machine.RunningStatus == RunningStatus.Running && (machine.MaintenanceOwner & EngineMaintenanceOwner.UC) == 0)
                {
                    throw new ExecuteException(Resource.ExecuteExceptionRunning);
                }
                #endregion

                // The reservation is taken before the transaction opens. Because using blocks
                // dispose in reverse order, it is released only after the transaction is disposed.
                using (var ma = new ZenvoNor.DataAccess.ReserveResource(machine))
                using (var t = Cmdb.Default.GetTransaction())
                {
                    /* 変数初期化 */
                    Dao.Parts partsDao = t.GetDao<Dao.Parts>();
                    Dao.PartsGroup partsGroupDao = t.GetDao<Dao.PartsGroup>();
                    PartsGroupCollection partsGroupCollection = new PartsGroupCollection();
                    PartsCollection partsCollection = new PartsCollection();
                    // Only an existing HBA can be updated: the input's Identifier must name a
                    // stored part, or ArgumentException is thrown. From partsHba only Identifier
                    // and Location are read.
                    Parts findInfo = ZenvoNor.DataAccess.Parts.Read(partsHba.Identifier);
                    if (null == findInfo)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "updateHbaId"));
                    }

                    #region PartsGroupの設置
                    PartsGroup hbaPartsGroup = null;
                    // The first General group of the machine becomes the HBA's parent. If there is
                    // none, a new "Create UC" group is created and connected to the machine, as in
                    // the NIC update.
                    foreach (var generalGroup in partsGroupDao.Enumerate(machine, PartsGroupType.General))
                    {
                        hbaPartsGroup = generalGroup;
                        break;
                    }

                    // Generalが見つからなかったらPartsGroupを生成する
                    if (null == hbaPartsGroup)
                    {
                        Logger.DebugLogging(DLevel.INFORMATION, "Not found PartsGroup. (type general)");
                        // PartsGroup
                        hbaPartsGroup = new PartsGroup();
                        hbaPartsGroup.Type = PartsGroupType.General;
                        hbaPartsGroup.ManagedStatus = ManagedStatus.RegistrationNotifySuceed;
                        hbaPartsGroup.Name = "Create UC";
                        partsGroupDao.Create(hbaPartsGroup);
                        partsGroupCollection.Add(hbaPartsGroup);
                        partsGroupDao.Connect(machine, partsGroupCollection);
                    }
                    #endregion

                    
                    // The HBA part itself stays reserved while it is attached and updated.
                    using (new ZenvoNor.DataAccess.ReserveResource(findInfo))
                    {
                        #region Hba Parts
                        // HbaのPartsが既に登録されているかを調べる。
                        if (!HasParts(findInfo.Identifier, PartsType.HBA, hbaPartsGroup, partsDao))
                        {
                            // 登録されていなければ新規に接続する。
                            Logger.PartsLogging(findInfo);
                            // HasParts looks only at HBA-typed parts in the group, so the HBA is
                            // connected only when it is not already there; repeating the call does
                            // not attach it twice.
                            partsCollection.Add(findInfo);
                            partsDao.Connect(hbaPartsGroup, partsCollection);
                        }


                        /* Hba Partsの更新 */
                        if (findInfo.Location != partsHba.Location)
                        {
                            // Location is copied from the input, even when it is null, and the
                            // status is forced to RegistrationNotifySuceed; Update runs whether or
                            // not anything changed.
                            findInfo.Location = partsHba.Location;
                        }
                        if (findInfo.ManagedStatus != ManagedStatus.RegistrationNotifySuceed)
                        {
                            findInfo.ManagedStatus = ManagedStatus.RegistrationNotifySuceed;
                        }

                        partsDao.Update(findInfo);
                        #endregion
                    }
                    
                    // Commits the possible group creation, the connection and the HBA update
                    // together.
                    t.Commit();
                }


                /* イベント情報 to MLS */
                UniversalConnectorEvent uce = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // Write management log.
                ZenvoNor.DataAccess.ManagementLog.InformationLog(uce.ID, EventHistoryLevel.None, ActionLog.GetMessageWithTarget(uce.EventHistory, Resource.TargetHbaData, machine.Name ?? "", Resource.ActionUpdate));

                // The log names the machine, or an empty string when Name is null, and uses the
                // current thread's event from activeEventList.
                return true;
            }));
        }
        #endregion

        #region セットアップ情報のパーツの存在を調べるヘルパ
        /// <summary>
        /// 指定したIDのパーツが既に登録されているかをPartsから取ったリストと比較して調べます。
        /// </summary>
        /// <param name="partsId">比較対象のパーツ</param>
        /// <param name="type">取得対象のパーツタイプ。</param>
        /// <param name="partsGroup">パーツの親となるPartsGroup。</param>
        /// <param name="dao">Cmdb.Partsを指定する。</param>
        /// <returns>成功した場合はtrue。</returns>
        internal bool HasParts(Guid partsId, PartsType type, PartsGroup partsGroup, Dao.Parts dao)
        {
            // Scans the group's parts of the given type in order and stops at the first matching
            // Identifier; an empty group or no match returns false. For example, a group holding
            // HBA parts X and Y, asked for Y, returns true on the second item.
            foreach (Parts parts in dao.Enumerate(partsGroup, type))
            {
                if (parts.Identifier == partsId)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region DeletePartsByMachineId

        /// <summary>
        /// 指定したパーツを削除します。
        /// </summary>
        /// <param name="machineIdentifier">
        /// パーツが所属するマシンのID
        /// </param>
        /// <param name="partsIdentifierList">
        /// 削除対象パーツのID リスト。
        /// </param>
        public void DeletePartsByMachineId(Guid machineIdentifier, Guid[] partsIdentifierList)
        {
            // Parts are handled one id at a time, in the order listed, and an empty array deletes
            // nothing. An exception on a later id stops the loop, but non-LAN parts handled
            // earlier have already committed their own transactions.
            TryInvokeAdministrators(new ModifyCommand(() =>
            {
                #region Argument Check
                if (Guid.Empty == machineIdentifier)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }

                if (null == partsIdentifierList)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "partsIdentifier"));
                }

                Machine machine = ZenvoNor.DataAccess.Machine.Read(machineIdentifier);
                // A running machine without the UC maintenance bit is rejected, here with
                // ArgumentException and a warning debug log.
                if (machine.RunningStatus == RunningStatus.Running && (machine.MaintenanceOwner & EngineMaintenanceOwner.UC) == 0)
                {
                    Logger.DebugLogging(DLevel.WARNING, "Machine is running, but MaintenanceStatus is not On. Machine : " + machine.Name);
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ExecuteExceptionIsRunning, "Parts"));
                }
                #endregion

                foreach (Guid partsId in partsIdentifierList)
                {
                    // Each part is read through the static DataAccess API and logged; its type
                    // then decides how it is removed.
                    Parts parts = ZenvoNor.DataAccess.Parts.Read(partsId);
                    Logger.PartsLogging(parts);

                    if (PartsType.LAN == parts.Type)
                    {
                        // 1は拡張スロットに属さないオンボードのLANなので、削除させない。
                        if ("1" != parts.Location)
                        {
                            // A LAN part is detached from its first General parent and deleted
                            // only when it has such a parent. A LAN part whose Location is exactly
                            // "1" stops the whole call with ExecuteException. The removal log
                            // entry is written in both non-throwing cases.
                            PartsGroupCollection parentList = DataAccess.PartsGroup.Enumerate(parts, PartsGroupType.General);
                            if(parentList.Count > 0)
                            {
                                PartsCollection partsList = new PartsCollection();
                                partsList.Add(parts);
                                DataAccess.Parts.Disconnect(parentList[0], partsList);
                                DataAccess.Parts.Delete(parts);
                            }
                        }
                        else
                        {
                            throw new ExecuteException(Resource.ExecuteExceptionCannotDeletePrimaryNIC);
                        }

                        // One removal log entry is written per LAN part, using the current
                        // thread's event.
                        UniversalConnectorEvent uce = activeEventList[Thread.CurrentThread.ManagedThreadId];
                        // Write management log.
                        ZenvoNor.DataAccess.ManagementLog.InformationLog(uce.ID, EventHistoryLevel.None, ActionLog.GetMessageWithTarget(uce.EventHistory, Resource.TargetNicData, machine.Name, Resource.ActionRemove));
                    }
                    else
                    {
                        /* 通常はGeneralなPartsGroupを外したいのでGeneralを検索 */
                        PartsGroupCollection parentList = DataAccess.PartsGroup.Enumerate(parts, PartsGroupType.General);
                        // Any other part type is handled in its own transaction, and only when it
                        // has a General parent. The Spare status is saved first, then the part is
                        // disconnected from the first such parent, then TryDeleteHBA is tried.
                        if (parentList.Count > 0)
                        {
                            using (var t = Cmdb.Default.GetTransaction())
                            {
                                Dao.Parts dao = t.GetDao<Dao.Parts>();

                                /* Hbaの場合はstatusフラグを消してからでないと外れない */
                                parts.ManagedStatus = ManagedStatus.Spare;
                                dao.Update(parts);

                                PartsCollection list = new PartsCollection();
                                list.Add(parts);
                                dao.Disconnect(parentList[0], list);


                                /* Hbaを消す */
                                bool deleted = dao.TryDeleteHBA(parts);
                                // TryDeleteHBA reports whether the part was deleted. A false
                                // result only skips the debug log; the disconnect and the Spare
                                // status are still committed.
                                if (deleted)
                                {
                                    Logger.DebugLogging(DLevel.WARNING, string.Format("Deleted HBA({0}).", parts.Address));
                                }
                                t.Commit();
                            }
                        }

                        // A removal entry naming the machine is written for each non-LAN part,
                        // whether or not it had a General parent.
                        UniversalConnectorEvent uce = activeEventList[Thread.CurrentThread.ManagedThreadId];
                        // Write management log.
                        ZenvoNor.DataAccess.ManagementLog.InformationLog(uce.ID, EventHistoryLevel.None, ActionLog.GetMessageWithTarget(uce.EventHistory, Resource.TargetHbaData, machine.Name, Resource.ActionRemove));
                    }

                }

                return true;
            }));
        }
        #endregion

        #region GetMachineSocketInfo
        /// <summary>
        /// 指定したマシンのソケット情報を取得します。
        /// </summary>
        /// <param name="machineId">マシン ID。</param>
        /// <returns>
        /// ソケット情報を含んだディクショナリを返します。
        /// </returns>
        public Dictionary<PartsGroup, Parts> GetMachineSocketInfo(Guid machineId)
        {
            // Runs through TryInvokeUsers. The returned object is cast with as, so any result that
            // is not a Dictionary<PartsGroup, Parts> comes back as null.
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                // An empty id is rejected with ArgumentNullException, and so is a machine the DAO
                // returns as null.
                if (Guid.Empty == machineId)
                {
                    throw new ArgumentNullException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineId"));
                }
                else
                {
                    Dictionary<PartsGroup, Parts> socketInfos = new Dictionary<PartsGroup, Parts>();

                    // The transaction is only read from and is never committed.
                    using (var t = Cmdb.Default.GetTransaction())
                    {
                        Dao.Machine machineDao = t.GetDao<Dao.Machine>();
                        Dao.Parts partsDao = t.GetDao<Dao.Parts>();
                        Dao.PartsGroup partsGroupDao = t.GetDao<Dao.PartsGroup>();
                        Machine machine = machineDao.Read(machineId);
                        if (null == machine)
                        {
                            throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineId"));
                        }

                        foreach (var partsGroup in partsGroupDao.Enumerate(machine))
                        {
                            /* General partsgroupかを調べる */
                            if (partsGroup.Type == PartsGroupType.General)
                            {
                                // Only General groups are scanned, and each maps to the first CPU
                                // part found in it because ContainsKey skips later CPUs. For
                                // example, a group holding CPU parts A then B yields the pair
                                // (group, A). Groups with no CPU part are left out, so a machine
                                // without CPU parts gives an empty dictionary.
                                foreach (var parts in partsDao.Enumerate(partsGroup))
                                {
                                    /* CPUソケットかを調べる */
                                    if (parts.Type == PartsType.CPU && !socketInfos.ContainsKey(partsGroup))
                                    {
                                        socketInfos.Add(partsGroup, parts);//location:CPUx モジュール情報
                                    }
                                }
                            }
                        }
                    }
                    
                    return socketInfos;
                }
            })) as Dictionary<PartsGroup, Parts>;
        }
        #endregion

        #region UpdateNetworkDevice
        /// <summary>
        /// ネットワークデバイスの情報を更新します。
        /// </summary>
        /// <param name="networkDevice">
        /// 更新対象のネットワークデバイスの情報を格納した配列を指定します。
        /// </param>
        /// <param name="updatePassword">
        /// パスワードを更新するかどうかを示す値を指定します。
        /// 更新する場合は true、更新しない場合は false を指定します。
        /// </param>
        [UniversalConnectorServer.API(Outline = "UpdateNetworkDevice", IsJob = false)]
        public void UpdateNetworkDevice(NetworkDevice[] networkDevice, bool updatePassword)
        {
            // The command is built first and then run by TryInvokeAdministrators at the end of the
            // method; the API attribute marks the operation with IsJob = false.
            ModifyCommand command = new ModifyCommand(() =>
            {
                #region Argument Check
                // Only a null array is rejected. An empty array changes nothing, commits, and
                // writes the log entry without a target.
                if (null == networkDevice)
                {
                    throw new ArgumentNullException("networkDevice");
                }
                #endregion

                // ネットワークデバイス情報を更新する
                lock (typeof(UniversalConnectorServer))
                {
                    // configurationmanagementのトランザクションを使用する
                    using (var t = Cmdb.Default.GetTransaction())
                    {
                        /* アップデートに必要な変数を初期化する */
                        Dao.NetworkDevice networkDeviceDao = t.GetDao<Dao.NetworkDevice>();
                        Dao.ServerGroup serverGroupDao = t.GetDao<Dao.ServerGroup>();
                        // confirmLicense becomes true once any updated device qualifies and stays
                        // true, so the license check runs at most once, after the whole array is
                        // processed.
                        bool confirmLicense = false;

                        // ネットワーク対象取得 リソースIDを割りあてる
                        foreach (NetworkDevice nd in networkDevice)
                        {
                            // Each input device is reserved while its stored copy is read, changed
                            // and saved. The input's Identifier must match a stored device, or
                            // ArgumentException stops the call before Commit.
                            using (var ma = new ZenvoNor.DataAccess.ReserveResource(nd))
                            {
                                /* ネットワーク情報を取得する */
                                NetworkDevice findNetworkDevice = networkDeviceDao.Read(nd.Identifier);
                                if (null == findNetworkDevice)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, nd.Identifier.ToString("B")));
                                }
                                Logger.NetworkDeviceLogging(findNetworkDevice);

                                #region ManagedStatus
                                // ManagedStatus, Description and ModelName are always overwritten
                                // from the input, even with null or default values; only the two
                                // passwords depend on updatePassword.
                                findNetworkDevice.ManagedStatus = nd.ManagedStatus;
                                #endregion

                                #region Description
                                findNetworkDevice.Description = nd.Description;
                                #endregion

                                #region ModelName
                                findNetworkDevice.ModelName = nd.ModelName;
                                #endregion

                                #region Password
                                // The passwords are taken from the input only when they are to be updated.
                                if (updatePassword)
                                {
                                    findNetworkDevice.LogOnPassword = nd.LogOnPassword;
                                    findNetworkDevice.EnablePassword = nd.EnablePassword;
                                }
                                #endregion

                                networkDeviceDao.Update(findNetworkDevice, updatePassword);

                                #region LBグループの管理状態を更新
                                /* アップデートされた対象がロードバランサなら配下のロードバランサグループの状態も既定とN/Wの状態を合わせる */
                                if (findNetworkDevice.Type == NetworkDeviceType.LoadBalancer)
                                {
                                    // Every load balancer group under a load balancer takes on the
                                    // device's new ManagedStatus. If any group still has a server
                                    // group connected, the first one found throws ExecuteException
                                    // naming it and the device, and Commit is never reached.
                                    Logger.DebugLogging(DLevel.DEBUG_1, "in LoadBalancerGroup setting.");

                                    // Both DAOs come from transaction t; one enumerates the groups
                                    // and the other writes each update.
                                    Dao.LoadBalancerGroup enumerateTransactionForLoadBalancerGroup = t.GetDao<Dao.LoadBalancerGroup>();
                                    Dao.LoadBalancerGroup updateTransactionForLoadBalancerGroup = t.GetDao<Dao.LoadBalancerGroup>();

                                    foreach (var loadBalancerGroup in enumerateTransactionForLoadBalancerGroup.Enumerate(findNetworkDevice))
                                    {
                                        Logger.LoadBalancerGroupLogging(loadBalancerGroup);
                                        // 接続しているServerGroupがあるかどうか
                                        foreach (var sg in serverGroupDao.Enumerate(loadBalancerGroup))
                                        {
                                            throw new ExecuteException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionCannotChange, sg.Name, findNetworkDevice.Name));
                                        }

                                        loadBalancerGroup.ManagedStatus = findNetworkDevice.ManagedStatus;
                                        updateTransactionForLoadBalancerGroup.Update(loadBalancerGroup);
                                    }
                                }
                                #endregion

                                #region spaceライセンスを確認する
                                // A device qualifies for the license check when it is
                                // RegistrationNotifySuceed and has the Server or the LoadBalancer
                                // function bit. For example, a registered device with only
                                // LoadBalancer set qualifies, while a registered device with
                                // neither bit does not.
                                FunctionType typeMask = FunctionType.Server /* Server */
                                                      | FunctionType.LoadBalancer;
                                if (ManagedStatus.RegistrationNotifySuceed == findNetworkDevice.ManagedStatus
                                    && FunctionType.None != (findNetworkDevice.FunctionType & typeMask))
                                {
                                    confirmLicense = true;
                                }
                                #endregion
                            }
                        }

                        // ConfirmHardwareLicense gets the open transaction and the current
                        // thread's event and runs before Commit, so if it throws, none of the
                        // updates above are committed.
                        if (confirmLicense)
                        {
                            UniversalConnectorEvent uce = activeEventList[Thread.CurrentThread.ManagedThreadId];

                            /* スペースおよびサーバのライセンス制限確認 */
                            NetworkUtility.ConfirmHardwareLicense(t, HardwareLicense.Space, uce, true);
                        }


                        t.Commit();
                    }
                }


                /* イベント情報 to MLS */
                UniversalConnectorEvent uc = activeEventList[Thread.CurrentThread.ManagedThreadId];
                // With exactly one device whose input Name is non-empty, the log names that
                // device. Any other count, or an empty name, gives an entry without a target. The
                // name comes from the caller's array, not from the stored device.
                if (1 == networkDevice.Length && false == string.IsNullOrEmpty(networkDevice[0].Name))
                {
                    // Write management log.
                    ZenvoNor.DataAccess.ManagementLog.InformationLog(uc.ID, EventHistoryLevel.None, ActionLog.GetMessageWithTarget(uc.EventHistory, Resource.TargetNetworkDevice, networkDevice[0].Name, Resource.ActionUpdate));
                }
                else
                {
                    // Write management log.
                    ZenvoNor.DataAccess.ManagementLog.InformationLog(uc.ID, EventHistoryLevel.None, ActionLog.GetMessageWithoutTarget(uc.EventHistory, Resource.TargetNetworkDevice, Resource.ActionUpdate));
                }

                return true;
            });
            TryInvokeAdministrators(command);
        }
        #endregion
        #endregion
    }
}

/*
 * Synchronises a configuration database with the machines and scenarios reported by one
 * Windows/Linux deployment manager, and works out which manager URL to connect to.
 * CollectDpmServer reads the manager's target list and matches each target to a stored machine, by
 * UUID first and then by MAC. It disconnects stored machines that are no longer reported, fetches
 * details in batches, and then creates or updates each machine and its installed software.
 * CollectScenario reconciles scenarios, their images and the backup images of the built-in
 * scenario inside one transaction. The collect methods record changes in ModifyInfos and emit them
 * as management log messages after clearing it. The static helpers build web-server connection
 * data from a manager or a URL.
 */
using System;
using System.Collections.Generic;
using System.Net;

using ZenvoNor.Provider.DpmProvider;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using Resources = ZenvoNor.Provider.DpmProvider.Resources;
    class ManagerOperation : ZenvoNor.Provider.DpmProvider.ManagerOperationBase
    {
        /// <summary>
        /// Largest number of targets sent in one GetTgtData call; GetTgtDataList splits longer
        /// lists into batches of this size.
        /// </summary>
        const int MaxCount = 64;
        /// <summary>
        /// Multiplier that turns the manager's update times (whole seconds) into DateTime ticks:
        /// one tick is 100 ns, so 10,000,000 ticks make one second.
        /// </summary>
        int DateBase;
        /// <summary>
        /// Targets whose detail fetch returned a non-connection error during CollectDpmServer;
        /// cleared at the start of each collect and used to build its closing exception.
        /// </summary>
        List<DpmTgtData> failureMachines;
        /// <summary>
        /// Targets queued by CreateCollectList and handed to GetTgtDataList; entries are added here
        /// and nothing in this class removes them, so they stay for the life of the instance.
        /// </summary>
        List<DpmTgtData> getDpmTgtDataList;
        /// <summary>
        /// Maps each queued target to its database machine, or to null when a new machine must be
        /// created; the keys are the same objects held in getDpmTgtDataList.
        /// </summary>
        Dictionary<DpmTgtData, Machine> updateMachineList;
        /// <summary>
        /// Static, so every instance serialises UpdateInstalledSoftware on the same monitor,
        /// whatever provider call started it.
        /// </summary>
        static object installedSoftwareLock = new Object();
        internal static object InstalledSoftwareLock
        { get { return installedSoftwareLock; } }

        /// <summary>
        /// Base constructor that the other two chain to; it creates the per-instance lists and sets
        /// OwnerName from the provider name.
        /// </summary>
        internal ManagerOperation()
        {
            DateBase = 10000000;
            failureMachines = new List<DpmTgtData>();
            getDpmTgtDataList = new List<DpmTgtData>();
            updateMachineList = new Dictionary<DpmTgtData, Machine>();
            OwnerName = WinlinuxDpmProvider.ProviderName;
        }

        /// <summary>
        /// isRefresh makes both collects update only what already exists: unmatched targets are not
        /// queued for creation, and unmatched scenarios are neither deleted nor marked pending.
        /// </summary>
        internal ManagerOperation(bool IsRefresh)
            : this()
        {
            isRefresh = IsRefresh;
        }
        /// <summary>
        /// Adds the monitor event to the refresh setting so that callers of the base class can read
        /// it.
        /// </summary>
        internal ManagerOperation(bool IsRefresh, DpmMonitorEvent monitorEvent)
            : this(IsRefresh)
        {
            MonitorEvent = monitorEvent;
        }

        /// <summary>
        /// Catches every exception and returns false in its place, so callers only ever see a bool;
        /// it passes the session field as it currently stands to DeleteDpmServer.
        /// </summary>
        internal bool DeleteServer(Manager manager)
        {
            string MethodName = Utility.GetMethodName();
            try
            {
                if (!(DeleteDpmServer(manager, session)))
                {
                    DpmProviderLog.Error(MethodName, "ERROR DeleteDpmServer:" + manager.IpAddress.ToString());
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                DpmProviderLog.Exception(MethodName, e);
                return false;
            }
        }

        /// <summary>
        /// Thin entry point that hands the manager and transaction to the base DeleteManager and
        /// returns its result.
        /// </summary>
        internal bool DeleteDpmServer(Manager manager, Transaction session)
        {
            return DeleteManager(manager, session);
        }

        /// <summary>
        /// Four phases run in order: read the target list, match targets to stored machines,
        /// disconnect stored machines that were not matched, then fetch details and create or
        /// update. Each failing target is counted, and one exception at the end reports them; a
        /// connection error aborts the loop at once.
        /// </summary>
        internal void CollectDpmServer(Manager manager)
        {
            DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, "CollectDpmServer");
            // Only the failure list is reset here; the collect list and the machine map keep any
            // entries added by an earlier call on this instance.
            failureMachines.Clear();
            WinlinuxDpmApi api = new WinlinuxDpmApi();
            DpmDpmSvInfo dpmSvInfo = new DpmDpmSvInfo();
            uint errCode = 0;
            string errMes = "";
            // When the list cannot be read, the connection status changes only for connection-type
            // error codes; any other failure leaves the status as it was but still aborts the
            // collect.
            if (!(api.GetDpmSvInfo(manager.IpAddress.ToString(), dpmSvInfo, ref errCode, ref errMes)))
            {
                DpmProviderLog.Error(DpmProviderLog.FunctionType.COLLECT, "GetDpmSvInfo(" + manager.IpAddress + " err=" + errMes, "CollectDpmServer");
                if (Utility.IsConnectedError(errCode))
                    Utility.UpdateConnectionStatus(manager, ConnectionStatus.UnableToConnect);
                throw new OperationException(String.Format(Resources.PVM_DPM_COLLECT_MANAGER_LIST_ERR, Utility.GetManagerName(manager), errMes));
            }
            DpmProviderLog.DpmDpmSvInfo(DpmProviderLog.FunctionType.COLLECT, dpmSvInfo, manager.IpAddress.ToString(), "CollectDpmServer");
            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, "GetDpmSvInfo OK:Machine count = " + dpmSvInfo.TgtList.Length.ToString(), "CollectDpmServer");
            // Reached only after a successful read, so the status is set to connected before any
            // database work starts.
            Utility.UpdateConnectionStatus(manager, ConnectionStatus.SucceedInConnecting);
            
            // Machines stored against this manager, keyed by Identifier; each match below removes
            // its entry, and whatever is left at the end is treated as gone from the manager.
            Dictionary<System.Guid, Machine> dbMachines = new Dictionary<System.Guid, Machine>();
            using (Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Dao.Machine dao = session.GetDao<Dao.Machine>();
                foreach (Machine machine in dao.Enumerate(manager))
                {
                    // A machine enumerated twice is kept once, so the later deletion runs at most
                    // once per identifier.
                    if (!(dbMachines.ContainsKey(machine.Identifier)))
                        dbMachines.Add(machine.Identifier, machine);
                }
            }
	        
            Machine machineDb;
            // Iterates over a copy of the array, so the loop does not touch the TgtList array
            // itself.
            List<DpmTgtInfo> dpmTgtInfoTempList = new List<DpmTgtInfo>(dpmSvInfo.TgtList);
            foreach (DpmTgtInfo dpmTgtInfo in dpmTgtInfoTempList)
            {
                // A target needs at least one identifier to be matched or created; with neither it
                // is skipped. It is also left out of the removal bookkeeping, so it has no effect
                // on which stored machines are disconnected.
                if (string.IsNullOrEmpty(dpmTgtInfo.Uuid) && string.IsNullOrEmpty(dpmTgtInfo.MacAddress))
                {
                    DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, "Uuid and Mac are Illegal. machine is" + dpmTgtInfo.ServerName, "CollectDpmServer");
                    continue;
                }
                
                // UUID wins over MAC: a target whose UUID matches machine A and whose MAC matches
                // machine B is attached to A, and the MAC lookup is not made.
                machineDb = Utility.DiscoverMachineFromDBByUuid(dpmTgtInfo.Uuid);
                if (machineDb != null)
                {
                    Utility.ConnectManager(manager, machineDb, ManagerType.DpmLm, dpmTgtInfo.ServerName);
                    DeleteMachineFromList(dbMachines, machineDb.Identifier);
                    CreateCollectList(dpmTgtInfo, machineDb);
                    continue;
                }
                
                // Fallback for targets with no UUID match, for example when the stored record has
                // no UUID yet; the machine is then attached and queued the same way.
                machineDb = Utility.DiscoverMachineFromDBByMac(dpmTgtInfo.MacAddress);
                if (machineDb != null)
                {
                    Utility.ConnectManager(manager, machineDb, ManagerType.DpmLm, dpmTgtInfo.ServerName);
                    DeleteMachineFromList(dbMachines, machineDb.Identifier);
                    CreateCollectList(dpmTgtInfo, machineDb);
                    continue;
                }
                
                // Unknown targets are queued with a null machine, which later makes UpdateMachine
                // create a database record; in refresh mode they are ignored.
                if (!isRefresh)
                    CreateCollectList(dpmTgtInfo, null);
            }

            /////////////  機器情報の削除  /////////////////
            foreach (KeyValuePair<System.Guid, Machine> pair in dbMachines)
            {
                // Each leftover machine is disconnected in its own transaction stored in the
                // session field, and committed before the next one, so a failure part way through
                // keeps the earlier removals.
                using (session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    DeleteMachine(manager, pair.Value);
                    session.Commit();
                }
            }
	        
            /////////////  機器情報の作成／更新  /////////////////
            GetTgtDataList(manager, getDpmTgtDataList);
            // Runs after GetTgtDataList, and reads the ErrCode and other detail values present on
            // the same DpmTgtData objects that were passed to it in getDpmTgtDataList.
            foreach (KeyValuePair<DpmTgtData, Machine> pair in updateMachineList)
            {
                // A non-zero code means this target's detail fetch failed; the target is then
                // never passed to UpdateMachine.
                if (pair.Key.ErrCode != 0)
                {
                    // A connection error stops the whole collect with an exception, leaving the
                    // remaining entries unprocessed; any other error only marks this target as
                    // failed.
                    if (Utility.IsConnectedError(pair.Key.ErrCode))
                    {
                        DpmProviderLog.Error(DpmProviderLog.FunctionType.COLLECT,
                            String.Format("ERROR : ErrCode = {0} ErrMes = {1}", pair.Key.ErrCode, pair.Key.ErrMes), "CollectDpmServer");
                        throw new OperationException(String.Format(Resources.PVM_DPM_COLLECT_MANAGER_ERR, Utility.GetManagerName(manager), errMes));
                    }
                    failureMachines.Add(pair.Key);
                    DpmProviderLog.Error(DpmProviderLog.FunctionType.COLLECT,
                        String.Format("ERROR GetTgtData : {0} {1}", pair.Key.MacAddress, pair.Key.Uuid), "CollectDpmServer");
                    DpmProviderLog.Error(DpmProviderLog.FunctionType.COLLECT,
                        String.Format("ERROR : ErrCode = {0} ErrMes = {1}", pair.Key.ErrCode, pair.Key.ErrMes), "CollectDpmServer");
                    continue;
                }
                UpdateMachine(pair.Key, pair.Value, manager);
            }
            DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, "CollectDpmServer");
            
            // Example: with three failed targets the message carries the count 3 and the MAC and
            // UUID of the third, the last one added; all successful targets have already been
            // updated by then.
            int failureCount = failureMachines.Count;
            if (failureCount > 0)
                throw new OperationException(String.Format(Resources.PVM_DPM_COLLECT_MACHINE_WIN_ERR, Utility.GetManagerName(manager), failureCount, failureMachines[failureCount - 1].MacAddress, failureMachines[failureCount - 1].Uuid));
        }

        /// <summary>
        /// Removes only when present, so a machine matched by two targets, or never stored against
        /// this manager, causes no error.
        /// </summary>
        private void DeleteMachineFromList(Dictionary<Guid, Machine> dbMachines, Guid machineId)
        {
            if (dbMachines.ContainsKey(machineId))
            {
                dbMachines.Remove(machineId);
            }
        }

        /// <summary>
        /// Adds a target to both the batch list and the machine map. Matched virtual machines are
        /// skipped unless they are KVM, so in practice only physical and KVM machines are refreshed
        /// from this manager. Skipped machines were already removed from dbMachines, so they are
        /// not disconnected.
        /// </summary>
        private void CreateCollectList(DpmTgtInfo dpmTgtInfo, Machine machine)
        {
            if (machine != null &&
                Utility.IsVirtualMachine(machine.Type) &&
                !Utility.IsKvm(machine.Type))
            {
                return;
            }

            // The same object goes into both collections; this shared reference is what lets the
            // detail fetch results reach the update loop.
            DpmTgtData tgtData = DpmtgtinfoToDpmtgtdata(dpmTgtInfo, machine);
            getDpmTgtDataList.Add(tgtData);
            updateMachineList.Add(tgtData, machine);
        }

        /// <summary>
        /// Copies the identifiers from the list entry into a new detail request, and for a known
        /// machine it can turn off the power status request.
        /// </summary>
        private DpmTgtData DpmtgtinfoToDpmtgtdata(DpmTgtInfo dpmTgtInfo, Machine machine)
        {
            DpmTgtData dpmTgtData = new DpmTgtData();
            dpmTgtData.MacAddress = dpmTgtInfo.MacAddress;
            dpmTgtData.Uuid = dpmTgtInfo.Uuid;
            dpmTgtData.UuidOfGuid = dpmTgtInfo.UuidOfGuid;

            // Power status is requested by default; it is switched off only for an existing
            // machine for which Utility.IsGetPowerStatus returns false, never for a new one.
            if (machine != null && !Utility.IsGetPowerStatus(machine))
            {
                dpmTgtData.GetPowerStatus = false;
            }
            return dpmTgtData;
        }
        
        /// <summary>
        /// Sends detail requests in batches of at most MaxCount. Batch results are checked and
        /// logged, but failures are only logged here; per-target errors stay on the objects for the
        /// caller to inspect.
        /// </summary>
        internal void GetTgtDataList(ZenvoNor.Model.Manager manager, List<ZenvoNor.Provider.DpmProvider.DpmLibWrapper.DpmTgtData> dpmTgtDataList)
        {
            WinlinuxDpmApi api = new WinlinuxDpmApi();

            // Example: 40 entries make one call; 150 entries make calls of 64, 64 and 22; 0
            // entries make no call at all, since the loop and the tail check below both do
            // nothing.
            int count = dpmTgtDataList.Count;
            // Fast path for a list that fits in one batch; it sends the whole list without copying
            // it into a temporary list.
            if (count > 0 && count <= MaxCount)
            {
                api.GetTgtData(manager.IpAddress.ToString(), dpmTgtDataList.ToArray());
                if (!(Utility.IsCollectSucceeded(manager, dpmTgtDataList.ToArray())))
                {
                    DpmProviderLog.Error(DpmProviderLog.FunctionType.COLLECT, "GetTgtData err", "GetTgtDataList");
                }
                DpmProviderLog.DpmTgtDatas(DpmProviderLog.FunctionType.COLLECT, dpmTgtDataList.ToArray(), "GetTgtDataList");

                return;
            }
            // Holds the batch being filled; it is sent and cleared each time it reaches MaxCount.
            List<DpmTgtData> TgtDataTemp = new List<DpmTgtData>();

            foreach (DpmTgtData tgtData in dpmTgtDataList)
            {
                TgtDataTemp.Add(tgtData);
                
                // Exactly 64 entries in a list larger than MaxCount fills a batch here; for
                // example, entry 64 of 150 triggers the first call.
                if (TgtDataTemp.Count == MaxCount)
                {
                    api.GetTgtData(manager.IpAddress.ToString(), TgtDataTemp.ToArray());
                    if (!(Utility.IsCollectSucceeded(manager, TgtDataTemp.ToArray())))
                    {
                        DpmProviderLog.Error(DpmProviderLog.FunctionType.COLLECT, "GetTgtData err", "GetTgtDataList");
                    }
                    DpmProviderLog.DpmTgtDatas(DpmProviderLog.FunctionType.COLLECT, TgtDataTemp.ToArray(), "GetTgtDataList");
                    // Clearing reuses the list for the next batch; each ToArray above has already
                    // copied the references for the call.
                    TgtDataTemp.Clear();
                }
            }

            // Sends the partial last batch, for example the final 22 of 150; when the count is an
            // exact multiple of MaxCount, nothing is left and no call is made.
            if (TgtDataTemp.Count > 0)
            {
                api.GetTgtData(manager.IpAddress.ToString(), TgtDataTemp.ToArray());
                if (!(Utility.IsCollectSucceeded(manager, TgtDataTemp.ToArray())))
                {
                    DpmProviderLog.Error(DpmProviderLog.FunctionType.COLLECT, "GetTgtData err", "GetTgtDataList");
                }
                DpmProviderLog.DpmTgtDatas(DpmProviderLog.FunctionType.COLLECT, TgtDataTemp.ToArray(), "GetTgtDataList");
            }
        }
        
        
        /// <summary>
        /// A null machine means a target not found during matching: it is created under a shared
        /// mutex and then given its software list. An existing machine gets its software list
        /// first, and then, unless it is KVM, its database record is updated under a reservation.
        /// </summary>
        private void UpdateMachine(DpmTgtData dpmTgtData, Machine machine, Manager manager)
        {
            DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, "UpdateMachine");
            // Starts a fresh change list for this target; PutManagementLog then reports only
            // changes made in this call.
            ModifyInfos.Clear();
            // Early returns in this branch skip the closing End log entry as well as the software
            // update.
            if (machine == null)
            {
                Machine newMachine = null;
                // The mutex spans the recheck, the creation and the commit, so two paths cannot
                // both create a record for the same target.
                lock (ZenvoNor.SystemCommonMutex.CreateMachine)
                {
                    // The database is checked again at creation time, under the mutex. Another path
                    // may have created the machine after the collect list was built, and finding it
                    // here skips creation.
                    Machine machineDb = Utility.DiscoverMachineFromDBByUuid(dpmTgtData.Uuid);
                    // Finding the machine now means it was created by another path; this call then
                    // leaves it as it is, software included.
                    if (machineDb != null)
                    {
                        return;
                    }
                    machineDb = Utility.DiscoverMachineFromDBByMac(dpmTgtData.MacAddress);
                    if (machineDb != null)
                    {
                        return;
                    }
                    // The new transaction is stored in the session field and stays open while
                    // CreateMachine and Connect run, so both are committed together.
                    using (session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        newMachine = CreateMachine(dpmTgtData);
                        DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, string.Format("CreateMachine is {0}", Utility.GetServerName(newMachine)), "UpdateMachine");

                        Dao.Machine dao = session.GetDao<Dao.Machine>();
                        // Attaches the new machine to this manager under the name the manager
                        // reported.
                        dao.Connect(manager, newMachine, dpmTgtData.ServerName);
                        session.Commit();
                    }
                }
                
                // CreateMachineを行っているのでここでメッセージを表示
                foreach (string message in CreateModifyInfosMessage())
                    PutManagementLog(message);

                // The creation messages have already been emitted above, because
                // UpdateInstalledSoftware clears ModifyInfos when it starts.
                UpdateInstalledSoftware(dpmTgtData, newMachine);
            }
            else
            {
                // Runs before the record update; it clears ModifyInfos, so only the rename and
                // status changes recorded below are reported for this branch.
                UpdateInstalledSoftware(dpmTgtData, machine);

                // KVM machines get only their software list and OS name from this manager; their
                // record fields are left alone.
                if (Utility.IsKvm(machine.Type))
                {
                    return;
                }

                // Opened in the session field; when the reservation fails or the machine has
                // vanished, the block ends without a commit.
                using (session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    Dao.Machine dao = session.GetDao<Dao.Machine>();

                    /////// 予約 ///////
                    Reservation rsv = new Reservation(MappedFileMode.CreateNew);
                    // Reserves the machine by its identifier, under this provider's name, for the
                    // duration of the update.
                    Model.Reservation requestItem = new Model.Reservation(machine.Identifier, "WinlinuxDpmProvider");
                    // Set only once the reservation is held, so the finally block releases only a
                    // reservation this call created.
                    bool tryReserve = false;
                    try
                    {
                        // When another holder has the machine, this pass logs a warning and makes
                        // no change to its record.
                        if (!(rsv.TryCreate(requestItem)))
                        {
                            DpmProviderLog.Warning(DpmProviderLog.FunctionType.COLLECT, "Failed to get reservation machine:" + Utility.GetServerName(machine), "UpdateMachine");
                        }
                        else
                        {
                            tryReserve = true;

                            // Rereads the record inside this transaction, so the update applies to
                            // its current stored state and not to the copy taken during matching.
                            Machine machineOld = dao.Read(machine.Identifier);
                            // The machine was deleted after matching; returning here still runs
                            // the finally block, which releases the reservation.
                            if (machineOld == null)
                            {
                                DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, string.Format("There is not the machine ({0}) in CMDB", Utility.GetServerName(machine)), "UpdateMachine");
                                return;
                            }
                            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT,
                                string.Format("Previous Machine : {0}, {1}", Utility.GetServerName(machineOld), machineOld.Uuid), "UpdateMachine");
                            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT,
                                string.Format("Machine type:{0}", machineOld.Type), "UpdateMachine");

                            // UUIDの更新
                            if (dpmTgtData.UuidOfGuid != null && machineOld.Uuid == Guid.Empty && !machineOld.ProtectFlag &&
                                Utility.UuidCheck((System.Guid)(dpmTgtData.UuidOfGuid), session))
                            {
                                // Reached only when the manager supplied a UUID, the stored record
                                // has none, the record is not protected, and Utility.UuidCheck
                                // accepts the UUID; a UUID already set is never overwritten.
                                DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT,
                                     "Update UUID:" + dpmTgtData.UuidOfGuid.ToString(), "UpdateMachine");
                                machineOld.Uuid = (Guid)dpmTgtData.UuidOfGuid;
                            }

                            //-------MAC情報-------
                            UpdateMacAddress(machineOld, dpmTgtData.MacAddress, dpmTgtData.MacAddressList);
                            // Runs after UpdateMacAddress so that the NIC parts sub-status is
                            // worked out from the same MAC list.
                            Utility.UpdateNicPartsSubStatus(session, machineOld, dpmTgtData.MacAddressList);

                            //-------DNA発見状態-------
                            Utility.UpdateSubStatusWhenFound(session, machineOld);

                            // Written for every updated machine, whoever manages it; the name,
                            // power and OS fields below are written only for machines managed by
                            // this manager alone.
                            machineOld.ExtendedParameters["DPM_GroupLocation"] = dpmTgtData.GroupPath;
                            // Machines shared with another manager keep the name and states set
                            // elsewhere.
                            if (Utility.IsManagedOnlyByDpm(machineOld))
                            {
                                // ---- 電源・OS状態 ---- 
                                DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT,
                                    "Managed ServerName:" + dpmTgtData.ServerName, "UpdateMachine");

                                // サーバ名
                                string dpmMachineName = Utility.GetMachineName(dpmTgtData);
                                // A change entry is recorded only when the value differs, but the
                                // assignment always runs; an unchanged machine therefore logs
                                // nothing.
                                if (machineOld.Name != dpmMachineName)
                                    ModifyInfos.Add(new ModifyInfo(ModifyInfo.ModifyType.MachineRename,
                                        machineOld.Name, Utility.GetServerName(dpmMachineName)));
                                machineOld.Name = dpmMachineName;

                                // 電源状態
                                PowerStatus dpmPowerStatus = Utility.GetPowerStatus(dpmTgtData.PowerStatus);
                                // Both the power state and the OS state below come from the single
                                // PowerStatus value reported by the manager.
                                if (machineOld.PowerStatus != dpmPowerStatus)
                                    ModifyInfos.Add(new ModifyInfo(ModifyInfo.ModifyType.MachinePowerStatus,
                                        Utility.GetServerName(machineOld.Name), machineOld.PowerStatus.ToString(), dpmPowerStatus.ToString()));
                                machineOld.PowerStatus = dpmPowerStatus;

                                // OS状態
                                OperatingSystemStatus dpmOsStatus = Utility.GetOperatingSystemStatus(dpmTgtData.PowerStatus);
                                if (machineOld.OperatingSystemStatus != dpmOsStatus)
                                    ModifyInfos.Add(new ModifyInfo(ModifyInfo.ModifyType.MachineOsStatus,
                                        Utility.GetServerName(machineOld.Name), machineOld.OperatingSystemStatus.ToString(), dpmOsStatus.ToString()));
                                machineOld.OperatingSystemStatus = dpmOsStatus;
                            }
                            // Update and Commit run only on the reserved path, so they always
                            // happen while the reservation is held.
                            dao.Update(machineOld);
                            session.Commit();
                        }
                    }
                    finally
                    {
                        // Releases the reservation on every exit from the try block: commit, early
                        // return or exception.
                        if (tryReserve)
                            rsv.Delete(requestItem);
                    }

                    /////// メッセージ ///////
                    foreach (string message in CreateModifyInfosMessage())
                        PutManagementLog(message);
                    
                }
                
            }
            
            // Reached by both branches except those that return early, which end without this log
            // entry.
            DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, "UpdateMachine");
        }
        
        /// <summary>
        /// Makes the stored hotfix and application records of a machine match the manager's lists.
        /// It loads the current records by name, creates the missing ones (each helper removes
        /// names it finds from the dictionaries), then deletes what is left. The last-collect time
        /// is stamped, and for KVM machines the OS name is refreshed.
        /// </summary>
        internal void UpdateInstalledSoftware(DpmTgtData dpmTgtData, Machine machine)
        {
            // Held across the whole read, compare and write sequence, so two collects cannot add
            // the same software to one machine at the same time.
            lock (InstalledSoftwareLock)
            {
                // ESXi servers are skipped before ModifyInfos is cleared, so any changes recorded
                // earlier for them are kept.
                if (Utility.IsEsxiServer(machine)) return;
                // Clearing here discards any unsent change entries; callers emit their own
                // messages either before this call or only after it returns.
                ModifyInfos.Clear();

                // 導入ソフトウエア／アプリケーションの削除
                Dictionary<string, InstalledSoftware> hfNames = new Dictionary<string, InstalledSoftware>();
                // Names must be unique per type among the stored records; a second record with the
                // same type and name makes Add throw an ArgumentException.
                Dictionary<string, InstalledSoftware> appNames = new Dictionary<string, InstalledSoftware>();
                using (Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    Dao.InstalledSoftware dao = session.GetDao<Dao.InstalledSoftware>();
                    // Read in a short transaction of its own; later writes use separate
                    // transactions, so this snapshot may be stale if another path changes the
                    // records in between.
                    foreach (InstalledSoftware installedSoftware in dao.Enumerate(machine))
                    {
                        if (installedSoftware.Type == SoftwareType.HotFix)
                            hfNames.Add(installedSoftware.Name, installedSoftware);
                        else if (installedSoftware.Type == SoftwareType.Application)
                            appNames.Add(installedSoftware.Name, installedSoftware);
                    }
                }

                // 導入ソフトウエア／アプリケーションの作成
                bool result = false;
                try
                {
                    // Both additions must run before both deletions: the additions remove matching
                    // names from the dictionaries, so the later calls delete only records the
                    // manager no longer reports.
                    result |= AddInstalledSoftware(dpmTgtData.HFNameList, SoftwareType.HotFix, hfNames, machine);
                    result |= AddInstalledSoftware(dpmTgtData.AppNameList, SoftwareType.Application, appNames, machine);
                    // Example: stored applications A and B, reported A and C. The add step keeps
                    // A, creates C and leaves B in appNames, and this step then deletes B.
                    result |= DeleteInstalledSoftware(hfNames, machine.Name);
                    result |= DeleteInstalledSoftware(appNames, machine.Name);
                }
                finally
                {
                    // The helpers return true when they finish, so the time is stamped if any step
                    // completed. For example, when the hotfix step succeeds and the application
                    // step throws, the time is stamped and the exception still propagates.
                    if (result)
                        //// 最終情報取得日時です
                        Utility.UpdateLastCollectSoftwareTime(machine);
                }

                // Runs only when no exception was thrown, since it follows the try/finally.
                if (Utility.IsKvm(machine.Type))
                {
                    Utility.UpdateOsName(machine, dpmTgtData);
                }
            }
        }

        //DPM機器情報と作成されている機器情報を比較して、機器情報が作成されていない場合に作成する
        private bool AddInstalledSoftware(string[] dpmNameList, SoftwareType type, Dictionary<string, InstalledSoftware> dbNameList, Machine machine)
        {
            // One transaction covers every creation for this list and is committed once at the
            // end; an exception before the commit discards them all.
            using (Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Dao.InstalledSoftware dao = session.GetDao<Dao.InstalledSoftware>();
                List<string> name = new List<string>();
                // The reported list must not be null; a null list throws from this foreach.
                foreach (string dpmName in dpmNameList)
                {
                    // Repeated names in the reported list create one record; for example, A, A, B
                    // creates at most A and B.
                    if (name.Contains(dpmName))
                        continue;
                    name.Add(dpmName);

                    // Removing a matched name marks it as still present, so
                    // DeleteInstalledSoftware will not delete it.
                    if (dbNameList.ContainsKey(dpmName))
                    {
                        dbNameList.Remove(dpmName);
                    }
                    else
                    {
                        InstalledSoftware installedSoftware = new InstalledSoftware();
                        installedSoftware.TargetId = machine.Identifier;
                        installedSoftware.Type = type;
                        installedSoftware.Name = dpmName;
                        dao.Create(installedSoftware);
                    }
                }
                // Always returns true after the commit; failures reach the caller only as
                // exceptions.
                session.Commit();
                return true;
            }
        }

        //DPM機器情報と作成されている機器情報に差異がある場合に作成されている機器情報を削除する
        private bool DeleteInstalledSoftware(Dictionary<string, InstalledSoftware> dbNameList, string machineName)
        {
            // Deletes every entry left in the dictionary, in one committed transaction; with an
            // empty dictionary it commits nothing and still returns true.
            using (Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Dao.InstalledSoftware dao = session.GetDao<Dao.InstalledSoftware>();

                foreach (KeyValuePair<string, InstalledSoftware> pair in dbNameList)
                {
                    dao.Delete(pair.Value);
                }
                session.Commit();
                return true;
            }
        }

        /// <summary>
        /// Reads the manager's scenario list and details and then reconciles the stored scenarios
        /// in one transaction held in the session field. It attaches orphaned pre-built scenarios,
        /// updates the matched ones, and marks or deletes missing ones. It creates new ones,
        /// deletes application scenarios left with no packages, refreshes the backup images, and
        /// commits.
        /// </summary>
        internal void CollectScenario(Manager manager)
        {
            DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, "CollectScenario");
            WinlinuxDpmApi api = new WinlinuxDpmApi();
            DpmDpmSvInfo dpmSvInfo = new DpmDpmSvInfo();
            uint errCode = 0;
            string errMes = "";
            // Same failure handling as CollectDpmServer: only connection-type errors change the
            // connection status, and any failure aborts.
            if (!(api.GetDpmSvInfo(manager.IpAddress.ToString(), dpmSvInfo, ref errCode, ref errMes)))
            {
                DpmProviderLog.Information(DpmProviderLog.FunctionType.COLLECT, "GetDpmSvInfo(" + manager.IpAddress + "err = " + errMes, "CollectScenario");
                if (Utility.IsConnectedError(errCode))
                    Utility.UpdateConnectionStatus(manager, ConnectionStatus.UnableToConnect);
                throw new OperationException(String.Format(Resources.PVM_DPM_COLLECT_MANAGER_LIST_ERR, Utility.GetManagerName(manager), errMes));
            }
            DpmProviderLog.DpmDpmSvInfo(DpmProviderLog.FunctionType.COLLECT, dpmSvInfo, manager.IpAddress.ToString(), "CollectScenario");
            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, "GetDpmSvInfo OK scenariocount = " + dpmSvInfo.SnrList.Length.ToString(), "CollectScenario");

            // One request per scenario name; GetSnrData fills in the rest of each entry.
            DpmSnrData[] dpmSnrData = new DpmSnrData[dpmSvInfo.SnrList.Length];
            // With no scenarios the detail call is skipped and the array stays empty, so later
            // matching finds nothing and every unmatched stored scenario goes through the
            // missing-scenario handling.
            if (dpmSvInfo.SnrList.Length != 0)
            {
                for (int i = 0; i < dpmSvInfo.SnrList.Length; i++)
                {
                    dpmSnrData[i] = new DpmSnrData();
                    dpmSnrData[i].Snr = new DpmSnr();
                    dpmSnrData[i].Snr.SnrName = dpmSvInfo.SnrList[i].SnrName;
                }

                // Unlike the list read above, a failed detail read does not change the connection
                // status before aborting.
                if (!(api.GetSnrData(manager.IpAddress.ToString(), dpmSnrData)))
                {
                    DpmProviderLog.Error(DpmProviderLog.FunctionType.COLLECT, "GetSnrData err", "CollectScenario");
                    throw new OperationException(String.Format(Resources.PVM_DPM_COLLECT_SCENARIO_WIN_ERR, manager.HostName, manager.IpAddress));
                }
                DpmProviderLog.DpmSnrDatas(DpmProviderLog.FunctionType.COLLECT, dpmSnrData, "CollectScenario");
            }
            // Working list of reported scenarios; matched entries are removed, and what remains is
            // created as new.
            List<DpmSnrData> dpmScenarioList = new List<DpmSnrData>(dpmSnrData);

            // Set only after both reads succeeded.
            Utility.UpdateConnectionStatus(manager, ConnectionStatus.SucceedInConnecting);

            // Everything below, including updateBackupImage, uses this one transaction and is
            // committed at once near the end.
            using (session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                // Clears once for the whole reconciliation; the messages are emitted only after
                // the commit.
                ModifyInfos.Clear();
                Dao.Scenario dao = session.GetDao<Dao.Scenario>();
                Dao.ScenarioImage imageDao = session.GetDao<Dao.ScenarioImage>();

                // CMDBの登録シナリオ一覧を確認し、マネージャのシナリオが存在する場合はマネージャとの接続を行います。
                List<Scenario> dbList = new List<Scenario>(dao.Enumerate(manager));

                // マネージャに紐づくシナリオが接続されていないかチェック
                // シナリオとマネージャのリンクが行われるとScenario.EnumerateでCollectで取得しない状態のシナリオも取得するので
                // シナリオ取得順で以下処理を行わないとEnumerateで取得されたまま出力矛盾が発生する
                Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                // Matched application scenarios with an empty image list; they are deleted after
                // creation has run.
                List<Scenario> existingScenarioList = new List<Scenario>();
                // Scans all scenarios, not only those of this manager, to find pre-built scenarios
                // that have lost their manager link.
                foreach (Scenario scenario in dao.Enumerate())
                {
                    // Only scenarios whose ManagedName ends with the WinLinux marker are
                    // considered for reattachment.
                    if (((scenario.Type & ScenarioType.PreBuild) != 0) && scenario.ManagedName.EndsWith("<WinLinux>"))
                    {
                        List<Manager> managerList = new List<Manager>(managerDao.Enumerate(scenario));
                        // A scenario already linked to any manager is left alone, even if the name
                        // inside it refers to this manager.
                        if (managerList.Count <= 0)
                        {
                            // Expects exactly one slash: for example "Backup/host1<WinLinux>"
                            // splits into "Backup" and "host1<WinLinux>". Names with no slash or
                            // more than one are skipped.
                            string[] values = scenario.ManagedName.Split('/');
                            string nameInScenario = "";
                            if (values.Length == 2)
                            {
                                nameInScenario = values[1].Replace("<WinLinux>", "");
                                // The marker is removed and the rest compared with the host name.
                                // In the example, a manager named host1 is linked to the scenario
                                // under the name "Backup", and the scenario then takes part in
                                // matching.
                                if (nameInScenario == manager.HostName)
                                {
                                    dao.Connect(manager, scenario, values[0]);
                                    dbList.Add(scenario);
                                    DpmProviderLog.Information(DpmProviderLog.FunctionType.COLLECT, "find old scenario:" + scenario.ManagedName, "CollectScenario");
                                }
                            }
                        }
                    }
                }
                
                // Each stored scenario is matched against the remaining reported scenarios; the
                // outcome is update, keep, mark pending or delete.
                foreach (Scenario scenario in dbList)
                {
                    DpmSnrData finded = null;
                    // The break below stops at the first match, so each stored scenario uses at
                    // most one reported entry.
                    foreach (DpmSnrData snrData in dpmScenarioList)
                    {
                        // Matches on the text before the first slash; for example
                        // "Backup/host1<WinLinux>" and a plain "Backup" both match the reported
                        // name Backup.
                        if (scenario.ManagedName.Split('/')[0] == snrData.Snr.SnrName)
                        {
                            finded = snrData;
                            Utility.ConvertDpmSnrDataToScenario(scenario, snrData, Utility.GetManagerName(manager));

                            // A scenario with no target scope gets the default scope and policy
                            // that new scenarios get; a scope already set is kept.
                            if (scenario.TargetScope == TargetScope.None)
                            {
                                scenario.TargetScope = TargetScope.AllDestinations;
                                scenario.ScenarioPolicy = ScenarioPolicy.AddModeEdit;
                                DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, "update scenario:" + scenario.ManagedName, "CollectScenario");
                            }

                            // A scenario reported again loses the delete-pending flag it may have
                            // received when it was missing.
                            if ((scenario.ManagedSubStatus & ManagedSubStatus.D_DeletePending) != ManagedSubStatus.None)
                            {
                                scenario.ManagedSubStatus &= ~ManagedSubStatus.D_DeletePending;
                                DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, String.Format("Scenario({0}) DeletePending Off", scenario.Name!=null?scenario.Name:"null") , "CollectScenario");
                            }
                            // Saves the converted fields before the image work; the second Update
                            // below saves a ScenarioImageId that this work may set.
                            dao.Update(scenario);
                            // Application update scenarios keep one image per package; other
                            // scenarios keep only a single latest image.
                            if (Utility.IsApplicationUpdate(scenario.Type))
                            {
                                // アプリケーションバックアップシナリオは世代管理するため別処理
                                updateImage(scenario, imageDao, snrData);
                            }
                            else
                            {
                                // イメージバックアップシナリオ等以外は、ScenarionImageのCreateTimeを更新する
                                ScenarioImage image = Utility.GetLastScenarioImage(scenario);
                                // A scenario with no images is not given one here; images are
                                // created only for new scenarios.
                                if (image != null)
                                {
                                    // Converts the update time from seconds since the epoch built
                                    // on this line into ticks; for example, a value of 60 gives
                                    // one minute past that epoch.
                                    image.CreateTime = new DateTime(snrData.timeUpdate * DateBase + (new DateTime(1970, 1, 1, 0, 0, 0)).Ticks);
                                    if (scenario.ScenarioImageId == Guid.Empty)
                                        scenario.ScenarioImageId = image.Identifier;
                                    imageDao.Update(image);
                                }
                            }
                            // Required after the image branch, which may have set ScenarioImageId
                            // on the in-memory scenario.
                            dao.Update(scenario);
                            
                            // Deletion is deferred to the loop over existingScenarioList, after
                            // all matching and creation.
                            if (Utility.IsApplicationUpdate(scenario.Type) && snrData.ImgList.Length == 0)
                            {// アプリバックアップシナリオで中身がない場合は、削除対象とする
                                existingScenarioList.Add(scenario);
                            }
                            break;
                        }
                    }
                    
                    // Removing the matched entry keeps it from being created as a new scenario
                    // later.
                    if (finded != null)
                    {
                        dpmScenarioList.Remove(finded);
                        continue;
                    }
                    
                    // In refresh mode a missing scenario is kept as it is.
                    if (isRefresh)
                        continue;
                    
                    // A missing scenario that is still managed is only flagged delete-pending, so
                    // its record survives until it is reported again or is no longer managed.
                    if (dao.IsManaged(scenario))
                    {
                        // Sets the flag and saves only when it is not already set, so repeated
                        // collects do not write it again.
                        if ((scenario.ManagedSubStatus & ManagedSubStatus.D_DeletePending) == ManagedSubStatus.None)
                        {
                            scenario.ManagedSubStatus |= ManagedSubStatus.D_DeletePending;
                            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, String.Format("Scenario({0}) DeletePending On", scenario.Name != null ? scenario.Name : "null"), "CollectScenario");
                            dao.Update(scenario);
                        }
                        continue;
                    }
                    
                    /////// シナリオ検出削除メッセージ ///////
                    DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT,
                        "delete scenario:" + scenario.ManagedName, "CollectScenario");
                    
                    // Images are removed before their scenario is deleted.
                    foreach (ScenarioImage image in imageDao.Enumerate(scenario))
                    {
                        imageDao.Delete(image);
                    }
                    
                    // Unmanaged scenarios that the manager no longer reports are deleted, and a
                    // ScenarioDel change is recorded.
                    dao.Delete(scenario);
                    ModifyInfos.Add(
                        new ModifyInfo(ModifyInfo.ModifyType.ScenarioDel, scenario.Name));
                }
                
                // New scenarios are created only outside refresh mode; in refresh mode the
                // scenarios left in the list are ignored.
                if (!isRefresh)
                {
                    // Contains only the reported scenarios that no stored scenario matched.
                    foreach (DpmSnrData snrData in dpmScenarioList)
                    {
                        Scenario scenario = new Scenario();
                        Utility.ConvertDpmSnrDataToScenario(scenario, snrData, Utility.GetManagerName(manager));
                        // New scenarios start in operation with the imaging sub-status and the
                        // default scope and policy.
                        scenario.ManagedStatus = ManagedStatus.InOperation;
                        scenario.ManagedSubStatus = ManagedSubStatus.H_Imaging;
                        scenario.TargetScope = TargetScope.AllDestinations;
                        scenario.ScenarioPolicy = ScenarioPolicy.AddModeEdit;
                        dao.Create(scenario);
                        DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, string.Format("Create scenario:{0}, Type:{1}", scenario.ManagedName, scenario.Type), "CollectScenario");

                        // Links the scenario to this manager under its ManagedName.
                        dao.Connect(manager, scenario, scenario.ManagedName);
                        // Application scenarios get one image per package; other scenarios get a
                        // single image named after the scenario.
                        if (Utility.IsApplicationUpdate(scenario.Type))
                        {
                            uint buttonCnt = 0;
                            // Only ImgList entries whose Img value is 2u or 5u are turned into
                            // images, the same filter that getPackageList applies.
                            foreach (DpmImgInfo img in snrData.ImgList)
                            {
                                if (img.Img == 2u || img.Img == 5u)
                                {
                                    foreach (string name in img.ImgNameList)
                                    {
                                            buttonCnt++;
                                            ScenarioImage image = new ScenarioImage();
                                            image.ScenarioId = scenario.Identifier;
                                            image.CreateTime = new DateTime(snrData.timeUpdate * DateBase + (new DateTime(1970, 1, 1, 0, 0, 0)).Ticks);
                                            image.Name = name;
                                            // Generation numbers count up from 1 across all
                                            // qualifying names in list order; with packages P, Q
                                            // and R, R gets 3 and ends as ScenarioImageId.
                                            image.GenerationNumber = (int)buttonCnt;
                                            imageDao.Create(image);
                                            scenario.ScenarioImageId = image.Identifier;
                                    }
                                }
                            }
                            // With no qualifying package, the scenario stays created and linked,
                            // but gets no final Update and no ScenarioAdd message.
                            if (buttonCnt == 0)
                                continue;
                        }
                        else
                        {
                            // One image per non-application scenario, with generation 1 and the
                            // update time converted as above.
                            ScenarioImage image = new ScenarioImage();
                            image.ScenarioId = scenario.Identifier;
                            image.CreateTime = new DateTime(snrData.timeUpdate * DateBase + (new DateTime(1970, 1, 1, 0, 0, 0)).Ticks);
                            image.Name = snrData.Snr.SnrName;
                            image.GenerationNumber = 1;
                            imageDao.Create(image);
                            scenario.ScenarioImageId = image.Identifier;
                        }

                        // Saves the ScenarioImageId that was set after the image was created.
                        dao.Update(scenario);
                        ModifyInfos.Add(new ModifyInfo(ModifyInfo.ModifyType.ScenarioAdd, scenario.Name));
                    }
                }

                // Removes the application scenarios that matched a reported scenario but carry no
                // images.
                foreach (Scenario existingScenario in existingScenarioList)
                {
                    if (Utility.IsApplicationUpdate(existingScenario.Type))
                    {
                        DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT,
                            "delete scenario:" + existingScenario.ManagedName, "CollectScenario");

                        foreach (ScenarioImage image in imageDao.Enumerate(existingScenario))
                        {
                            imageDao.Delete(image);
                        }

                        dao.Delete(existingScenario);
                        ModifyInfos.Add(
                            new ModifyInfo(ModifyInfo.ModifyType.ScenarioImageDel, existingScenario.Name));
                    }
                }               

                // Runs inside the same transaction before the commit, so its image changes and
                // change entries are included in this commit and in the messages below.
                updateBackupImage(manager, session);

                // Every scenario and image change above becomes durable only here; an exception
                // before this point leaves the database unchanged.
                session.Commit();

                // The messages follow the commit, so they describe changes that were saved.
                foreach (string message in CreateModifyInfosMessage())
                    PutManagementLog(message);
            }
            DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, "CollectScenario");
        }

        /// <summary>
        /// Builds a new machine record from the detail data: the type is set, the base overload
        /// fills in the fields, and the MAC data is applied. The caller then connects and commits
        /// it.
        /// </summary>
        private Machine CreateMachine(DpmTgtData targetInfo)
        {
            DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, "CreateMachine");

            Machine machine = new Machine();
            // Every machine created by this collect starts with the DNA type; the base overload
            // may set further fields.
            machine.Type = MachineType.DNA;
            CreateMachine(targetInfo, machine);

            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, "Machine Create OK", "CreateMachine");

            // Runs after the fields are filled in, so the MAC data is applied to the machine as
            // built.
            UpdateMacAddress(machine,targetInfo.MacAddress, targetInfo.MacAddressList);

            DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, "CreateMachine");
            return machine;
        }
        /// <summary>
        /// Clears the change list, disconnects the machine from the manager, and logs only the
        /// entries that the disconnect produced.
        /// </summary>
        internal void DeleteMachine(Manager manager, Machine machine)
        {
            ModifyInfos.Clear();
            // Called by CollectDpmServer while its transaction in the session field is open; that
            // transaction is committed afterwards.
            Disconnect(manager, machine);
            foreach (string message in CreateModifyInfosMessage())
                PutManagementLog(message);
        }
        
        /// <summary>
        /// Reports whether the manager is among the web servers registered with the local API; a
        /// failed lookup throws ConnectionException and does not return false.
        /// </summary>
        internal static bool ManagerExist(Manager manager)
        {
            String MethodName = Utility.GetMethodName();
            
            WinlinuxDpmApi api = new WinlinuxDpmApi();
            uint errCode = 0;
            string errMes = "";
            DpmWebSvCon[] webServers = null;
            // webServers is filled through the ref parameter only when the call succeeds.
            if (!(api.GetWebServer(ref webServers, ref errCode, ref errMes)))
            {
                DpmProviderLog.Error(MethodName, "GetWebServer error :" + errMes);
                throw new ConnectionException(errMes);
            }
            DpmProviderLog.DpmWebSvCons(MethodName, webServers);
            // Compares the registered web servers with this manager's data.
            return IsExist(webServers, manager);
        }

        /// <summary>
        /// Asks the manager for its current target list and reports whether any target has the
        /// given UUID or MAC; a failed read throws and does not return false.
        /// </summary>
        internal static bool IsMachineExist(Manager manager, Guid uuid, string macAddress)
        {
            String MethodName = Utility.GetMethodName();

            WinlinuxDpmApi api = new WinlinuxDpmApi();
            DpmDpmSvInfo dpmSvInfo = new DpmDpmSvInfo();
            uint errCode = 0;
            string errMes = "";
            // Like the collects, it changes the connection status only for connection-type errors.
            if (!(api.GetDpmSvInfo(manager.IpAddress.ToString(), dpmSvInfo, ref errCode, ref errMes)))
            {
                DpmProviderLog.Information(MethodName, "GetDpmSvInfo(" + manager.IpAddress.ToString() + ") err=" + errMes);
                if (Utility.IsConnectedError(errCode))
                    Utility.UpdateConnectionStatus(manager, ConnectionStatus.UnableToConnect);
                throw new OperationException(errMes);
            }

            // Returns at the first target that matches by either identifier; an empty list gives
            // false.
            foreach (DpmTgtInfo machine in dpmSvInfo.TgtList)
            {
                // Exact string comparison with Guid.ToString(), which gives lowercase hex with
                // hyphens, so a reported UUID matches only in that exact form.
                if (!string.IsNullOrEmpty(machine.Uuid) && machine.Uuid == uuid.ToString())
                    return true;
                if (!string.IsNullOrEmpty(machine.MacAddress) && machine.MacAddress == macAddress)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns up to three addresses in a fixed order (IpAddress, the resolved HostName, the
        /// resolved Url) without removing duplicates, so one address can appear more than once.
        /// </summary>
        internal static List<IPAddress> GetIpAddress(Manager manager)
        {
            List<IPAddress> ipAddresses = new List<IPAddress>();
            // Each source is added only when it is set; a manager with none of them gives an empty
            // list.
            if (manager.IpAddress != null)
            {
                ipAddresses.Add(manager.IpAddress);
            }
            if (!string.IsNullOrEmpty(manager.HostName))
            {
                // Converts the host name to an address with Utility.GetIPAddress.
                ipAddresses.Add(Utility.GetIPAddress(manager.HostName));
            }
            if (manager.Url != null)
            {
                ipAddresses.Add(Utility.GetIPAddress(manager.Url));
            }
            return ipAddresses;
        }
        /// <summary>
        /// Builds the candidate URLs in the order GetConnectUrl tries them: the ones built from the
        /// host come first, and a URL taken from manager.Url comes last.
        /// </summary>
        internal static List<Uri> GetUrlList(Manager manager)
        {
            List<Uri> urlList = new List<Uri>();

            List<string> schemeList = new List<string>();
            // A stored Url fixes the scheme; without one both https and http are tried.
            if (manager.Url != null)
            {
                schemeList.Add(manager.Url.Scheme);
                urlList.Add(Utility.CreateDpmUrl(manager.Url.Scheme, manager.Url.Host, manager.Url.Port));
            }
            else
            {
                schemeList.Add("https");
                schemeList.Add("http");
            }

            // With no host and no Url the list ends up empty, and GetConnectUrl will then throw.
            string host = null;
            if (manager.IpAddress != null)
            {
                host = manager.IpAddress.ToString();
            }
            if (!string.IsNullOrEmpty(manager.HostName))
            {
                // A host name, once resolved, replaces the IP address as the host.
                host = Utility.GetIPAddress(manager.HostName).ToString();
            }
            if (!string.IsNullOrEmpty(host))
            {
                foreach (string scheme in schemeList)
                    urlList.Insert(0, Utility.CreateDpmUrl(scheme, host, manager.PortNo));
            }
            return urlList;
        }

        /// <summary>
        /// Returns the first candidate URL that is already a registered web server or that
        /// SetWebServer manages to register. When none works it throws, using the error message of
        /// the last failed attempt.
        /// </summary>
        internal static Uri GetConnectUrl(List<Uri> urlList)
        {
            String MethodName = Utility.GetMethodName();

            WinlinuxDpmApi api = new WinlinuxDpmApi();
            uint errCode = 0;
            string errMes = "";
            DpmWebSvCon[] webServers = null;
            DpmWebSvCon webSvCon = null;
            // Throws when the web server list cannot be read, before any candidate is tried.
            if (!(api.GetWebServer(ref webServers, ref errCode, ref errMes)))
            {
                DpmProviderLog.Error(MethodName, "GetWebServer error :" + errMes);
                throw new Exception(errMes);
            }

            // The order of the list decides which URL is chosen; GetUrlList puts URLs built from
            // the host first.
            foreach (Uri url in urlList)
            {
                webSvCon = ConvertToDpmWebSvCon(url);
                // A URL that is already registered is returned without registering it again.
                if (IsExist(webServers, webSvCon))
                    return url;

                // Registration errors go into errMes and the loop moves on; only after the last
                // candidate fails is the error thrown.
                if (api.SetWebServer(webSvCon, true, true, ref errCode, ref errMes))
                    return url;
            }
            // Reached when every candidate failed or the list was empty.
            throw new Exception(errMes);
        }

        /// <summary>
        /// Builds connection data from a URL. The host is resolved to an IP string, and the
        /// protocol comes from the scheme.
        /// </summary>
        internal static DpmWebSvCon ConvertToDpmWebSvCon(Uri url)
        {
            // For http or https without an explicit port, Uri.Port gives the scheme default, 80 or
            // 443.
            DpmWebSvCon webSvCon = new DpmWebSvCon()
            {
                WebSvName = Utility.GetIPAddress(url).ToString(),
                PortNo = Convert.ToUInt32(url.Port),
                CommPro = GetDpmProtocol(url.Scheme),
                TimeOut = DpmProviderSetting.ManagerTimeout,
            };
            return webSvCon;
        }

        /// <summary>
        /// Needs IpAddress and Url to be non-null; a missing one throws NullReferenceException
        /// while the object is built.
        /// </summary>
        internal static DpmWebSvCon ConvertToDpmWebSvCon(Manager manager)
        {
            // Unlike the URL overload, the port comes from manager.PortNo and the protocol from
            // the stored Url scheme.
            DpmWebSvCon webSvCon = new DpmWebSvCon()
            {
                WebSvName = manager.IpAddress.ToString(),
                PortNo = Convert.ToUInt32(manager.PortNo),
                CommPro = GetDpmProtocol(manager.Url.Scheme),
                TimeOut = DpmProviderSetting.ManagerTimeout,
            };
            return webSvCon;
        }

        /// <summary>
        /// Writes the URL's host, port and the URL itself into the given manager, and returns the
        /// same instance.
        /// </summary>
        internal static Manager ConvertToManagaer(Uri url, Manager manager)
        {
            IPAddress ip;
            // An IP literal sets only IpAddress and leaves HostName as it was.
            if (IPAddress.TryParse(url.Host, out ip))
            {
                manager.IpAddress = ip;
            }
            else
            {
                // A name is stored and also resolved, so both fields reflect the URL.
                manager.HostName = url.Host;
                manager.IpAddress = Utility.GetIPAddress(url.Host);
            }

            manager.PortNo = url.Port;
            manager.Url = url;

            // The caller's object is modified in place; the return value is that same reference.
            return manager;
        }

        /// <summary>
        /// Picks the first of HostName, IpAddress and Url.Host that is set; with none of them set
        /// it returns null.
        /// </summary>
        internal static string GetManagerName(Manager manager)
        {
            if (!string.IsNullOrEmpty(manager.HostName))
                return manager.HostName;
            if (manager.IpAddress != null)
                return manager.IpAddress.ToString();
            if (manager.Url != null)
                return manager.Url.Host;

            return null;
        }

        /// <summary>
        /// Collects the package names of every ImgList entry whose Img is 2u or 5u, in list order
        /// and with duplicates kept.
        /// </summary>
        private List<string> getPackageList(DpmSnrData scenarioData)
        {
            List<string> ret = new List<string>();
            foreach (DpmImgInfo img in scenarioData.ImgList)
            {
                if (img.Img == 2u || img.Img == 5u)
                {
                    foreach (string name in img.ImgNameList)
                    {
                        ret.Add(name);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Makes an application scenario's images match the reported packages. Stored images named
        /// after a reported package are refreshed, the rest are deleted, and packages with no image
        /// get new images. Their generation numbers continue after the latest image, and the
        /// scenario's current image is set only if it has none.
        /// </summary>
        private void updateImage(Scenario scenario, Dao.ScenarioImage imageDao, DpmSnrData scenarioData)
        {
            DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, string.Format("Scenario:[{0}], ScenarioImage update.", scenario.ManagedName), "updateImage");

            // DPMから通知されたパッケージは更新し、通知されなかったパッケージはCMDBから削除する
            List<string> packageList = getPackageList(scenarioData);

            // Each stored image uses up at most one matching package name, so a package reported
            // twice still creates one extra image.
            foreach (ScenarioImage img in imageDao.Enumerate(scenario)) {
                // Find returns null when nothing matches, which selects the delete branch.
                string packageName = packageList.Find(delegate(string name) { return img.Name == name; });
                if (packageName != null)
                { 
                    // Same conversion from seconds to ticks as in CollectScenario.
                    img.CreateTime = new DateTime(scenarioData.timeUpdate * DateBase + (new DateTime(1970, 1, 1, 0, 0, 0)).Ticks);
                    imageDao.Update(img);
                    packageList.Remove(packageName);
                }
                else 
                { 
                    DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, string.Format("Package is not found. Delete ScenarioImage."), "updateImage");
                    // A stored image with no matching package is deleted, and a ScenarioImageDel
                    // change is recorded.
                    imageDao.Delete(img);
                    ModifyInfos.Add(new ModifyInfo(ModifyInfo.ModifyType.ScenarioImageDel, img.Name));
                }
            }

            // CMDBにないパッケージはScenarioImageを登録する
            ScenarioImage lastImage = Utility.GetLastScenarioImage(scenario);
            // Numbering continues after the latest image; for example, with a last generation of
            // 4, two new packages get 5 and 6. With no image they start at 1.
            int number = 0;
            if (lastImage != null)
            {
                number = lastImage.GenerationNumber;
            }

            // Only packages not used up by the loop above remain here.
            foreach (string packageName in packageList)
            {
                number++;
                ScenarioImage img = new ScenarioImage();
                img.ScenarioId = scenario.Identifier;
                img.CreateTime = new DateTime(scenarioData.timeUpdate * DateBase + (new DateTime(1970, 1, 1, 0, 0, 0)).Ticks);
                img.Name = packageName;
                img.GenerationNumber = number;
                imageDao.Create(img);
                lastImage = img;
            }

            // An existing ScenarioImageId is never replaced; it is filled in only when empty, from
            // the last image created or, if none were created, from the latest existing image.
            if (lastImage != null && scenario.ScenarioImageId == Guid.Empty)
            {
                scenario.ScenarioImageId = lastImage.Identifier;
            }
        }

        /// <summary>
        /// Makes the built-in scenario's backup images match the manager's image list, inside the
        /// caller's transaction. Images are matched by Path: matches get the reported time and
        /// type, unmatched stored images are deleted, and new ones are appended with rising
        /// generation numbers. It never commits.
        /// </summary>
        private void updateBackupImage(Manager manager, Transaction session)
        {
            WinlinuxDpmApi api = new WinlinuxDpmApi();
            DpmImageInfo[] imgInfo = null;
            uint errCode = 0;
            string errMes = "";
            int number = 0;

            DpmProviderLog.Begin(DpmProviderLog.FunctionType.COLLECT, "updateBackupImage");

            Dao.ScenarioImage img = session.GetDao<Dao.ScenarioImage>();
            Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
            // The built-in scenario for this manager owns every backup image created below.
            ZenvoNor.Model.Scenario buildIn = Utility.GetBuiltinScenario(manager, session);

            // スキームの世代番号は、登録されているバックアップセットの番号を元に作成します
            ScenarioImage lastImage = Utility.GetLastScenarioImage(buildIn);
            // Read before the image list is fetched, so new images are numbered after the latest
            // stored generation.
            if (lastImage != null)
            {
                number = lastImage.GenerationNumber;
            }

            // A failed read only logs a warning, so CollectScenario still commits its scenario
            // changes.
            if (!(api.GetImageList(manager.IpAddress.ToString(), 2u, 0, ref imgInfo, ref errCode, ref errMes)))
            {
                DpmProviderLog.Warning(DpmProviderLog.FunctionType.COLLECT, 
                    string.Format("Failed to get backup image information:ErrCode={0},ErrMsg={1}", errCode, errMes), "updateBackupImage");
            }
            else if (imgInfo != null)
            {
                // Reached only when the call succeeded and returned a list; a successful call with
                // a null list changes nothing.
                DpmProviderLog.Trace(DpmProviderLog.FunctionType.COLLECT, "Update Backup Image Information.", "updateBackupImage");
                List<ScenarioImage> images = new List<ScenarioImage>();
                // The backup images currently stored for this manager, compared below with the
                // converted list.
                List<ScenarioImage> imgesOld = Utility.EnumerateBackupImage(manager, session);

                foreach (DpmImageInfo info in imgInfo)
                {
                    ScenarioImage scenarioImg = Utility.ConvertDpmImageInfoToScenarioImage(info, Utility.GetManagerName(manager));
                    images.Add(scenarioImg);
                }
                
                // 今回の情報取得で取得されていないSetupImageがある場合は、削除する
                foreach (ScenarioImage imge in imgesOld)
                {
                    // Path is the key; each stored image uses up at most one converted image with
                    // the same path.
                    ScenarioImage sameImage = images.Find(delegate(ScenarioImage info) { return info.Path == imge.Path; });
                    if (sameImage != null)
                    {
                        // Only the time and backup type are copied; the stored image keeps its
                        // name, generation number and scenario.
                        imge.CreateTime = sameImage.CreateTime;
                        imge.BackupImageType = sameImage.BackupImageType;
                        img.Update(imge);
                        images.Remove(sameImage);
                    }
                    else
                    {
                        // A stored image whose path is no longer reported is deleted, and a
                        // ScenarioImageDel change is recorded.
                        img.Delete(imge);
                        ModifyInfos.Add(new ModifyInfo(ModifyInfo.ModifyType.ScenarioImageDel, imge.Name));
                    }
                }

                // Setlupイメージを追加する
                foreach (ScenarioImage imge in images)
                {
                    // Example: with a last generation of 3 and two new images, they are numbered 4
                    // and 5.
                    number++;
                    imge.ScenarioId = buildIn.Identifier;
                    imge.GenerationNumber = number;

                    img.Create(imge);

                    // Updated for each new image, so the built-in scenario ends up pointing at the
                    // last one added; with no new images it is not changed.
                    buildIn.ScenarioImageId = imge.Identifier;
                    scenarioDao.Update(buildIn);

                    ModifyInfos.Add(new ModifyInfo(ModifyInfo.ModifyType.ScenarioImageAdd, imge.Name));
                }
            }

            DpmProviderLog.End(DpmProviderLog.FunctionType.COLLECT, "updateBackupImage");
        }
    }
}

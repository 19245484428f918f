/*
 * Synchronizes configuration-database storage records with what each SeldaTorIStorageManager-type
 * manager reports through the Wrapper layer. Managers are read first in a short transaction. Each
 * manager is then handled under the shared collect lock in its own transaction: its disk arrays
 * are read, and the DiskArray, DevicePort, StoragePool, DiskVolume, DiskController and HBA records
 * are created, updated, reconnected or deleted, then committed together. After all managers are
 * done, an optional registry-controlled warning is sent, and any invalid arrays found are reported
 * together as an OperationException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// LUN収集操作処理実装クラスです。
    /// </summary>
    public class CollectStorage : SeldaTorProviderBase, ICollectStorage
    {
        /// <summary>
        /// CollectStorageクラスの新しいインスタンスを初期化します。
        /// </summary>
        public CollectStorage() : base(null, true)
        {
        }

        /// <summary>
        /// LUN収集操作を行います。
        /// </summary>
        protected override void Worker()
        {
            // Thread abort is handled apart from every other failure: an abort is logged and
            // reported as completed, and any other exception is converted through ParseException.
            try
            {
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceCollectStorage, Resources.Start));
                // One message helper is created per run and reused to format every
                // belderenException by its error code.
                SeldaTorProviderIBError ibError = new SeldaTorProviderIBError();
                List<Manager> managerCollecton;
                // The manager list is copied into a List inside a short transaction, so the
                // enumeration finishes before that transaction is disposed; each manager then gets
                // its own transaction below.
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    Dao.Manager managerAccessor = tran.GetDao<Dao.Manager>();
                    managerCollecton = new List<Manager>(managerAccessor.Enumerate(ManagerType.SeldaTorIStorageManager));
                }
                // Invalid arrays are gathered across all managers and are only acted on after the
                // manager loop finishes.
                List<Wrapper.DiskArray> invalidDiskArrayList = new List<Wrapper.DiskArray>();
                // With no managers, the run ends here, so neither the registry-driven HBA warning
                // nor the invalid-array check runs.
                if (managerCollecton.Count == 0)
                {
                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceCollectStorage, Resources.End));
                    return;
                }
                foreach (Manager manager in managerCollecton)
                {
                    // Monitor.Enter sets lockflag only when the lock is actually taken, so the
                    // finally block releases only a lock this iteration holds; the lock is taken
                    // and released once per manager, not once for the whole run.
                    bool lockflag = false;
                    try
                    {
                        // Mutex
                        Monitor.Enter(SeldaTorProviderMutex.collect, ref lockflag);
                        //
                        // iStorage Managerへの接続をセットアップ
                        //
                        ConvertedStorage(manager);
                        // コレクション時は、取得したすべてのストレージモデルを管理対象へ登録する
                        using (Transaction tran = Cmdb.Default.GetTransaction())
                        {
                            // All accessors come from the same transaction, so every change for
                            // this manager is committed together at tran.Commit or dropped if an
                            // exception leaves the using block first.
                            Dao.DiskArray diskArrayAccessor = tran.GetDao<Dao.DiskArray>();
                            Dao.DevicePort devicePortAccessor = tran.GetDao<Dao.DevicePort>();
                            Dao.DiskController diskControllerAccessor = tran.GetDao<Dao.DiskController>();
                            Dao.DiskVolume diskVolumeAccessor = tran.GetDao<Dao.DiskVolume>();
                            Dao.StoragePool storagePoolAccessor = tran.GetDao<Dao.StoragePool>();
                            try
                            {
                                // This snapshot of the arrays already stored for the manager is
                                // used both to find invalid arrays by serial number and to match
                                // reported arrays in CreateDiskArray.
                                IEnumerable<DiskArray> diskArrayCollection = diskArrayAccessor.Enumerate(manager);
                                List<DiskArray> existDiskArrayList = new List<DiskArray>(diskArrayCollection);
                                // 管理対象付属ストレージ情報の取得
                                Wrapper.DiskArray[] diskArrayList = Wrapper.DiskArray.GetAll();
                                // The manager is marked as connected as soon as the array list has
                                // been read; an belderenException later in this block changes that
                                // status through BelderenErrorCodeCheck.
                                SeldaTorProviderBase.ManagerStateUpdate(manager, ConnectionStatus.Success);
                                foreach (Wrapper.DiskArray nsDiskArray in diskArrayList)
                                {
                                    // An invalid array is recorded for the final warning; if a
                                    // stored record with the same serial number exists, it is set
                                    // to Error, and all port, pool, volume and controller work is
                                    // skipped for it.
                                    if (!nsDiskArray.ValidFlag)
                                    {
                                        invalidDiskArrayList.Add(nsDiskArray);
                                        // Returns null when no stored array matches, in which case
                                        // nothing is updated and only the log line below is
                                        // written.
                                        DiskArray tempCmdbDiskArray = GetDiskArrayBySerialNumber(nsDiskArray, existDiskArrayList);
                                        if (tempCmdbDiskArray != null)
                                        {
                                            tempCmdbDiskArray.OperationalStatus = HardwareStatus.Error;
                                            diskArrayAccessor.Update(tempCmdbDiskArray);
                                        }
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceNotManagementObject, nsDiskArray.Name));
                                        continue;
                                    }
                                    //
                                    // Model set from existing model and acquired information are used other methods.
                                    //
                                    DiskArray cmdbDiskArray = CreateDiskArray(nsDiskArray, manager, existDiskArrayList, tran);
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE2, string.Format("//// Array of collection target. [Name:{0}, SerialNumber:{1}, ManagedStatus:{2}]", cmdbDiskArray.Name, cmdbDiskArray.SerialNumber, cmdbDiskArray.ManagedStatus));
                                    //
                                    // DevicePort
                                    //
                                    Wrapper.Port[] portList = null;
                                    // A port read failure is logged and tolerated: portList stays
                                    // null, so both port creation and the stale-port deletion
                                    // further down are skipped, and stored ports stay as they are.
                                    try
                                    {
                                        portList = nsDiskArray.GetPortAll();
                                    }
                                    catch (Exception portEx)
                                    {
                                        // Only a belderenException carries the code, API and
                                        // resource used in the detailed message; any exception is
                                        // still logged with the array name below.
                                        Wrapper.belderenException iExp = portEx as Wrapper.belderenException;
                                        if (iExp != null)
                                        {
                                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErroriSMOperationFailed, string.Format(ibError.GetMessage(iExp.BelderenErrorCode), iExp.BelderenErrorCode, iExp.BelderenApi, iExp.Resource)));
                                        }
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format("Port read failed [{0}].", nsDiskArray.Name), portEx);
                                    }
                                    // Stored ports are loaded even when the read failed, and the
                                    // list is passed by ref so CreateDevicePort can change it as
                                    // ports are matched.
                                    List<DevicePort> devicePortCollection = new List<DevicePort>(devicePortAccessor.Enumerate(cmdbDiskArray));
                                    if (portList != null)
                                    {
                                        foreach (Wrapper.Port port in portList)
                                        {
                                            CreateDevicePort(port, cmdbDiskArray, ref devicePortCollection, tran);
                                        }
                                    }
                                    //
                                    // StoragePool
                                    //
                                    List<StoragePool> storagePoolCollection = null;
                                    // If pool collection fails, storagePoolCollection stays null,
                                    // and that null is what CreateDiskVolume receives for every LD
                                    // of this array.
                                    try
                                    {
                                        SeldaTorProviderBase.CollectStoragePool(MethodBase.GetCurrentMethod().ReflectedType.Name, storagePoolAccessor, nsDiskArray, cmdbDiskArray);
                                        // The pools are re-enumerated after CollectStoragePool so
                                        // the list reflects what that call just wrote in this
                                        // transaction.
                                        storagePoolCollection = new List<StoragePool>(storagePoolAccessor.Enumerate(cmdbDiskArray));
                                    }
                                    catch (Exception storagePoolEx)
                                    {
                                        Wrapper.belderenException iExp = storagePoolEx as Wrapper.belderenException;
                                        if (iExp != null)
                                        {
                                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErroriSMOperationFailed, string.Format(ibError.GetMessage(iExp.BelderenErrorCode), iExp.BelderenErrorCode, iExp.BelderenApi, iExp.Resource)));
                                        }
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format("StoragePool collect failed [{0}].", nsDiskArray.Name), storagePoolEx);
                                    }
                                    //
                                    // DiskController(CMDB) FreeCapacity will be set by the event subscriber according to DV.NumberOfBlocks.
                                    //
                                    IEnumerable<DiskController> diskControllerCollection = diskControllerAccessor.Enumerate(cmdbDiskArray);
                                    // The controller snapshot is taken before the LD set loop, so
                                    // it holds only controllers that existed before this pass.
                                    List<DiskController> existDiskControllerList = new List<DiskController>(diskControllerCollection);

                                    // The LD set and LD reads are not guarded, so an belderenException
                                    // from them abandons this manager's whole transaction through
                                    // the outer handler.
                                    Wrapper.LDSet[] lunSetList = nsDiskArray.GetLDSetAll();
                                    // LDExp data is optional: on a read failure it stays null and
                                    // is passed as null to CreateDiskVolume.
                                    Wrapper.LD[] lunExpList = null;
                                    try
                                    {
                                        lunExpList = nsDiskArray.GetLDExpAll();
                                    }
                                    catch (Exception lunExpEx)
                                    {
                                        Wrapper.belderenException iExp = lunExpEx as Wrapper.belderenException;
                                        if (iExp != null)
                                        {
                                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErroriSMOperationFailed, string.Format(ibError.GetMessage(iExp.BelderenErrorCode), iExp.BelderenErrorCode, iExp.BelderenApi, iExp.Resource)));
                                        }
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format("LDExp read failed [{0}].", nsDiskArray.Name), lunExpEx);
                                    }
                                    // Unlike ports, pools and LDExp, the LD read has no local
                                    // handler, so its failure aborts this manager's whole
                                    // transaction.
                                    Wrapper.LD[] lunList = nsDiskArray.GetLDAll();

                                    IEnumerable<DiskVolume> diskVolumeCollection = diskVolumeAccessor.Enumerate(cmdbDiskArray);
                                    List<DiskVolume> existDiskVolumeList = new List<DiskVolume>(diskVolumeCollection);
                                    // Volumes are created or updated before the LD set loop, which
                                    // then reconnects controllers to volumes within the same
                                    // transaction.
                                    foreach (Wrapper.LD lun in lunList)
                                    {
                                        CreateDiskVolume(lun, cmdbDiskArray, existDiskVolumeList, storagePoolCollection, lunExpList, tran);
                                    }

                                    // Each LD set yields one DiskController; its HBAs are created
                                    // from the set's WWNs, then its HBA links are disconnected and
                                    // its volume links rebuilt, in that order.
                                    foreach (Wrapper.LDSet lunSet in lunSetList)
                                    {
                                        DiskController cmdbDiskController = CreateDiskController(lunSet, cmdbDiskArray, existDiskControllerList, tran);

                                        //
                                        // Hba(CMDB)
                                        //
                                        foreach (string wwn in lunSet.Wwns)
                                        {
                                            CreateHba(cmdbDiskController, wwn, tran);
                                        }
                                        // Disconnect HBA and DiskController for update.
                                        DisconnectBetweenDCAndHBA(cmdbDiskController, lunSet, tran);

                                        // reconnection between DiskController and DiskVolume.
                                        ReconnectBetweenDCAndDV(cmdbDiskArray, cmdbDiskController, lunSet, tran);
                                    }
                                    // Deletion of DiskController that does not exist.
                                    SeldaTorProviderBase.DeleteDiskController(cmdbDiskArray, lunSetList, tran);
                                    // Deletion of DiskVolume that does not exist.
                                    SeldaTorProviderBase.DeletediskVolume(cmdbDiskArray, lunList, tran);
                                    // Deletion of DevicePort that does not exist.
                                    if (portList != null)
                                    {
                                        // Stale-port deletion needs the reported port list, so it
                                        // runs only when the port read succeeded.
                                        SeldaTorProviderBase.DeleteDevicePort(cmdbDiskArray, portList, tran);
                                    }

                                    // get iops
                                    if (((int)cmdbDiskArray.UsesCapability & 1) == 1)
                                    {
                                        // Bit 0 of UsesCapability selects IOPS collection: a value
                                        // of 3 gives 3 & 1 = 1 and collects, while 2 gives 0 and
                                        // skips it. The two delegates route StorageUtility's log
                                        // lines and event messages back through this provider.
                                        StorageUtility.CollectIOPS(tran, cmdbDiskArray,
                                            new Action<DLevel, string, Exception>((lvl, msg, e) => SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, lvl, msg, e)),
                                            new Action<EventHistoryLevel, string>((level, msgFormat) => this.NotifyMessage(level, msgFormat)));
                                    }
                                }
                                // Deletion of DiskArray that does not exist.
                                SeldaTorProviderBase.DeleteDiskArray(manager, diskArrayList, tran);
                                // Delete Hba for deleted DiskController
                                StorageUtility.DeleteHBA(tran, new Action<DLevel, string>((lvl, msg) => SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, lvl, msg)));
                                // The commit is reached only after every array, the DiskArray
                                // deletion and the HBA cleanup have all succeeded for this
                                // manager.
                                tran.Commit();
                            }
                            catch (Wrapper.belderenException ex)
                            {
                                // Manager status change(Failed)
                                SeldaTorProviderBase.BelderenErrorCodeCheck(manager, ex.BelderenErrorCode);
                                // After the manager's status is updated from the error code, the
                                // failure is logged as FATAL, sent as an event message, and
                                // rethrown as an OperationException; the transaction is left
                                // uncommitted and the finally block releases the lock.
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.FATAL, string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, string.Format(ibError.GetMessage(ex.BelderenErrorCode), ex.BelderenErrorCode, ex.BelderenApi, ex.Resource)));
                                NotifyMessage(Resources.ErroriSMOperationFailed, string.Format(ibError.GetMessage(ex.BelderenErrorCode), ex.BelderenErrorCode, ex.BelderenApi, ex.Resource));
                                // Throwing here ends the manager loop, so later managers are not
                                // collected and the invalid-array check never runs; the outer
                                // handler passes this through ParseException.
                                throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, string.Format(ibError.GetMessage(ex.BelderenErrorCode), ex.BelderenErrorCode, ex.BelderenApi, ex.Resource)));
                            }
                        }
                    }
                    finally
                    {
                        // Release happens only if Enter succeeded, so a failure before the lock
                        // was taken does not call Exit on a lock this thread never held.
                        if (lockflag)
                        {
                            Monitor.Exit(SeldaTorProviderMutex.collect);
                        }
                    }
                }
                // The registry value defaults to 1, so the warning check runs unless the value is
                // explicitly 0.
                int hbaCheckInCollect = StorageUtility.GetNumberFromRegistry("hbacheckincollect", 1);
                if (hbaCheckInCollect != 0)
                {
                    // A null or empty result means there is nothing to warn about, and no event is
                    // sent.
                    string url = StorageUtility.CreateWarningSettingMessage(ManagerType.SeldaTorIStorageManager);
                    if (!string.IsNullOrEmpty(url))
                    {
                        this.NotifyMessage(EventHistoryLevel.Warning, Resources.WarningUnabletoAccessControl, url);
                    }
                }
                // Invalid arrays fail the run only after every manager's transaction has been
                // committed, so their stored records already carry the Error status.
                if (invalidDiskArrayList.Count != 0)
                {
                    // Names are joined with a trailing comma that is then removed, for example
                    // "A," then "B," gives "A,B,", which becomes "A,B"; the list has at least one
                    // entry here, so the length is at least one.
                    string invalidDiskArrayNames = "";
                    foreach (Wrapper.DiskArray invalidDiskArray in invalidDiskArrayList)
                    {
                        invalidDiskArrayNames += invalidDiskArray.Name + ",";
                    }
                    invalidDiskArrayNames = invalidDiskArrayNames.Remove(invalidDiskArrayNames.Length - 1);
                    // The end trace is written here because the throw below skips the normal end
                    // trace.
                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceCollectStorage, Resources.End));
                    this.NotifyMessage(EventHistoryLevel.Warning, Resources.TraceInvalidDiskArray, invalidDiskArrayNames);
                    throw new OperationException(string.Format(Resources.TraceInvalidDiskArray, invalidDiskArrayNames));
                }
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceCollectStorage, Resources.End));
            }
            catch (ThreadAbortException)
            {
                // Name identifies the operation in the cancel log, in place of the reflected type
                // name used elsewhere.
                SeldaTorProviderLog.DebugLog(Name, DLevel.INFO, string.Format(Resources.TraceOperationCanceled, Name));
                // The abort is reported through OperationCompleted with true and no exception; the
                // runtime still rethrows a ThreadAbortException when this catch block ends unless
                // the abort is reset.
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                // Every other exception, including the OperationExceptions thrown above, is
                // converted by ParseException and the result is thrown to the caller.
                throw ParseException(Name, ex);
            }
        }
    }
}

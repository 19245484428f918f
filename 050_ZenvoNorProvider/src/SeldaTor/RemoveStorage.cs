/*
 * Detaches disk volumes reachable from a machine's host bus adapters on beldeRen disk arrays, then
 * records the disconnection in the configuration database. Worker runs three stages inside one
 * transaction. First it groups the volumes to remove by disk array and disk controller. Next it
 * issues one LD deletion per controller while holding the array's API access and the adddel lock.
 * Last, under the collect lock, it polls until the deleted LDs no longer appear in their LD sets,
 * and only volumes confirmed gone are disconnected in the database before the commit. Every
 * exception leaving Worker passes through ParseException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;
using ZenvoNor.Provider.SeldaTor.Wrapper;
using ZenvoNor.Provider.Properties;

namespace ZenvoNor.Provider.SeldaTor 
{
    /// <summary>
    /// ストレージを切断するクラス
    /// </summary>
    public class RemoveStorage : SeldaTorProviderBase, IRemoveStorage
    {

        // -------------------
        // iSMのエラーコード
        // -------------------
        private enum beldeRen_ERR_CODE
        {
            /// <summary>
            /// Values are negative codes compared with BelderenErrorCode after an int cast; NOENTRY
            /// during LD deletion is treated as already done.
            /// </summary>
            iSMSM_NOENTRY = -0x06, // デバイスファイルが存在しない
            iSMSM_CFG_RUNNING = -0x09, // 設定変更処理中
            iSMSM_SVR_ETC_ERR = -0x0e, // 上記以外の API 処理用に確保されたエラーコード
            iSMSM_ALREADY = -0x12, // 重複エラー
            iSMSM_EXIST = -0x1f, // LDパスが存在しない
            iSMSM_NOTREADY = -0x03, // iSMが起動されていない
			iSMSM_SVR_NOTREADY = -0x0b, // beldeRen Serverが起動されていない
        }

        /// <summary>
        /// The machine whose storage is removed; it is passed to CreateHbaInfo to collect the
        /// adapters and volumes to work on.
        /// </summary>
        Model.MachineProfile machineProfile;
        public Model.MachineProfile MachineProfile { get { return machineProfile; } }

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RemoveStorage(Model.Manager manager, Model.MachineProfile machineProfile)
            : base(manager, false)
        {
            this.machineProfile = machineProfile;
        }

        #endregion

        #region ワーカースレッド

        /// <summary>
        /// ワーカースレッド
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.TRACE, string.Format(Resources.TraceRemoveStorage, Resources.Start));

                //LD解除を行うためにハードウェア構成ごとに切り分け、ハードウェア構成に対応するLD情報を一覧化
                Dictionary<Model.DiskArray, Dictionary<Model.DiskController, List<diskVolumeInfo>>> diskArray =
                    new Dictionary<Model.DiskArray, Dictionary<Model.DiskController, List<diskVolumeInfo>>>();
                // diskArray, declared just above, maps each array to its controllers and each
                // controller to the volumes to delete. The grouping loop fills it and the deletion
                // loop reads it. disResults gets one RemoveControlResult per controller on which
                // deletion was attempted, for the confirmation stage.
                SeldaTorProviderIBError ispMsg = new SeldaTorProviderIBError();
                List<RemoveControlResult> disResults = new List<RemoveControlResult>();

                // One transaction serves all three stages, and Commit is reached only when
                // deletion and confirmation finish without an exception escaping.
                using (Transaction exec = Cmdb.Default.GetTransaction())
                {
                    var daDao = exec.GetDao<Dao.DiskArray>();
                    var dcDao = exec.GetDao<Dao.DiskController>();
                    var diskVolDao = exec.GetDao<Dao.DiskVolume>();

                    try
                    {
                        // CreateHbaInfo fills diskArrayList, which later fixes the order in which
                        // arrays are processed. Arrays in it without an entry in diskArray are
                        // skipped.
                        List<Model.DiskArray> diskArrayList = new List<Model.DiskArray>();
                        //物理的なHBAとDVの情報を取得する
                        var phyStorageInfo = this.CreateHbaInfo(Manager, machineProfile,
                            ref diskArrayList, exec);

                        //物理的なHBAが削除予定の場合は、メッセージを出力する。
                        if (HBAIsDeletePendingList.Count != 0)
                        {
                            NotifyMessage(
                                EventHistoryLevel.DEBUG,
                                string.Format(Resources.TraceDeletePending,
                                    Resources.HBA, CreateHBADeletePendingMsg()));
                        }
                        //物理的なDVが削除予定の場合は、メッセージを出力する。
                        if (DiskVolumeIsDeletePendingList.Count != 0)
                        {
                            NotifyMessage(
                                EventHistoryLevel.DEBUG,
                                string.Format(Resources.TraceDeletePending,
                                    Resources.DiskVolume, CreateDiskVolumeDeletePendingMsg()));
                        }

                        //物理的なHBAとDVの情報を取得する
                        foreach (var hba in phyStorageInfo.Keys)
                        {

                            //物理的なハードウエア情報構成から論理的なハードウエアを取得する
                            var dcInfos = dcDao.Enumerate(hba);

                            // This groups the volumes to remove as disk array, then disk
                            // controller, then volumes. Only arrays of the beldeRen type are collected,
                            // and arrays or controllers that end up with no volumes get no entry.
                            foreach (var dc in dcInfos)
                            {
                                // This is the array owning the controller. A controller with no
                                // array, or whose array type differs from the beldeRen resource
                                // string, adds nothing.
                                var pDa = daDao.Read(dc);

                                if (pDa != null)
                                {
                                    //論理的なハードウエア情報からiSM情報を取得する
                                    if (Resources.beldeRen == pDa.Type)
                                    {

                                        // A non-null result is then used as a key of diskArray, so
                                        // it stands for an array already entered by an earlier
                                        // controller or HBA; null means this array is new.
                                        var da = GetDiskArrayInfo(pDa, diskArray);

                                        // 論理的なDiskArrayがあるか
                                        if (da != null)
                                        {
                                            // 論理的なDiskControllerがあるか
                                            var element = GetDiskControllerInfo(dc, diskArray[da]);

                                            // 論理的なDiskControllerがある場合
                                            if (element != null)
                                            {
                                                foreach (var diks in phyStorageInfo[hba])
                                                {
                                                    //diskArrayに存在しなければ
                                                    if (!IsDiskVoulumeByName(diskArray[da][element], diks))
                                                    {
                                                        //物理HBAと論理HBAのDiskArrayが同じ場合
                                                        if (da.ElementId.Equals(daDao.Read(diks.diskVolume).ElementId))
                                                        {
                                                            //物理のDiskVolumeを論理のHBA配下に移動
                                                            diskArray[da][element].Add(diks);
                                                        }
                                                    }
                                                }
                                                continue;
                                            }
                                            else
                                            {
                                                var diskList = new List<diskVolumeInfo>();
                                                // A controller new to a known array gets the list
                                                // GetDiskVolumes builds from this HBA's volumes and
                                                // that array.
                                                diskList = GetDiskVolumes(phyStorageInfo[hba], da, exec);
                                                //物理のDiskVolumeを論理のHBA配下に移動
                                                if (diskList.Count != 0)
                                                    diskArray[da].Add(dc, diskList);
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            var diskList = new List<diskVolumeInfo>();
                                            diskList = GetDiskVolumes(phyStorageInfo[hba], pDa, exec);
                                            if (diskList.Count != 0)
                                            {
                                                diskArray.Add(pDa, new Dictionary<Model.DiskController, List<diskVolumeInfo>>());
                                                diskArray[pDa].Add(dc, diskList);
                                                continue;
                                            }
                                        }
                                    }
                                }
                            }
                        }


                        //DiskArrayごとにLD解除を行う
                        foreach (Model.DiskArray da in diskArrayList)
                        {
                            var stDa = GetDiskArrayInfo(da, diskArray);
                            if (stDa != null)
                            {


                                //debug log
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                     DLevel.TRACE, string.Format(Resources.TraceDiskArrayIsProcessing, da.Name));

                                //LD解除
                                DiskArray beldeRenDiskArray = DiskArray.FromSubsystemId(int.Parse(stDa.Number));

                                // The subsystem id comes from parsing the array's Number as an
                                // int, so a non-numeric value raises FormatException, which ends
                                // in the outer catch.
                                ManagerStateUpdate(Manager, ConnectionStatus.CONNECTED);

                                // retryCount lives outside the loop so its final value tells how
                                // the loop ended: it equals StorageRetryCount only when every
                                // attempt threw. Example: three failing attempts leave 3 and the
                                // check below throws, while success on the second attempt breaks
                                // at 1. A StorageRetryCount of 0 makes no attempt and throws at
                                // once.
                                int retryCount;
                                string ret = null;

                                for (retryCount = 0;
                                    retryCount < Settings.Default.StorageRetryCount;
                                    retryCount++)
                                {
                                    try
                                    {
                                        // The returned string is used only in the trace line
                                        // below.
                                        ret = beldeRenDiskArray.GetApiInfo();
                                    }
                                    catch (belderenException e)
                                    {
                                        BelderenErrorCodeCheck(Manager, e.BelderenErrorCode);
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                            DLevel.DEBUG, string.Format(ispMsg.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode,
                                            e.BelderenApi, e.Resource));
                                        System.Threading.Thread.Sleep(Settings.Default.StorageWaitTime);
                                        continue;
                                    }

                                    //debug log
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                        DLevel.TRACE, string.Format(Resources.TraceBELDERENLockGet, ret));
                                    break;
                                }

                                // This throw comes before the try/finally below, so ReleaseApiInfo
                                // runs only once GetApiInfo has succeeded.
                                if (retryCount == Settings.Default.StorageRetryCount)
                                {
                                    //debug log
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                    DLevel.DEBUG, string.Format(Resources.ErroriSMOperationFailed, Resources.IsNotConnectedIB));

                                    NotifyMessage(EventHistoryLevel.DEBUG,
                                        string.Format(Resources.ErroriSMOperationFailed, Resources.IsNotConnectedIB));
                                    throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, Resources.IsNotConnectedIB));
                                }


                                try
                                {
                                    ManagerStateUpdate(Manager, ConnectionStatus.CONNECTED);

                                    //取得したハードウエア情報からDiskControllerを走査
                                    foreach (Model.DiskController dc in diskArray[stDa].Keys)
                                    {
                                        bool diskEx = false;
                                        try
                                        {
                                            // Enter with a ref flag sets diskEx only when the
                                            // adddel lock is really taken, and the finally exits
                                            // only then. The lock is held across all DelLD retries
                                            // and their sleeps, so other threads using it wait.
                                            Monitor.Enter(SeldaTorProviderMutex.adddel, ref diskEx);

                                            LDSet ldset = beldeRenDiskArray.GetLDSet(dc.Number);
                                            RemoveControlResult result = new RemoveControlResult(stDa, dc);
                                            // The result is recorded before deletion is tried, so
                                            // a controller whose deletion ends in NOENTRY still
                                            // takes part in confirmation.
                                            disResults.Add(result);

                                            // 削除するDVの数
                                            int count = diskArray[stDa][dc].Count;
                                            // Row i pairs the LD number of the i-th volume with
                                            // its LUN. Example: volumes numbered 12 and 15 on LUNs
                                            // 0 and 1 give {{12, 0}, {15, 1}}.
                                            int[,] ld_num_lun_pair = new int[count, 2];

                                            int i = 0;

                                            foreach (diskVolumeInfo diskInfo in diskArray[stDa][dc])
                                            {
                                                // Each volume is registered with the result so the
                                                // confirmation stage can check it.
                                                result.AddDisk(diskInfo.diskVolume);
                                                ld_num_lun_pair[i, 0] = diskInfo.diskVolume.Number;
                                                ld_num_lun_pair[i, 1] = diskInfo.lun;
                                                i++;
                                            }

                                            //LD削除
                                            for (retryCount = 0;
                                                 retryCount < Settings.Default.StorageRetryCount;
                                                 retryCount++)
                                            {
                                                try
                                                {
                                                    // All LDs of this controller go in one call, and a
                                                    // retry resends the whole array.
                                                    ldset.DelLD(ld_num_lun_pair);
                                                }
                                                catch (belderenException ex)
                                                {
                                                    BelderenErrorCodeCheck(Manager, ex.BelderenErrorCode);
                                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                        DLevel.DEBUG, string.Format(Resources.ErroriSMOperationFailed, string.Format(ispMsg.GetMessage(ex.BelderenErrorCode), ex.BelderenErrorCode,
                                        ex.BelderenApi, ex.Resource)));
                                                    // NOENTRY ends retrying as if deletion succeeded,
                                                    // leaving retryCount below the limit so no error
                                                    // follows; any other code sleeps and retries.
                                                    if (ex.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_NOENTRY)
                                                    {
                                                        ManagerStateUpdate(Manager, ConnectionStatus.CONNECTED);
                                                        break;
                                                    }
                                                    System.Threading.Thread.Sleep(Settings.Default.StorageWaitTime);

                                                    continue;
                                                }

                                                ManagerStateUpdate(Manager, ConnectionStatus.CONNECTED);
                                                break;
                                            }

                                            // The OperationException thrown here passes through
                                            // both finally blocks, releasing adddel and the
                                            // array's API access on the way out.
                                            if (retryCount == Settings.Default.StorageRetryCount)
                                            {
                                                // リトライ回数を超えた場合、EventHistoryにメッセージを出して、FEにExceptionを返却する。
                                                // debug log
                                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                    DLevel.DEBUG, string.Format(Resources.ErroriSMOperationFailed, Resources.ErrorStorageDisconnectionIsRetryOver));

                                                NotifyMessage(EventHistoryLevel.DEBUG,
                                                    string.Format(Resources.ErroriSMOperationFailed, Resources.ErrorStorageDisconnectionIsRetryOver));
                                                throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, Resources.ErrorStorageDisconnectionIsRetryOver));
                                            }
                                        }
                                        finally
                                        {
                                            if (diskEx) Monitor.Exit(SeldaTorProviderMutex.adddel);
                                        }
                                    }
                                }
                                finally
                                {
                                    // This runs whether deletion finished or threw, pairing the
                                    // successful GetApiInfo above.
                                    beldeRenDiskArray.ReleaseApiInfo();

                                    //debug log
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                        DLevel.TRACE, Resources.TraceBELDERENLockRelease);
                                }

                            }
                        }

                    }
                    catch (belderenException ex)
                    {
                        // Only belderenException is translated here. Other exceptions go to the outer
                        // handler. In both cases the transaction is not committed.
                        BelderenErrorCodeCheck(Manager, ex.BelderenErrorCode);
                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                        DLevel.DEBUG, string.Format(Resources.ErroriSMOperationFailed, string.Format(ispMsg.GetMessage(ex.BelderenErrorCode), ex.BelderenErrorCode,
                                        ex.BelderenApi, ex.Resource)));
                        NotifyMessage(EventHistoryLevel.DEBUG,
                                        string.Format(Resources.ErroriSMOperationFailed, string.Format(ispMsg.GetMessage(ex.BelderenErrorCode), ex.BelderenErrorCode,
                                        ex.BelderenApi, ex.Resource)));
                        throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, string.Format(ispMsg.GetMessage(ex.BelderenErrorCode), ex.BelderenErrorCode, ex.BelderenApi)));
                    }

                    // Confirmation runs under the collect lock, taken with the same ref-flag
                    // pattern. The lock stays held through the database updates and Commit.
                    bool lockEx = false;
                    try
                    {
                        Monitor.Enter(SeldaTorProviderMutex.collect, ref lockEx);
                        bool validConnection = true;
                        int timeOutValue = GetNumberFromRegistry("RemoveStorageConfirmRetryCount", 45);
                        // Registry values give the number of passes and the pause in seconds,
                        // converted to milliseconds. With the defaults, 45 passes with a 4000 ms
                        // sleep after each pass but the last allow up to 44 × 4 s = 176 s of
                        // waiting.
                        int waitTime = GetNumberFromRegistry("RemoveStorageConfirmWaitTime", 4) * 1000;

                        for (int counter = 0; counter < timeOutValue; counter++)
                        {
                            try
                            {
                                // validConnection is reset each pass and ANDed with each checked
                                // result, so it ends true only when every result is fully
                                // confirmed. With no results at all it stays true and the first
                                // pass ends the loop.
                                validConnection = true;
                                foreach (RemoveControlResult result in disResults)
                                {
                                    // Results already fully confirmed in an earlier pass are not
                                    // queried again.
                                    if (result.IsAllDiskConfirmed() == false)
                                    {
                                        DiskArray subSystem = DiskArray.FromSubsystemId(int.Parse(result.DA.Number));
                                        LDSet targetset = subSystem.GetLDSet(result.DC.Number);
                                        LD[] ldset = targetset.GetLDSetLDAll();

                                        foreach (RemoveControlResult.ConnectedDiskVolume confirmedDisk in result.LUList)
                                        {
                                            bool existLD = true;
                                            foreach (LD p in ldset)
                                            {
                                                if (p.LdNum == confirmedDisk.Volume.Number)
                                                {
                                                    existLD = false;
                                                    break;
                                                }
                                            }
                                            // existLD ends true when the LD number is absent from
                                            // the LD set, so true marks a deletion that has taken
                                            // effect. A disk in a result still being checked can
                                            // fall back to unconfirmed if its LD shows up again.
                                            confirmedDisk.IsConfirmed = existLD;
                                        }

                                        validConnection &= result.IsAllDiskConfirmed();
                                    }
                                }
                                if (validConnection) break; // All confirmed!
                            }
                            catch (belderenException e)
                            {
                                validConnection = false;
                                // Codes -4 and -36 only make this pass count as unconfirmed, and
                                // polling continues; any other code leaves the method before
                                // Commit with an OperationException.
                                if (e.BelderenErrorCode == -4
                                    || e.BelderenErrorCode == -36)
                                {
                                    // エラーだが、例外は上げない。LOG等は出力しない。
                                }
                                else
                                {
                                    // 想定外のエラー
                                    BelderenErrorCodeCheck(Manager, e.BelderenErrorCode);
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                        DLevel.DEBUG, string.Format(ispMsg.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode,
                                        e.BelderenApi, e.Resource));
                                    throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, string.Format(ispMsg.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode,
                                        e.BelderenApi, e.Resource)));
                                }
                            }

                            // The last pass exits without sleeping.
                            if ((counter + 1) >= timeOutValue) break;
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                        DLevel.TRACE, "The result has not been confirmed yet.");
                            Thread.Sleep(waitTime);
                        }

                        // Only disks confirmed during polling are disconnected in the database;
                        // unconfirmed ones are logged and left as they are.
                        foreach (RemoveControlResult result in disResults)
                        {
                            foreach (RemoveControlResult.ConnectedDiskVolume disk in result.LUList)
                            {
                                if (disk.IsConfirmed == false)
                                {
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                        DLevel.TRACE, string.Format("Could not be confirmed the disconnect DiskVolume({0}) in DiskController({1})",
                                        disk.Volume.Name, result.DC.Name));
                                    continue;
                                }

                                // The relation is checked within the same transaction, and a
                                // volume no longer related to the controller is only logged.
                                if (IsDiskVolumeRelation(disk.Volume, result.DC, exec))
                                {
                                    Model.DiskVolumeCollection diskList = new Model.DiskVolumeCollection();
                                    // Disconnect is called once per volume with a one-element
                                    // collection.
                                    diskList.Add(disk.Volume);

                                    // 参照カウントを下げる
                                    diskVolDao.Disconnect(result.DC, diskList);
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                        DLevel.TRACE, string.Format(Resources.TraceDisconnectedDiskVolume, disk.Volume.Name, result.DC.Name));
                                }
                                else
                                {
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                        DLevel.TRACE, string.Format(Resources.TraceAlreadyDisconnectedDiskVolume, disk.Volume.Name, result.DC.Name));
                                    continue;
                                }
                            }
                        }

                        //コミット
                        exec.Commit();
                        // Commit happens even after a timeout. Disks confirmed so far are saved,
                        // and the timeout is reported afterwards only as a warning.
                        if (validConnection == false)
                        {
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                                DLevel.WARNING, Resources.WarningConfirmTimeoutAccessControl);
                            NotifyMessage(EventHistoryLevel.DEBUG, Resources.WarningConfirmTimeoutAccessControl);
                        }
                    }
                    finally
                    {
                        if (lockEx) Monitor.Exit(SeldaTorProviderMutex.collect);
                    }
                }

                //debug log
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.TRACE, string.Format(Resources.TraceRemoveStorage, Resources.End));
            }
            catch (Exception e)
            {
                // Every exception, including the OperationExceptions raised above, leaves Worker
                // as the exception ParseException returns for it.
                throw ParseException(Name, e);
            }
        }
        #endregion
    }
}

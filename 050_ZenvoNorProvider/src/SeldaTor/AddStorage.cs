/*
 * Attaches disk volumes to host adapter controllers on storage arrays in three phases, all run by
 * Worker inside one configuration-database transaction. First it groups the profile's volumes by
 * array and controller, reading controllers and arrays through the DAOs and keeping only beldeRen
 * arrays that have at least one volume to attach. Then, for each array, it acquires API access
 * with retries and, under the adddel lock, reserves LUNs and calls AddLD on each controller's LD
 * set, recording the intended LUN-to-volume pairs in AssignControlResult objects. Finally, under
 * the collect lock, it polls the arrays until those pairs and any LD set renames appear, writes
 * only confirmed changes to the database, commits, and warns if polling ran out.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider.SeldaTor.Wrapper;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.Properties;
using System.Threading;
using System.Reflection;
using DiskArray = ZenvoNor.Model.DiskArray;
using DiskController = ZenvoNor.Model.DiskController;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// Attaches the profile's disk volumes to the machine's host adapters on beldeRen disk arrays, then
    /// waits until each array reports the changes before recording them in the configuration
    /// database.
    /// </summary>
    public class AddStorage : SeldaTorProviderBase, IAddStorage
    {
        /// <summary>
        /// Profile whose storage profiles and volumes Worker attaches; it is set once by the
        /// constructor and not reassigned in this class.
        /// </summary>
        private MachineProfile machineProfile;

        public MachineProfile MachineProfile
        {
            get { return machineProfile; }
        }

        /// <summary>
        /// Error codes compared, after a cast to int, against belderenException.BelderenErrorCode
        /// in the AddLD retry loop, which chooses between success, abort and retry from them.
        /// </summary>
        enum beldeRen_ERR_CODE
        {
            iSMSM_NOENTRY = -6,
            iSMSM_CFG_RUNNING = -9,
            iSMSM_SVR_ETC_ERR = -14,
            iSMSM_ALREADY = -18,
            iSMSM_EXIST = -31,
            iSMSM_VSPAR_FORBIDDEN = -78,
            iSMSM_VSPAR_ERR = -79,
            iSMSM_NOTREADY = -3,
            iSMSM_SVR_NOTREADY = -11,
        }

        public AddStorage(Manager manager, MachineProfile machineProfile)
            : base(manager, false)
        {
            this.machineProfile = machineProfile;
        }

        /// <summary>
        /// An exception in any phase exits the held locks in their finally blocks and disposes the
        /// transaction uncommitted before the outer handler rethrows it through ParseException with
        /// this operation's Name.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, String.Format(Resources.TraceAddStorage, Resources.Start));

                // Maps each array to its controllers and the volumes still to attach through each
                // controller; filled only with arrays whose Type is beldeRen.
                Dictionary<DiskArray, Dictionary<DiskController, List<SeldaTorProviderBase.diskVolumeInfo>>> dic = new Dictionary<DiskArray, Dictionary<DiskController, List<SeldaTorProviderBase.diskVolumeInfo>>>();
                // Turns an array error code into a message format string with placeholders for the
                // code, the API name and the resource; every array error log below uses it.
                SeldaTorProviderIBError ibError = new SeldaTorProviderIBError();
                // One entry per controller handed to AddLD; the confirm phase polls these entries,
                // and the database is written from them, not from dic.
                List<AssignControlResult> assignControlResults = new List<AssignControlResult>();

                // Every database change below is committed once, at the end of the confirm phase;
                // an exception before that point leaves the using block without a commit.
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    Dao.DiskArray daDao = tran.GetDao<Dao.DiskArray>();
                    Dao.DiskController dcDao = tran.GetDao<Dao.DiskController>();
                    Dao.DiskVolume dvDao = tran.GetDao<Dao.DiskVolume>();
                    try
                    {
                        // Attach option passed to every AddLD call: only the MultiPathOption bits
                        // of the first storage profile's DiskType are kept, and with no storage
                        // profiles it stays at the enum default.
                        DiskType dtype = default(DiskType);
                        if (0 < machineProfile.StorageProfiles.Count)
                        {
                            dtype = machineProfile.StorageProfiles[0].DiskType & DiskType.MultiPathOption;
                        }

                        List<DiskArray> DAList = new List<DiskArray>();
                        // Maps each host adapter part to the volumes to attach through it; DAList,
                        // passed by ref, is the list of arrays that the second phase walks.
                        Dictionary<Parts, List<diskVolumeInfo>> hbaList = CreateHbaInfo(Manager, machineProfile, ref DAList, tran);
                        foreach (Parts hba in hbaList.Keys)
                        {
                            IEnumerable<DiskController> dclist = dcDao.Enumerate(hba);
                            foreach (DiskController dc in dclist)
                            {
                                DiskArray da = daDao.Read(dc);
                                // Controllers whose array is not in the database, or is not an beldeRen
                                // array, are skipped.
                                if (da == null || da.Type != Resources.beldeRen)
                                {
                                    continue;
                                }

                                // A non-null result is indexed into dic directly, so it has to be
                                // one of dic's keys; null means the array has no entry yet, and
                                // one is created below only when it has volumes.
                                DiskArray diskArrayInfo = GetDiskArrayInfo(da, dic);
                                if (null != diskArrayInfo)
                                {
                                    // likey disk array on cmdb.
                                    DiskController dcInfo = GetDiskControllerInfo(dc, dic[diskArrayInfo]);         // current node
                                    if (null != dcInfo)
                                    {
                                        foreach (diskVolumeInfo dvInfo in hbaList[hba])
                                        {
                                            // This controller is already in dic from an earlier
                                            // host adapter, so a volume already listed under the
                                            // same name is not added a second time.
                                            if (IsDiskVoulumeByName(dic[diskArrayInfo][dcInfo], dvInfo) == false)
                                            {
                                                // different name.
                                                if (diskArrayInfo.ElementId == daDao.Read(dvInfo.diskVolume).ElementId)
                                                {
                                                    dic[diskArrayInfo][dcInfo].Add(dvInfo);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // append new controller.
                                        List<diskVolumeInfo> hbadvList = GetDiskVolumes(hbaList[hba], diskArrayInfo, tran);
                                        if (0 < hbadvList.Count)
                                        {
                                            dic[diskArrayInfo].Add(dc, hbadvList);
                                        }
                                    }
                                }
                                else
                                {
                                    // likey new disk array
                                    List<diskVolumeInfo> hbadvList = GetDiskVolumes(hbaList[hba], da, tran);
                                    if (0 < hbadvList.Count)
                                    {
                                        dic.Add(da, new Dictionary<DiskController, List<diskVolumeInfo>>());
                                        dic[da].Add(dc, hbadvList);
                                    }
                                }
                            }
                        }

                        // Second phase: arrays are handled in DAList order, and arrays without an
                        // entry in dic are skipped.
                        foreach (DiskArray da in DAList)
                        {
                            DiskArray diskArrayInfo = GetDiskArrayInfo(da, dic);
                            if (null != diskArrayInfo)
                            {
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, string.Format(Resources.TraceDiskArrayIsProcessing, da.Name));

                                // The wrapper is looked up by the array's Number parsed as an
                                // integer; a non-numeric Number throws FormatException, which is
                                // not a belderenException and reaches the outermost handler.
                                Wrapper.DiskArray diskArray = Wrapper.DiskArray.FromSubsystemId(int.Parse(diskArrayInfo.Number));
                                SeldaTorProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.Ok);

                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format("StorageRetryCount:{0}, StorageWaitTime:{1}ms", ZenvoNor.Provider.Properties.Settings.Default.StorageRetryCount, ZenvoNor.Provider.Properties.Settings.Default.StorageWaitTime));

                                string ret = null;
                                int i;
                                // GetApiInfo is tried up to StorageRetryCount times, with a sleep
                                // of StorageWaitTime ms after each failure. A success breaks with
                                // i below the count, so i equal to the count afterwards means
                                // every attempt failed. Example: a count of 3 with two failures
                                // then a success ends with i = 2, while three failures end with i
                                // = 3 and the throw below. A count of zero skips the loop and
                                // throws at once.
                                for (i = 0; i < ZenvoNor.Provider.Properties.Settings.Default.StorageRetryCount; i++)
                                {
                                    try
                                    {
                                        ret = diskArray.GetApiInfo();
                                    }
                                    catch (belderenException e)
                                    {
                                        SeldaTorProviderBase.BelderenErrorCodeCheck(Manager, e.BelderenErrorCode);
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(ibError.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode, e.BelderenApi, e.Resource));
                                        Thread.Sleep(ZenvoNor.Provider.Properties.Settings.Default.StorageWaitTime);
                                        continue;
                                    }
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, string.Format(Resources.TraceBELDERENLockGet, ret));
                                    break;
                                }
                                if (i == ZenvoNor.Provider.Properties.Settings.Default.StorageRetryCount)
                                {
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, Resources.IsNotConnectedIB));
                                    throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, Resources.IsNotConnectedIB));
                                }

                                // This try is entered only after GetApiInfo succeeded, so
                                // ReleaseApiInfo in its finally runs once per successful
                                // acquisition, even when a controller below throws.
                                try
                                {
                                    SeldaTorProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.Ok);

                                    // Each controller's LD set is changed under the static adddel
                                    // lock; the bool passed by ref becomes true only when the lock
                                    // is actually taken, so the finally exits it only in that
                                    // case.
                                    foreach (DiskController dci in dic[diskArrayInfo].Keys)
                                    {
                                        bool bLocked = false;
                                        try
                                        {
                                            Monitor.Enter(SeldaTorProviderMutex.adddel, ref bLocked);

                                            // The controller's Number selects its LD set on the
                                            // array, and the LUNs of all LDs already in it seed
                                            // usedlunList, so explicit LUNs are checked against
                                            // them and automatic selection sees them as taken.
                                            LDSet ldset = diskArray.GetLDSet(dci.Number);
                                            LD[] lds = ldset.GetLDSetLDAll();

                                            List<diskVolumeInfo> appendDv = new List<diskVolumeInfo>();
                                            List<int> usedlunList = new List<int>();
                                            foreach (LD ld in lds)
                                            {
                                                usedlunList.Add(ld.Lun);
                                            }

                                            // Add DiskArray And DiskController
                                            AssignControlResult assignControlResult = new AssignControlResult(diskArrayInfo, dci);
                                            assignControlResults.Add(assignControlResult);

                                            foreach (diskVolumeInfo dvInfo in dic[diskArrayInfo][dci])
                                            {
                                                // GetLunNumber gives the LUN at which this volume
                                                // already sits in the LD set, or -1 when it is
                                                // absent; a requested LUN of -1 means any LUN.
                                                int lun = GetLunNumber(lds, dvInfo.diskVolume);
                                                if (lun != -1)
                                                {
                                                    // Already attached at the requested LUN, or with no
                                                    // LUN requested: the volume is recorded with its
                                                    // current LUN and left out of AddLD. Attached at a
                                                    // different LUN: the whole operation aborts.
                                                    // Example: a volume at LUN 3 with LUN 5 requested
                                                    // throws, while a request for 3 or -1 records LUN 3.
                                                    if (lun == dvInfo.lun || dvInfo.lun == -1)
                                                    {
                                                        assignControlResult.AddDisk(lun, dvInfo.diskVolume);
                                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, string.Format(Resources.TraceDuplicateConnectedDiskVolume, dvInfo.diskVolume.Name, dci.Name));
                                                        continue;
                                                    }
                                                    else
                                                    {
                                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorAlreadyConnectedDiskVolumeWithAnotherLun, dvInfo.diskVolume.Name, dvInfo.lun, lun));
                                                        throw new OperationException(string.Format(Resources.ErrorAlreadyConnectedDiskVolumeWithAnotherLun, dvInfo.diskVolume.Name, dvInfo.lun, lun));
                                                    }
                                                }
                                                else
                                                {
                                                    // An explicit LUN is reserved in this first pass so
                                                    // that the automatic choices in the second pass see
                                                    // every requested LUN as taken. A LUN already used
                                                    // by the LD set or by an earlier volume in this list
                                                    // aborts the operation. Example: with existing LUNs
                                                    // 0 and 1, a request for 1 throws, and a request for
                                                    // 2 reserves 2.
                                                    if (-1 != dvInfo.lun)
                                                    {
                                                        if (!usedlunList.Contains(dvInfo.lun))
                                                        {
                                                            usedlunList.Add(dvInfo.lun);
                                                        }
                                                        else
                                                        {
                                                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorLunAlreadyExist, dvInfo.diskVolume.Name, dvInfo.lun));
                                                            throw new OperationException(string.Format(Resources.ErrorLunAlreadyExist, dvInfo.diskVolume.Name, dvInfo.lun));
                                                        }
                                                    }
                                                }
                                                // Volumes reaching this point are not yet in the LD
                                                // set and go into the AddLD batch.
                                                appendDv.Add(dvInfo);
                                            }

                                            // Builds the AddLD argument: one row per volume to
                                            // attach, column 0 the volume Number and column 1 its
                                            // LUN, with automatic LUNs taken from AutoSelectNumber
                                            // against usedlunList. Example: new volumes numbered
                                            // 10 and 11, the first requesting LUN 4, give rows
                                            // {10, 4} and {11, x}, where x is the automatic
                                            // choice.
                                            int count = appendDv.Count;
                                            int[,] dvlun = new int[count, 2];
                                            int index = 0;
                                            foreach (diskVolumeInfo dvInfo in appendDv)
                                            {
                                                int lun = 0;
                                                if (-1 == dvInfo.lun)
                                                {
                                                    lun = AutoSelectNumber(ref usedlunList);
                                                }
                                                else
                                                {
                                                    lun = dvInfo.lun;
                                                }
                                                // Each volume is recorded with the same LUN that is
                                                // sent to the array, which is the pair the confirm
                                                // phase looks for later.
                                                assignControlResult.AddDisk(lun, dvInfo.diskVolume);
                                                dvlun[index, 0] = dvInfo.diskVolume.Number;
                                                dvlun[index, 1] = lun;
                                                index++;
                                            }

                                            // Same retry scheme as GetApiInfo, reusing i. A
                                            // success, or the already or exist code, ends the loop
                                            // early. The two VSPAR codes abort. The two not-ready
                                            // codes mark the manager connection Ng first. Every
                                            // other code is logged and retried after
                                            // StorageWaitTime ms.
                                            for (i = 0; i < ZenvoNor.Provider.Properties.Settings.Default.StorageRetryCount; i++)
                                            {
                                                try
                                                {
                                                    ldset.AddLD(dvlun, dtype);
                                                }
                                                catch (belderenException e)
                                                {
                                                    // These two codes are handled like success: the
                                                    // connection is marked Ok and the loop ends without
                                                    // a retry.
                                                    if (e.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_ALREADY || e.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_EXIST)
                                                    {
                                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErroriSMOperationFailed, string.Format(ibError.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode, e.BelderenApi, e.Resource)));
                                                        SeldaTorProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.Ok);
                                                        break;
                                                    }
                                                    else if (e.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_VSPAR_FORBIDDEN || e.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_VSPAR_ERR)
                                                    {
                                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, string.Format(ibError.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode, e.BelderenApi, e.Resource)));
                                                        throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, string.Format(ibError.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode, e.BelderenApi, e.Resource)));
                                                    }
                                                    else if (e.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_NOTREADY || e.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_SVR_NOTREADY)
                                                    {
                                                        SeldaTorProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.Ng);
                                                    }
                                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErroriSMOperationFailed, string.Format(ibError.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode, e.BelderenApi, e.Resource)));
                                                    Thread.Sleep(ZenvoNor.Provider.Properties.Settings.Default.StorageWaitTime);
                                                    continue;
                                                }
                                                SeldaTorProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.Ok);
                                                break;
                                            }
                                            if (i == ZenvoNor.Provider.Properties.Settings.Default.StorageRetryCount)
                                            {
                                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, Resources.ErrorStorageConnectionIsRetryOver));
                                                throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, Resources.ErrorStorageConnectionIsRetryOver));
                                            }
                                            // When the LD set reports a name other than the
                                            // controller's, that name is kept so the confirm phase
                                            // can check it and the controller record can be
                                            // renamed to it.
                                            if (dci.Name != ldset.Name)
                                            {
                                                assignControlResult.NewLDSetName = ldset.Name;
                                            }
                                        }
                                        finally
                                        {
                                            if (bLocked)
                                            {
                                                Monitor.Exit(SeldaTorProviderMutex.adddel);
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    diskArray.ReleaseApiInfo();
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, ZenvoNor.Provider.Resources.TraceBELDERENLockRelease);
                                }
                            }
                        }
                    }
                    catch (belderenException e)
                    {
                        SeldaTorProviderBase.BelderenErrorCodeCheck(Manager, e.BelderenErrorCode);
                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, string.Format(ibError.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode, e.BelderenApi, e.Resource)));
                        throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, string.Format(ibError.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode, e.BelderenApi, e.Resource)));
                    }

                    // Confirm
                    bool bLocked2 = false;
                    try
                    {
                        Monitor.Enter(SeldaTorProviderMutex.collect, ref bLocked2);

                        bool bConfirmed = true;
                        // Retry count and wait in seconds come from the registry, with defaults of
                        // 45 and 4, and the wait is turned into ms. With the defaults there are at
                        // most 45 polls and 44 sleeps of 4000 ms, about 176 s, because the last
                        // poll breaks before sleeping.
                        int ConfirmRetryCount = SeldaTorProviderBase.GetNumberFromRegistry(@"AddStorageConfirmRetryCount", 45);
                        int ConfirmWaitTime = SeldaTorProviderBase.GetNumberFromRegistry(@"AddStorageConfirmWaitTime", 4) * 1000;

                        for (int i = 0; i < ConfirmRetryCount; i++)
                        {
                            try
                            {
                                // Reset on each poll. The confirmation flags on the results
                                // persist, so a name or LUN confirmed in an earlier poll is not
                                // checked again, and the loop breaks early only when every result
                                // is confirmed in the same pass.
                                bConfirmed = true;
                                foreach (AssignControlResult result in assignControlResults)
                                {
                                    Wrapper.DiskArray DA = Wrapper.DiskArray.FromSubsystemId(int.Parse(result.DA.Number));
                                    LDSet ldset = DA.GetLDSet(result.DC.Number);

                                    // LDSetName Check
                                    if (!result.IsLDSetNameConfirmed)
                                    {
                                        // No recorded new name means nothing was renamed, so the
                                        // name counts as confirmed at once; otherwise the LD set
                                        // must report exactly that name.
                                        if (result.NewLDSetName == null || (result.NewLDSetName != null && result.NewLDSetName.Equals(ldset.Name)))
                                        {
                                            result.IsLDSetNameConfirmed = true;
                                        }
                                    }

                                    // LDSet / DiskVolume Add Confirm
                                    if (!result.IsAllDiskConfirmed())
                                    {
                                        LD[] lds = ldset.GetLDSetLDAll();
                                        foreach (int lun in result.LUList.Keys)
                                        {
                                            if (!result.LUList[lun].IsConfirmed)
                                            {
                                                foreach (LD ld in lds)
                                                {
                                                    // A LUN counts as confirmed only when the LD set
                                                    // holds an LD at that LUN whose LdNum equals the
                                                    // volume's Number, the same number that was sent to
                                                    // AddLD in column 0.
                                                    if (ld.Lun == lun && ld.LdNum == result.LUList[lun].Volume.Number)
                                                    {
                                                            result.LUList[lun].IsConfirmed = true;
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Any result still unconfirmed leaves bConfirmed false for
                                    // this pass.
                                    bConfirmed &= (result.IsLDSetNameConfirmed & result.IsAllDiskConfirmed());
                                }
                                if (bConfirmed)
                                {
                                    break;
                                }
                            }
                            catch (belderenException e)
                            {
                                bConfirmed = false;
                                // Error codes -4 and -36 only fail this pass, and the poll is
                                // retried after the wait; any other array error aborts before
                                // anything is written or committed.
                                if (e.BelderenErrorCode != -4 && e.BelderenErrorCode != -36)
                                {
                                    SeldaTorProviderBase.BelderenErrorCodeCheck(Manager, e.BelderenErrorCode);
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(ibError.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode, e.BelderenApi, e.Resource));
                                    throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, string.Format(ibError.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode, e.BelderenApi, e.Resource)));
                                }
                            }
                            // The last poll breaks here without sleeping, so no time is spent
                            // after the final check.
                            if (i + 1 >= ConfirmRetryCount)
                            {
                                break;
                            }
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, "The result has been not confirmed yet.");
                            Thread.Sleep(ConfirmWaitTime);
                        }

                        // Database writes use only what was confirmed. A controller is renamed
                        // only when its new LD set name was seen. A volume relation is added only
                        // for a confirmed LUN that is not already recorded. Unconfirmed volumes
                        // are only logged.
                        foreach (AssignControlResult result in assignControlResults)
                        {
                            if (result.NewLDSetName != null)
                            {
                                if (result.IsLDSetNameConfirmed)
                                {
                                    DiskController diskController = dcDao.Read(result.DC.Identifier);
                                    diskController.Name = result.NewLDSetName;
                                    dcDao.Update(diskController);
                                }
                            }
                            foreach (KeyValuePair<int, AccessControlResult.ConnectedDiskVolume> vlunpair in result.LUList)
                            {
                                if (false == vlunpair.Value.IsConfirmed)
                                {
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, string.Format("Could not be confirmed the connect DiskVolume({0}):LUN({1}) in DiskController({2})", vlunpair.Value.Volume.Name, vlunpair.Key, result.DC.Name));
                                    continue;
                                }

                                if (!SeldaTorProviderBase.IsDiskVolumeRelation(vlunpair.Value.Volume, result.DC, vlunpair.Key, tran))
                                {
                                    dvDao.Connect(result.DC, vlunpair.Value.Volume, vlunpair.Key);
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, string.Format(Resources.TraceConnectedDiskVolumeWithLun, vlunpair.Value.Volume.Name, result.DC.Name, vlunpair.Key));
                                }
                                else
                                {
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, string.Format(Resources.TraceAlreadyConnectedDiskVolume, vlunpair.Value.Volume.Name, result.DC.Name));
                                }
                            }
                        }
                        // The commit also happens when polling ran out, keeping the confirmed
                        // part, and the timeout is then reported as a warning event instead of an
                        // exception.
                        tran.Commit();

                        if (false == bConfirmed)
                        {
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,DLevel.WARNING,Resources.WarningConfirmTimeoutAccessControl);
                            NotifyMessage(EventHistoryLevel.WARN, Resources.WarningConfirmTimeoutAccessControl, new object[0]);
                        }

                    }
                    finally
                    {
                        if (bLocked2)
                        {
                            Monitor.Exit(SeldaTorProviderMutex.collect);
                        }
                    }
                }

                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, string.Format(Resources.TraceAddStorage, Resources.End));
            }
            catch (Exception e)
            {
                throw ParseException(Name, e);
            }
        }
    }
}

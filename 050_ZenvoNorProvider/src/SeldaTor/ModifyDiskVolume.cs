/*
 * Changes a disk volume's name, and optionally its disk type, on a storage array, then writes the
 * new name into the configuration database. Worker validates the profile, reads the array record,
 * and returns early when nothing would change. Otherwise it takes the array's API lock with
 * retries, modifies the drive with retries under the adddel mutex, and releases the lock. It then
 * polls the drive list under the collect mutex until the change shows up. Only a confirmed change
 * updates the volume record and commits; a timeout sends a notification instead of failing. The
 * constructor's fromBindFlag chooses direct GetLD lookup and turns off the name-only skip.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider.SeldaTor.Wrapper;
using ZenvoNor.Provider.SeldaTor;
using ZenvoNor.Provider.Properties;
using Manager = ZenvoNor.Model.Manager;
using StorageProfile = ZenvoNor.Model.StorageProfile;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// DiskVolume modify provider.
    /// </summary>
    public class ModifyDiskVolume : SeldaTorProviderBase, IModifyDiskVolume
    {
        #region Private Member
        /// <summary>
        /// Storage Profile
        /// </summary>
        private StorageProfile storageProfile;
        /// <summary>
        /// DiskVolumeName Modify Flag
        /// true is Modify By DiskVolumeName
        /// false is Modify
        /// </summary>
        private bool fromBindFlag;
        /// <summary>
        /// enum beldeRen_ERR_CODE
        /// </summary>
        enum beldeRen_ERR_CODE
        {
            #region enum Member
            /// <summary>
            /// beldeRen SM not ready
            /// </summary>
            iSMSM_NOTREADY = -3,
            /// <summary>
            /// beldeRen server not ready
            /// </summary>
            iSMSM_SVR_NOTREADY = -11,
            #endregion
        }
        /// <summary>
        /// storageProfile.DiskType & (DiskType)DiskType.ValidMask
        /// </summary>
        private DiskType maskedDiskType;
        #endregion
        #region Public Member
        /// <summary>
        /// Storage Profile
        /// </summary>
        public StorageProfile StorageProfile
        {
            get
            {
                return storageProfile;
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ModifyDiskVolume(Manager manager, StorageProfile storageProfile)
            :
            base(manager, false)
        {
            this.storageProfile = storageProfile;
            // The type is masked once here. Every later comparison (both skip checks,
            // ValidateParamter and the confirmation loop) uses this masked value, while ModifyLD
            // is given the unmasked storageProfile.DiskType.
            maskedDiskType = storageProfile.DiskType & (DiskType)DiskType.ValidMask;
        }
        /// <summary>
        /// Constructor for Modify DiskVolume by DiskVolumeName
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="storageProfile"></param>
        /// <param name="fromBindFlag"></param>
        public ModifyDiskVolume(Manager manager, StorageProfile storageProfile, bool fromBindFlag)
            :
            base(manager,false)
        {
            // The two-argument constructor leaves fromBindFlag false. Passing true here makes
            // Worker look the drive up with GetLD instead of scanning GetLDAll, and makes it never
            // take the name-only skip.
            this.fromBindFlag = fromBindFlag;
            this.storageProfile = storageProfile;
            maskedDiskType = storageProfile.DiskType & (DiskType)DiskType.ValidMask;
        }
        #endregion
        #region Private Method
        /// <summary>
        /// Worker
        /// </summary>
        protected override void Worker()
        {
            // ibError turns an error code into a message format. That format is filled with the
            // code, API and resource in the lock retry loop, the modify retry loop and the outer
            // belderenException handler.
            SeldaTorProviderIBError ibError;
            try
            {
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceModifyDiskVolume, Resources.Start));

                ibError = new SeldaTorProviderIBError();

                // All work runs inside one transaction. transaction.Commit is called only after
                // the change is confirmed on the array and the volume record is updated, so the
                // early skips, the confirm timeout and every thrown error return without
                // committing.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // The three DAOs come from the same transaction, so the Read, Enumerate and
                    // Update calls below all belong to it.
                    ConfigurationManagement.Dao.DiskArray diskArrayDao = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
                    ConfigurationManagement.Dao.DiskController diskControllerDao = transaction.GetDao<ConfigurationManagement.Dao.DiskController>();
                    ConfigurationManagement.Dao.DiskVolume diskVolumeDao = transaction.GetDao<ConfigurationManagement.Dao.DiskVolume>();
                    try
                    {
                        // Validate All Parameter
                        ValidateParamter();

                        // Get DiskArray
                        Model.DiskArray diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
                        // ValidateParamter has already run, so a bad profile fails before the
                        // array is looked up. A TargetGuid with no matching record fails here,
                        // before any array call is made.
                        if (diskArray == null)
                        {
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, Resources.ErrorNotExistDiskArray);
                            throw new OperationException(Resources.ErrorNotExistDiskArray);
                        }
                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceDiskArrayIsProcessing, diskArray.Name));

                        // Get SotrageWrapper
                        Wrapper.DiskArray diskArrayWrapper = Wrapper.DiskArray.FromSubsystemId(int.Parse(diskArray.Number));

                        // The wrapper above is built from the array's Number parsed with
                        // int.Parse. A non-numeric Number throws FormatException, which reaches
                        // ParseException through the outer catch. Once the wrapper exists, the
                        // manager's connection is marked Normal.
                        SeldaTorProviderBase.ManagerStateUpdate(Manager, ZenvoNor.ConnectionStatus.Normal);

                        // Skip Modify No change.
                        if (false == fromBindFlag &&
                            maskedDiskType == DiskType.NONE &&
                            storageProfile.Name == storageProfile.ExtendedParameters["OldVolumeName"])
                        {
                            // This skip applies only to a name-only request (masked type NONE)
                            // that is not from bind and whose Name equals
                            // ExtendedParameters["OldVolumeName"]. For example, with Name "vol01"
                            // and OldVolumeName "vol01", Worker returns before any lock is taken
                            // and logs its own end trace.
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, "The process skipped. (The Name is not changed.)");
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceModifyDiskVolume, Resources.End));
                            return;
                        }

                        // Skip FC-Logical Drive Modify No change.
                        if (maskedDiskType != DiskType.NONE)
                        {
                            // When a type is requested, the drive list is read without the API
                            // lock. Worker returns if the drive already has both the requested
                            // name and the masked type. If the number is not found, ldInfo is null
                            // and the flow continues, so the locked lookup below reports the
                            // missing volume.
                            LD[] ldAll = diskArrayWrapper.GetLDAll();

                            LD ldInfo = SeldaTorProviderBase.GetLDByNumber(ldAll, storageProfile.Number);

                            // check "Name" & "DiskType in storageProfile for all DiskType
                            if (ldInfo != null &&
                                (ldInfo.Name == storageProfile.Name) &&
                                (ldInfo.Type == maskedDiskType))
                            {
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, "The process skipped. (The Name is not changed.)");
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceModifyDiskVolume, Resources.End));
                                return;
                            }
                        }

                        // Get beldeRen Info
                        string apiInfo = null;
                        // iLoop is shared by three loops. Each loop resets it to 0, and each
                        // post-loop check compares it only with that loop's own bound.
                        int iLoop;
                        // The belderen lock is taken with retries. If every attempt fails, iLoop ends
                        // equal to StorageRetryCount, and that is what the check after the loop
                        // tests; a break leaves it lower.
                        for (iLoop = 0; iLoop < ZenvoNor.Provider.Properties.Settings.Default.StorageRetryCount; iLoop++)
                        {
                            try
                            {
                                // GetApiInfo takes the API lock and returns a string that is only
                                // logged. ReleaseApiInfo in the finally below gives the lock back.
                                apiInfo = diskArrayWrapper.GetApiInfo();
                            }
                            catch (belderenException belderen)
                            {
                                // BelderenErrorCodeCheck is called before the sleep so the manager's
                                // connection state shows the failure while the retries go on.
                                Provider.SeldaTor.SeldaTorProviderBase.BelderenErrorCodeCheck(Manager, belderen.BelderenErrorCode);
                                // Sleep retryWaitTime.
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(ibError.GetMessage(belderen.BelderenErrorCode), belderen.BelderenErrorCode, belderen.BelderenApi, belderen.Resource));
                                // The sleep comes before continue, so a failure on the last
                                // attempt also waits. For example, with StorageRetryCount 3 and
                                // every call failing, there are three calls and three sleeps, then
                                // iLoop is 3 and the IsNotConnectedIB error is thrown.
                                System.Threading.Thread.Sleep(ZenvoNor.Provider.Properties.Settings.Default.StorageWaitTime);
                                continue;
                            }
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceBELDERENLockGet, apiInfo));
                            break;
                        }
                        if (iLoop == ZenvoNor.Provider.Properties.Settings.Default.StorageRetryCount)
                        {
                            // Only belderenException is retried in the loop above. Any other
                            // exception from GetApiInfo leaves the loop at once, before the
                            // try/finally that releases the lock.
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, Resources.IsNotConnectedIB));
                            throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, Resources.IsNotConnectedIB));
                        }

                        // The finally always releases the belderen lock taken by GetApiInfo, also when
                        // the volume is missing or the modify runs out of retries.
                        try
                        {
                            SeldaTorProviderBase.ManagerStateUpdate(Manager, ZenvoNor.ConnectionStatus.Normal);

                            // Holding SeldaTorProviderMutex.adddel keeps the lookup and the modify
                            // from interleaving with any other code that locks the same object.
                            // The API lock is already held at this point.
                            lock (SeldaTorProviderMutex.adddel)
                            {
                                LD ldInfo;
                                // The default path scans GetLDAll by number and throws
                                // OperationException when the volume is absent. The bind path asks
                                // GetLD for the number directly and logs without a name.
                                if (fromBindFlag == false)
                                {
                                    LD[] ldAll = diskArrayWrapper.GetLDAll();
                                    // Get ID from Storage Profile
                                    ldInfo = SeldaTorProviderBase.GetLDByNumber(ldAll, storageProfile.Number);
                                    if (ldInfo == null)
                                    {
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.ErrorNotExistDiskVolumeForModify, storageProfile.Number));
                                        throw new OperationException(string.Format(Resources.ErrorNotExistDiskVolumeForModify, storageProfile.Number));
                                    }

                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceDiskVolumeForModify, ldInfo.Name, ldInfo.LdNum, ldInfo.PlatformType));
                                }
                                else
                                {
                                    // Nothing is checked between the GetLD call and the log line,
                                    // which reads ldInfo.LdNum and ldInfo.PlatformType.
                                    ldInfo = diskArrayWrapper.GetLD(storageProfile.Number);
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceDiskVolumeForModifyWithoutName, ldInfo.LdNum, ldInfo.PlatformType));
                                }

                                // Modify
                                DiskType diskType = GetDefaultDiskTypeFromRegistry();
                                // ModifyLD receives the requested name, the unmasked requested
                                // type and the default type read by
                                // GetDefaultDiskTypeFromRegistry. The retry count and wait match
                                // the lock loop, and only belderenException is retried.
                                for (iLoop = 0; iLoop < ZenvoNor.Provider.Properties.Settings.Default.StorageRetryCount; iLoop++)
                                {
                                    try
                                    {
                                        ldInfo.ModifyLD(storageProfile.Name, storageProfile.DiskType, diskType);
                                    }
                                    catch (belderenException belderen)
                                    {
                                        // The two codes named in beldeRen_ERR_CODE are the only
                                        // ones that move the manager to Suspend. Other codes leave
                                        // its state as it was, and a later successful attempt sets
                                        // it back to Normal.
                                        if (belderen.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_NOTREADY ||
                                           belderen.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_SVR_NOTREADY)
                                        {
                                            // iSMサーバが再起動している場合は、OSが停止中とみなす
                                            SeldaTorProviderBase.ManagerStateUpdate(Manager, ZenvoNor.ConnectionStatus.Suspend);
                                        }
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                                            string.Format(Resources.ErroriSMOperationFailed, string.Format(ibError.GetMessage(belderen.BelderenErrorCode), belderen.BelderenErrorCode, belderen.BelderenApi, belderen.Resource)));
                                        // Sleep retryWaitTime.
                                        System.Threading.Thread.Sleep(ZenvoNor.Provider.Properties.Settings.Default.StorageWaitTime);
                                        continue;
                                    }
                                    SeldaTorProviderBase.ManagerStateUpdate(Manager, ZenvoNor.ConnectionStatus.Normal);
                                    break;
                                }
                                // iLoop equals the count only if every ModifyLD attempt threw.
                                // This throw happens inside the lock and the try, so the finally
                                // still releases the API lock first.
                                if (iLoop == ZenvoNor.Provider.Properties.Settings.Default.StorageRetryCount)
                                {
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, Resources.ErrorDiskVolumeModifyIsRetryOver));
                                    throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, Resources.ErrorDiskVolumeModifyIsRetryOver));
                                }
                            }
                        }
                        finally
                        {
                            diskArrayWrapper.ReleaseApiInfo();
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, Resources.TraceBELDERENLockRelease);
                        }

                        // Confirmation starts only after the API lock is released, and it runs
                        // under the separate collect mutex. Both values come from the registry
                        // with defaults of 45 attempts and 4 seconds, and the wait is converted to
                        // milliseconds. With the defaults there are at most 45 reads and 44 sleeps
                        // of 4000 ms.
                        lock (SeldaTorProviderMutex.collect)
                        {
                            int collectRetryCount = SeldaTorProviderBase.GetNumberFromRegistry("ModifyDiskVolumeConfirmRetryCount",
                                                                                 45);
                            int retryWaitTime = SeldaTorProviderBase.GetNumberFromRegistry("ModifyDiskVolumeConfirmWaitTime",
                                                                                 4) * 1000;
                            bool modifyConfirmed = false;
                            LD confirmLdInfo = null;
                            for (iLoop = 0; iLoop < collectRetryCount; iLoop++)
                            {
                                // GetLDAll
                                // 戻り値が -4 or -36 以外の場合はエクセプションを返します
                                try
                                {
                                    // When GetLDAll throws with code -4 or -36, the catch below
                                    // swallows it and the attempt counts as unconfirmed. Any other
                                    // code is rethrown to the outer belderenException handler,
                                    // which aborts without committing.
                                    LD[] ldAll = diskArrayWrapper.GetLDAll();
                                    confirmLdInfo = SeldaTorProviderBase.GetLDByNumber(ldAll, storageProfile.Number);
                                    // A volume missing during confirmation throws
                                    // OperationException. The inner catch handles only
                                    // belderenException, so this is not retried and ends the
                                    // operation through ParseException.
                                    if (confirmLdInfo == null)
                                    {
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.ErrorNotExistDiskVolumeForModify, storageProfile.Number));
                                        throw new OperationException(string.Format(Resources.ErrorNotExistDiskVolumeForModify, storageProfile.Number));
                                    }

                                    bool notifyVolumeType;
                                    // A name-only request is confirmed when the name matches. A
                                    // typed request also needs the drive's type to equal the
                                    // masked type. For example, a request for "vol02" as FC_RAID6
                                    // that still shows "vol02" as FC_RAID5 stays unconfirmed, and
                                    // polling continues.
                                    if ((maskedDiskType == DiskType.NONE) &&
                                        (confirmLdInfo.Name == storageProfile.Name))
                                        notifyVolumeType = true;
                                    else if ((maskedDiskType != DiskType.NONE) &&
                                             (confirmLdInfo.Name == storageProfile.Name) &&
                                             (confirmLdInfo.Type == maskedDiskType))
                                        notifyVolumeType = true;
                                    else
                                        notifyVolumeType = false;
                                    if (notifyVolumeType)
                                    {
                                        // 確認出来た場合
                                        modifyConfirmed = true;
                                        break;
                                    }

                                }
                                catch (belderenException execiSMLive)
                                {
                                    // 戻り値が -4 or -36 (処理中) 以外の場合エクセプション
                                    if (execiSMLive.BelderenErrorCode != -4 &&
                                        execiSMLive.BelderenErrorCode != -36)
                                        throw;
                                }

                                // 最終リトライでは待つ必要がない
                                if ((iLoop + 1) >= collectRetryCount)
                                    break;

                                // The final attempt breaks before this log and sleep, so sleeps
                                // are always one fewer than attempts. The name and type print as
                                // empty when the read failed and confirmLdInfo is still null.
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format("volume[{0}] name({1}) or type({2}) has not been changed yet.", 
                                        storageProfile.Number,
                                        confirmLdInfo != null ? confirmLdInfo.Name : "",
                                        confirmLdInfo != null ? confirmLdInfo.Type.ToString() : ""));
                                System.Threading.Thread.Sleep(retryWaitTime);
                            }

                            // 確認出来た場合
                            if (modifyConfirmed)
                            {
                                // Update To Cmdb
                                List<Model.DiskVolume> diskVolumes = new List<Model.DiskVolume>(diskVolumeDao.Enumerate(diskArray));

                                // The record is found by the same volume number among the array's
                                // volumes in the database. Only Name is written back; the type is
                                // not stored. If no record matches, the retry-over error is thrown
                                // and the transaction is not committed.
                                Model.DiskVolume diskVolume = SeldaTorProviderBase.GetLDByNumber(diskVolumes, storageProfile.Number);
                                if (diskVolume != null)
                                {
                                    diskVolume.Name = storageProfile.Name;
                                    diskVolumeDao.Update(diskVolume);
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
                                        string.Format(Resources.TraceDiskVolumeModified, diskVolume.Name, confirmLdInfo.PlatformType));
                                }
                                else
                                {
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                                        string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, Resources.ErrorDiskVolumeModifyIsRetryOver));
                                    throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, Resources.ErrorDiskVolumeModifyIsRetryOver));
                                }

                                // This is the only Commit in Worker. It is reached only when the
                                // change was seen on the array and the volume record was updated.
                                transaction.Commit();
                            }
                            else
                            {
                                // リトライオーバーだがエラーにはできない                       
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN,
                                    string.Format("RetryOut:volume[{0}] name has not been changed yet.", storageProfile.Number));
                                // On timeout, Worker logs a warning and raises a Notify-level
                                // event with the volume number. It does not commit and does not
                                // throw, so it returns normally with the database unchanged.
                                NotifyMessage(EventHistoryLevel.Notify,
                                              Resources.WarningConfirmTimeoutModifyDiskVolume,
                                              storageProfile.Number);
                            }
                        }
                    }
                    catch (belderenException belderen)
                    {
                        // This handler catches belderenException that escapes from the skip check,
                        // GetLD, GetLDAll lookups or the confirmation rethrow. It lets
                        // BelderenErrorCodeCheck update the manager state, then wraps the error in
                        // OperationException, which the outer catch passes on again.
                        Provider.SeldaTor.SeldaTorProviderBase.BelderenErrorCodeCheck(Manager, belderen.BelderenErrorCode);
                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, string.Format(ibError.GetMessage(belderen.BelderenErrorCode), belderen.BelderenErrorCode, belderen.BelderenApi, belderen.Resource)));
                        throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, string.Format(ibError.GetMessage(belderen.BelderenErrorCode), belderen.BelderenErrorCode, belderen.BelderenApi, belderen.Resource)));
                    }
                }
                // The end trace here is logged after confirmation or timeout. The two early skips
                // return before this line and log their own end trace.
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceModifyDiskVolume, Resources.End));
            }
            catch (Exception e)
            {
                // Every exception, including the OperationExceptions thrown above, is passed to
                // ParseException with the provider's Name, and its result is what gets thrown.
                throw ParseException(Name, e);
            }
        }
        /// <summary>
        /// Validate All Parameter
        /// </summary>
        private void ValidateParamter()
        {
            // Validate DiskVolumeNumber
            if (0 > storageProfile.Number)
            {
                // Only a negative number is rejected; zero is accepted as a volume number.
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorIllegalParameter, "DiskVolumeNumber"));
                throw new OperationException(string.Format(Resources.ErrorIllegalParameter, "DiskVolumeNumber"));
            }
            // Validate DiskVolumeName
            if (storageProfile.Name == null)
            {
                // Only a null Name is rejected here. The name is not checked for length or
                // content.
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorIllegalParameter, "DiskVolumeName"));
                throw new OperationException(string.Format(Resources.ErrorIllegalParameter, "DiskVolumeName"));
            }
            // Validate Type
            if (((int)DiskType.FC_RAID5 != (int)maskedDiskType) &&
                ((int)DiskType.FC_RAID6 != (int)maskedDiskType) && 
                ((int)DiskType.FC_RAID10 != (int)maskedDiskType) && 
                (maskedDiskType != DiskType.NONE))
            {
                // The masked type must be NONE or one of FC_RAID5, FC_RAID6 or FC_RAID10, compared
                // as ints. For example, a masked FC_RAID10 passes, while any other non-NONE value
                // throws with "Type" before the array is read.
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorIllegalParameter, "Type"));
                throw new OperationException(string.Format(Resources.ErrorIllegalParameter, "Type"));
            }
        }
        #endregion
    }
}

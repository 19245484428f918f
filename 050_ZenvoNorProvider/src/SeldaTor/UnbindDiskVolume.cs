/*
 * Removes one disk volume from a disk array and then updates the configuration database to match.
 * Worker finds the array record by the profile's TargetGuid, opens the array through the wrapper,
 * and gets API info with retries. It then unbinds the volume under the adddel lock and releases
 * the API info in a finally block. Next it polls the array under the collect lock until the volume
 * number is no longer listed, and only then deletes the volume record, refreshes the owning pool's
 * usage and commits. Failures become OperationException and pass through ParseException, but a
 * volume that never disappears only raises a warning notification.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider.SeldaTor.Wrapper;
using ZenvoNor.Model;
using System.Collections.Generic;
using System.Reflection;
using ZenvoNor.Provider.Properties;
using Manager = ZenvoNor.Model.Manager;
using StorageProfile = ZenvoNor.Model.StorageProfile;

using EachStorageCapabilityType = ZenvoNor.StorageCapability;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// Each instance carries one StorageProfile, fixed at construction, and Worker reads its Number
    /// and TargetGuid, so both must be set before the worker runs.
    /// </summary>
    public class UnbindDiskVolume : SeldaTorProviderBase, IUnbindDiskVolume
    {
        #region private property


        /// <summary>
        /// Assigned only by the constructor and never replaced; a null profile surfaces as a
        /// NullReferenceException on the first member access in Worker, which the outer catch hands
        /// to ParseException.
        /// </summary>
        private StorageProfile storageProfile = null;

        #endregion
        #region property


        /// <summary>
        /// Gets information about the disk volume to unbind
        /// </summary>
        public StorageProfile StorageProfile
        {
            // Returns the same instance that was passed to the constructor, not a copy.
            get { return storageProfile; }
        }


        #endregion
        #region constructor

        /// <summary>
        /// Instantiates a new instance of UnbindDiskVolume
        /// </summary>
        /// <param name="manager">manager info</param>
        /// <param name="storageProfile">disk volume info</param>
        public UnbindDiskVolume(Manager manager, StorageProfile storageProfile) : base(manager, false)
        {
            // No null or range check happens here; the volume number is checked later by
            // ValidateParamter, when Worker runs.
            this.storageProfile = storageProfile;
        }


        #endregion
        #region override

        /// <summary>
        /// Executes the process worker.
        /// </summary>
        /// <exception cref="OperationException">
        /// </exception>
        protected override void Worker()
        {
            // Created once per run and used only to turn a BelderenErrorCode into a message
            // format, which is then filled with the code, the API name and the resource.
            SeldaTorProviderIBError ibError;
            ZenvoNor.ConfigurationManagement.Dao.DiskArray diskArrayDao;
            ZenvoNor.ConfigurationManagement.Dao.DiskVolume ldDao;
            // This try wraps everything, including disposal of the transaction, so any exception,
            // OperationException or not, leaves through ParseException at the bottom.
            try
            {
                // INVOKE LOG WRITE
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DETAIL, string.Format(Resources.TraceUnbindDiskVolume, Resources.Start));

                ibError = new SeldaTorProviderIBError();
                // All database reads and writes below share this one transaction; Commit is called
                // only on the path where the array no longer lists the volume, and the using block
                // disposes the transaction on every path.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // DAO FETCH BEGIN
                    diskArrayDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();
                    // Used only after the array confirms the volume is gone, to find and delete
                    // its record within the same transaction.
                    ldDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
                    // DAO FETCH END

                    try
                    {
                        // PARAMETER CHECK
                        ValidateParamter();

                        // CHECK IF YOU HAVE STORAGE IN THE CMDB
                        ZenvoNor.Model.DiskArray diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
                        // The array record must exist before anything is sent to the array,
                        // because its Number selects the subsystem and the record itself is the
                        // key for enumerating volumes later.
                        if (null == diskArray)
                        {
                            //INVOKE LOG WRITE
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.FAULT, Resources.ErrorNotExistDiskArray);

                            // Thrown inside the inner try, but it is not a belderenException, so
                            // it skips the inner handler and reaches ParseException directly.
                            throw new OperationException(Resources.ErrorNotExistDiskArray);
                        }

                        //INVOKE LOG WRITE
                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DETAIL,
                            string.Format(Resources.TraceDiskArrayIsProcessing, diskArray.Name));


                        // The record's Number is parsed as an int to pick the subsystem; a
                        // non-numeric value throws FormatException here, which also ends at
                        // ParseException.
                        Wrapper.DiskArray array = Wrapper.DiskArray.FromSubsystemId(Int32.Parse(diskArray.Number));

                        // Get apiInfo
                        string apiInfo = null;
                        // Declared outside the loop so the count can be compared after the loop
                        // ends; the unbind loop below reuses the same variable, starting again
                        // from zero.
                        int retryCount;
                        for (retryCount = 0;
                            retryCount < Settings.Default.StorageRetryCount;
                            retryCount++)
                        {
                            // An belderenException here only counts as a failed attempt and is followed
                            // by a wait. BelderenErrorCodeCheck gets the chance to update manager state
                            // first.
                            try
                            {
                                // GetApiInfo
                                apiInfo = array.GetApiInfo();
                            }
                            catch (belderenException beldeRenException)
                            {
                                //Check of management state
                                SeldaTorProviderBase.BelderenErrorCodeCheck(Manager, beldeRenException.BelderenErrorCode);

                                // INVOKE LOG WRITE
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.FAULT,
                                    string.Format(ibError.GetMessage(beldeRenException.BelderenErrorCode), beldeRenException.BelderenErrorCode, beldeRenException.BelderenApi, beldeRenException.Resource));

                                //Wait
                                System.Threading.Thread.Sleep(Settings.Default.StorageWaitTime);
                                // Skips the success log and the break, so the loop increment
                                // counts this as one used attempt.
                                continue;
                            }

                            // INVOKE LOG WRITE
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DETAIL,
                                string.Format(Resources.TraceBELDERENLockGet, apiInfo));

                            // Leaves as soon as API info is obtained, so retryCount stays below
                            // StorageRetryCount and the check below passes.
                            break;
                        }

                        // The count reaches StorageRetryCount only when every attempt failed.
                        // Example: with a setting of 3 and three failures, retryCount ends at 3
                        // and this throws; with a setting of 0 the loop never runs and this throws
                        // at once, without any call to the array.
                        if (Settings.Default.StorageRetryCount == retryCount)
                        {
                            // INVOKE LOG WRITE
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.FAULT, string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, Resources.IsNotConnectedIB));

                            // EXCEPTION COMPLETE
                            throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, Resources.IsNotConnectedIB));
                        }

                        // This try starts only after API info was obtained. Its finally releases
                        // that API info whether the unbind succeeds, runs out of retries or
                        // throws.
                        try
                        {
                            // API info was obtained, so the manager is marked connected before the
                            // unbind is tried.
                            ManagerStateUpdate(Manager, ConnectionStatus.CONNECT);

                            // adddel serialises this unbind with any other code that locks the
                            // same object; the lock is held across all attempts and their sleeps.
                            lock (SeldaTorProviderMutex.adddel)
                            {
                                for (retryCount = 0;
                                        retryCount < Settings.Default.StorageRetryCount;
                                        retryCount++)
                                {
                                    try
                                    {
                                        // Any exception other than belderenException leaves the loop
                                        // and the lock, and is still followed by ReleaseApiInfo in
                                        // the finally.
                                        array.UnbindLD(storageProfile.Number);
                                    }
                                    catch (belderenException beldeRenException)
                                    {
                                        // These two codes end the operation at once, with no
                                        // further attempts; the OperationException thrown here
                                        // still passes through the finally that releases the API
                                        // info.
                                        if ((int)beldeRen_ERR_CODE.iSMSM_VSPAR_FORBIDDEN == beldeRenException.BelderenErrorCode ||
                                           (int)beldeRen_ERR_CODE.iSMSM_VSPAR_ERR == beldeRenException.BelderenErrorCode)
                                        {
                                            // INVOKE LOG WRITE
                                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.FAULT,
                                                string.Format(Resources.ErroriSMOperationFailedTraceEnd,
                                                    Resources.End,
                                                    string.Format(ibError.GetMessage(beldeRenException.BelderenErrorCode), beldeRenException.BelderenErrorCode, beldeRenException.BelderenApi, beldeRenException.Resource)));

                                            // EXCEPTION COMPLETE
                                            throw new OperationException(string.Format(Resources.ErroriSMOperationFailed,
                                                string.Format(ibError.GetMessage(beldeRenException.BelderenErrorCode), beldeRenException.BelderenErrorCode, beldeRenException.BelderenApi, beldeRenException.Resource)));
                                        }

                                        // Not-ready codes only change the manager state to
                                        // COMM_ERR; the attempt is then logged and followed by a
                                        // wait and a retry, like any other array error.
                                        if ((int)beldeRen_ERR_CODE.iSMSM_NOTREADY == beldeRenException.BelderenErrorCode ||
                                           (int)beldeRen_ERR_CODE.iSMSM_SVR_NOTREADY == beldeRenException.BelderenErrorCode)
                                        {
                                            // Manager state : Temporarily incommunicable
                                            SeldaTorProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.COMM_ERR);
                                        }

                                        // INVOKE LOG WRITE
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.FAULT,
                                            string.Format(Resources.ErroriSMOperationFailed,
                                         string.Format(ibError.GetMessage(beldeRenException.BelderenErrorCode), beldeRenException.BelderenErrorCode, beldeRenException.BelderenApi, beldeRenException.Resource)));
                                        //Wait
                                        System.Threading.Thread.Sleep(Settings.Default.StorageWaitTime);
                                        // Every belderenException other than the two
                                        // immediate-failure codes ends here, costing one attempt
                                        // and one StorageWaitTime sleep.
                                        continue;
                                    }

                                      //Manager state : Communicating normally
                                    SeldaTorProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.CONNECT);
                                    // Reached only when UnbindLD returned without throwing;
                                    // setting CONNECT here also replaces a COMM_ERR set by an
                                    // earlier attempt.
                                    break;
                                }

                                // This is the same exhaustion test as after the acquisition loop.
                                // Example: with StorageRetryCount 5 and five retriable errors in a
                                // row, retryCount ends at 5 and the retry-over error is thrown
                                // while still inside the lock.
                                if (Settings.Default.StorageRetryCount == retryCount)
                                {
                                    // INVOKE LOG WRITE
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.FAULT,
                                        string.Format(Resources.ErroriSMOperationFailedTraceEnd,
                                        Resources.End, Resources.ErrorDiskVolumeDeleteIsRetryOver));

                                    // EXCEPTION COMPLETE
                                    throw new OperationException(string.Format(
                                        Resources.ErroriSMOperationFailed, Resources.ErrorDiskVolumeDeleteIsRetryOver));
                                }
                            }//lock adddel
                        }
                        finally
                        {
                            // RELEASE
                            array.ReleaseApiInfo();
                            // INVOKE LOG WRITE
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DETAIL, Resources.TraceBELDERENLockRelease);
                        }

                        // Confirmation runs after the API info was released and outside adddel,
                        // under the separate collect lock, which is held for the whole polling
                        // period.
                        lock (SeldaTorProviderMutex.collect)
                        {
                            // TOTAL RETRY COUNT &WAIT TIME
                            var unbindRetryCount = GetNumberFromRegistry("UnbindRetryCount", 45);
                            // Both values come from GetNumberFromRegistry, with defaults 45 and 4,
                            // and the wait is multiplied by 1000 to give milliseconds for
                            // Thread.Sleep. With the defaults, the loop polls up to 45 times with
                            // 4000 ms before each poll, so confirmation can take about 180
                            // seconds.
                            var waitTime = GetNumberFromRegistry("UnbindWaitTime", 4) * 1000;

                            // Stays false unless a poll finds the volume number absent, and it
                            // alone decides between updating the database and only warning.
                            bool notExist = false;
                            // A registry count of zero or less means no polling at all, so
                            // notExist stays false and the run ends with the timeout warning.
                            for (int index = 0; index < unbindRetryCount; index++)
                            {
                                try
                                {
                                    // The sleep comes before the query, so even the first check
                                    // waits the full interval after the unbind.
                                    System.Threading.Thread.Sleep(waitTime);
                                    LD[] lds = array.GetLDAll();
                                    // Searches the array's current volume list for the profile's
                                    // number; null means the array no longer has the volume.
                                    var selectedLd = GetLDByNumber(lds, storageProfile.Number);
                                    if (null == selectedLd)
                                    {
                                        notExist = true;
                                        // Breaking skips the "still exist" log below; every other
                                        // pass, including one whose error was tolerated, logs it
                                        // before the next attempt.
                                        break;
                                    }
                                }
                                catch (belderenException Ex)
                                {
                                    // Codes -4 and -36 are treated as transient during
                                    // confirmation: the attempt counts as used and polling goes
                                    // on. Any other array error ends the wait and reaches the
                                    // outer belderenException handler.
                                    if (-4 != Ex.BelderenErrorCode &&
                                       -36 != Ex.BelderenErrorCode)
                                        throw;
                                }

                                // INVOKE LOG WRITE
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DETAIL,
                                        string.Format("volume[{0}] still exist.",
                                            storageProfile.Number));
                            }
                            // Only this branch changes the database and commits, so the volume
                            // record is removed only after the array confirms the volume is gone.
                            if (true == notExist)
                            {
                                // Stays Guid.Empty when no record matches the number, which skips
                                // the pool update below.
                                Guid poolId = Guid.Empty;
                                // Copies the array's volume records into a list so GetLDByNumber
                                // can look up the record by the same volume number.
                                List<ZenvoNor.Model.DiskVolume> lds = new List<ZenvoNor.Model.DiskVolume>(ldDao.Enumerate(diskArray));
                                ZenvoNor.Model.DiskVolume ld = GetLDByNumber(lds, storageProfile.Number);
                                // A volume missing from both the array and the database is only
                                // logged as already deleted, and the transaction is still
                                // committed.
                                if (null != ld)
                                {
                                    // The pool id is captured before Delete, so the owning pool
                                    // can still be found after the record is removed.
                                    poolId = ld.StoragePoolId;
                                    ldDao.Delete(ld);

                                    // INVOKE LOG WRITE
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DETAIL,
                                        string.Format(Resources.TraceDiskVolumeUnbound, ld.Name, ld.Number));
                                }
                                else
                                {
                                    // INVOKE LOG WRITE
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DETAIL,
                                        string.Format(Resources.TraceAlreadyDeletedDiskVolume, storageProfile.Number));
                                }

                                //Update the use state of the pool in the CMDB
                                if (poolId != Guid.Empty)
                                {
                                    // Pool refresh failures are logged as warnings and swallowed,
                                    // so the volume deletion above is still committed even when
                                    // the pool cannot be read or updated.
                                    try
                                    {
                                        ZenvoNor.ConfigurationManagement.Dao.StoragePool storagePoolDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.StoragePool>();
                                        // Reads the pool record through the same transaction, so
                                        // its update is committed together with the volume
                                        // deletion.
                                        ZenvoNor.Model.StoragePool storagePool = storagePoolDao.Read(poolId);

                                        if (null == storagePool)   // Case that the storage pool is in the CMDB of target GUID is not. 
                                        {
                                            // INVOKE LOG WRITE
                                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN,
                                                string.Format("StoragePool is not exist in CMDB [{0}].", array.Name));
                                        }
                                        else
                                        {
                                            Pool[] poolAll = array.GetPoolAll();
                                            // The record's PoolId is converted to an int and
                                            // matched against the pools the array reports; a
                                            // non-numeric value makes Convert.ToInt32 throw, which
                                            // the catch below only logs.
                                            Pool pool = GetPoolByNumber(poolAll, Convert.ToInt32(storagePool.PoolId));
                                            // A pool missing on the array only skips the usage
                                            // update; the IOPS step below still runs, because it
                                            // depends only on the pool record.
                                            if (null == pool)
                                            {
                                                // INVOKE LOG WRITE
                                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN,
                                                    string.Format("StoragePool is not exist in beldeRen [{0}][{1}].", array.Name, storagePool.PoolId));
                                            }
                                            else
                                            {
                                                // INVOKE LOG WRITE
                                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE,
                                                    string.Format("Update StoragePool [{0}][{1}] usage[{2} -> {3}].",
                                                    array.Name,
                                                    storagePool.PoolId,
                                                    storagePool.Usage,
                                                    pool.Usage));

                                                // Update processing of storage pool
                                                UpdateStoragePool(storagePoolDao, storagePool, pool, diskArray.Identifier);
                                            }

                                            // If UsesCapability of DiskArray includes PerformanceGuarantee, Update processing of StoragePool IOPS
                                            if ((diskArray.UsesCapability & EachStorageCapabilityType.PerformanceGuarantee) == EachStorageCapabilityType.PerformanceGuarantee)
                                            {
                                                // Runs only when the array's UsesCapability flags
                                                // include PerformanceGuarantee, and passes a logger
                                                // that forwards each level, message and exception to
                                                // the provider log.
                                                StorageUtility.UpdateIOPS(transaction, diskArray, storagePool.Identifier, Guid.Empty, new Action<DLevel, string, Exception>(
                                                      (lvl, message, e) => SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, lvl, message, e)));
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Array errors get an extra log line with their formatted
                                        // message; every exception, of any type, is then logged
                                        // with its details and not rethrown.
                                        if (ex is belderenException)
                                        {
                                            belderenException Ex = (belderenException)ex;
                                            // INVOKE LOG WRITE
                                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN,
                                                    string.Format(Resources.ErroriSMOperationFailed,
                                                       string.Format(ibError.GetMessage(Ex.BelderenErrorCode), Ex.BelderenErrorCode, Ex.BelderenApi, Ex.Resource)));
                                        }
                                        // INVOKE LOG WRITE
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN,
                                                string.Format("StoragePool read failed [{0}].", array.Name), ex);

                                    }
                                }   

                                // Commits the transaction
                                transaction.Commit();
                            }
                            else
                            {
                                // INVOKE LOG WRITE
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN,
                                        string.Format("RetryOut:volume[{0}] still exist.",
                                            storageProfile.Number));

                                //notify
                                NotifyMessage(EventHistoryLevel.WARNING,
                                    Resources.WarningConfirmTimeoutUnbindDiskVolume,
                                    new object[]
                                    {
                                        storageProfile.Number
                                    });
                            }
                        }
                    }
                    catch (belderenException Ex)
                    {
                        //Check of management state
                        SeldaTorProviderBase.BelderenErrorCodeCheck(Manager, Ex.BelderenErrorCode);

                        // INVOKE LOG WRITE
                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.FAULT,
                          string.Format(Resources.ErroriSMOperationFailedTraceEnd,
                           Resources.End,
                           string.Format(ibError.GetMessage(Ex.BelderenErrorCode), Ex.BelderenErrorCode, Ex.BelderenApi, Ex.Resource)));

                        // EXCEPTION COMPLETE
                        throw new OperationException(string.Format(Resources.ErroriSMOperationFailed,
                            string.Format(ibError.GetMessage(Ex.BelderenErrorCode), Ex.BelderenErrorCode, Ex.BelderenApi, Ex.Resource)));
                    }

                }
                // INVOKE LOG WRITE
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DETAIL, string.Format(Resources.TraceUnbindDiskVolume, Resources.End));
            }
            catch (Exception e)
            {
                // Every exception that leaves the work, including the OperationException instances
                // thrown above, is passed with the operation Name to ParseException, and whatever
                // that returns is thrown.
                throw ParseException(Name, e);
            }
        }

        #endregion
        #region method

        /// <summary>
        /// Parameter Check
        /// </summary>
        private void ValidateParamter()
        {
            // CHECK DISK VOLUME NUMBER
            if (0 > storageProfile.Number)
            {
                // INVOKE LOG WRITE
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.FAULT, string.Format(Resources.ErrorIllegalParameter, "DiskVolumeNumber"));

                // EXCEPTION COMPLETE
                throw new OperationException(string.Format(Resources.ErrorIllegalParameter, "DiskVolumeNumber"));
            }
        }


        #endregion

        /// <summary>
        /// These values are compared against BelderenErrorCode. The confirmation loop uses -4 and -36
        /// directly, without names here.
        /// </summary>
        private enum beldeRen_ERR_CODE : int
        {
            /// <summary>
            /// Compared with BelderenErrorCode after casting to int; this value and the next make
            /// an unbind attempt fail at once instead of being retried.
            /// </summary>
            iSMSM_VSPAR_FORBIDDEN = -78,
            iSMSM_VSPAR_ERR = -79,
            /// <summary>
            /// This value and the next mark the manager COMM_ERR during the unbind loop, but the
            /// attempt is still retried.
            /// </summary>
            iSMSM_NOTREADY = -3,
            iSMSM_SVR_NOTREADY = -11,
        }
    }
}

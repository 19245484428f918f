/*
 * Creates a logical disk in a storage pool of a disk array and records it as a DiskVolume with a
 * DiskPartition, all inside one Cmdb.Default transaction. Worker first runs ValidateParamter,
 * which also fills poolId. It then takes the array's API lock with retries. Under the adddel mutex
 * it picks or takes a volume number and binds the LD with retries, releasing the lock in a
 * finally. Under the collect mutex it polls until the LD appears, syncs pool usage, writes the
 * volume, tags and IOPS, and commits. Afterwards it releases the number reservation and, when a
 * name was given, renames the volume through ModifyDiskVolume.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider.SeldaTor.Wrapper;
using ZenvoNor.Provider.Properties;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Tag = ZenvoNor.Model.Tag;

using DiskArrayCapabilityType = ZenvoNor.StorageCapability;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// ドメイン管理用ディスクをバインドする。
    /// </summary>
    public class BindDiskVolume : SeldaTorProviderBase, IBindDiskVolume
    {
        /// <summary>
        /// Error codes that the BindLD retry loop tells apart. The first and last members end the
        /// bind at once. The other two mark the manager BUSY and then retry like any other code.
        /// </summary>
        private enum beldeRen_ERR_CODE : int
        {
            iSMSM_VSPAR_ERR = -79,
            iSMSM_NOTREADY = -3,
            iSMSM_SVR_NOTREADY = -11,
            iSMSM_ARG_ERR = -1,
        }

        /// <summary>
        /// Set only by ValidateParamter from storageProfile.PoolId, so Worker must validate before
        /// either pool lookup. Until then it holds 0.
        /// </summary>
        private int poolId;
        /// <summary>
        /// The bind request: Number -1 asks for automatic number selection, and a non-null Name
        /// adds a rename step after the commit.
        /// </summary>
        private StorageProfile storageProfile;


        /// <summary>
        /// 生成するロジカルディスクのプロファイル
        /// </summary>
        public StorageProfile StorageProfile
        {
            get { return storageProfile; }
        }

        /// <summary>
        /// 作成したオブジェクトのID
        /// </summary>
        public Guid CreatedId
        {
            // Set to the ElementId of the created or updated DiskVolume just before the commit. It
            // stays Guid.Empty if Worker fails before that point.
            get;
            set;
        }

        /// <summary>
        /// BindDiskVolumeインスタンスを初期化する。
        /// </summary>
        /// <param name="manager">管理情報に関するオブジェクト</param>
        /// <param name="storageProfile">生成するロジカルディスクのプロファイル</param>
        public BindDiskVolume(Manager manager, StorageProfile storageProfile)
            : base(manager, false)
        {
            // Only stores the profile; nothing is checked until Worker calls ValidateParamter.
            this.storageProfile = storageProfile;
        }

        /// <summary>
        /// バインド処理を実行する。
        /// </summary>
        protected override void Worker()
        {
            // Every exception, including the OperationExceptions raised below, reaches the outer
            // catch. That catch releases the number reservation and converts the exception through
            // ParseException.
            try
            {
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, String.Format(Resources.TraceBindDiskVolume, Resources.Start));
                SeldaTorProviderIBError beldeRenError = new SeldaTorProviderIBError();
                // Assigned inside the adddel block on both the automatic and the explicit path.
                // The poll, the store lookup and the rename all read it afterwards.
                int volNum;
                // Starts as an empty object so the rename and notify messages always have a
                // non-null reference; it is replaced before use.
                DiskVolume diskVolume = new DiskVolume();

                // All store reads and writes share this transaction. It is committed only at the
                // end of the collect block, so any throw before that disposes it without a commit.
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Dao.DiskArray diskArrayDao = transaction.GetDao<Dao.DiskArray>();
                    Dao.DiskVolume diskVolumeDao = transaction.GetDao<Dao.DiskVolume>();
                    Dao.DiskPartition diskPartitionDao = transaction.GetDao<Dao.DiskPartition>();
                    // This inner try catches only belderenException; OperationExceptions pass
                    // straight to the outer catch.
                    try
                    {

                        // バインドパラメータのチェック
                        ValidateParamter();

                        // オブジェクト取得
                        Model.DiskArray diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
                        // An unknown TargetGuid fails before any array call or lock is attempted.
                        if (diskArray == null)
                        {
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, Resources.ErrorNotExistDiskArray);
                            throw new OperationException(Resources.ErrorNotExistDiskArray);
                        }
                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, String.Format(Resources.TraceDiskArrayIsProcessing, diskArray.Name));

                        // 対象ディスクアレイ
                        Wrapper.DiskArray diskArrayBelderen = Wrapper.DiskArray.FromSubsystemId(int.Parse(diskArray.Number));

                        // iSMリソースのロック
                        string apiInfo = null;
                        // count is declared outside the loop so the exhaustion check can read it
                        // afterwards. With StorageRetryCount 3 and success on the second try,
                        // break leaves count at 1. Three failures leave it at 3.
                        int count;
                        for (count = 0; count < Settings.Default.StorageRetryCount; count++)
                        {
                            try
                            {
                                // Takes the array's API lock. The finally further down releases it
                                // only once this call has succeeded; a failed acquire throws at
                                // exhaustion and has nothing to release.
                                apiInfo = diskArrayBelderen.GetApiInfo();
                            }
                            catch (belderenException isme)
                            {
                                // Each failure updates the manager state from the code, logs,
                                // waits StorageWaitTime and tries again.
                                BelderenErrorCodeCheck(Manager, isme.BelderenErrorCode);
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, String.Format(beldeRenError.GetMessage(isme.BelderenErrorCode), isme.BelderenErrorCode, isme.BelderenApi, isme.Resource));
                                Thread.Sleep(Settings.Default.StorageWaitTime);
                                continue;
                            }

                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, String.Format(Resources.TraceBELDERENLockGet, apiInfo));
                            break;
                        }

                        // Equality holds only when no attempt reached the break.
                        if (count == Settings.Default.StorageRetryCount)
                        {
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                                String.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, Resources.IsNotConnectedIB));
                            throw new OperationException(String.Format(Resources.ErroriSMOperationFailed, Resources.IsNotConnectedIB));
                        }

                        try
                        {
                            // Marks the manager CONNECTED once the lock is held, because the
                            // acquire loop may have changed the state.
                            SeldaTorProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.CONNECTED);

                            // Number selection, reservation and bind run as one step under this
                            // shared lock object. No other code locking the same object can pick a
                            // number between the read of used numbers and the reservation.
                            lock (SeldaTorProviderMutex.adddel)
                            {
                                Wrapper.Pool belderen_pool = null;

                                // 同一ディスクアレイ内のボリューム番号の割り当て
                                if (storageProfile.Number == -1) // ボリューム番号自動選択
                                {
                                    // 使用中のボリューム番号を確認
                                    Wrapper.LD[] ldInfoArray = diskArrayBelderen.GetLDAll();
                                    // Starts from the LD numbers that already exist on the array.
                                    List<int> reservedLdNumList = new List<int>();
                                    foreach (Wrapper.LD ldInfo in ldInfoArray)
                                    {
                                        reservedLdNumList.Add(ldInfo.LdNum);
                                    }

                                    // Passes the in-use list to ReserveStoragePool for this
                                    // target, and its result replaces the list before a free
                                    // number is picked.
                                    reservedLdNumList = ReserveStoragePool.GetReservedVolumeNumbers(storageProfile.TargetGuid, reservedLdNumList);

                                    // 空き番号をリストの中から自動選択
                                    volNum = AutoSelectNumber(ref reservedLdNumList);
                                    // Reserves the chosen number. The reservation is released
                                    // after the commit, or in the outer catch on failure.
                                    ReserveStoragePool.SetReservedVolumeNumber(storageProfile, volNum);
                                }
                                else // ボリューム番号指定
                                {
                                    // An explicit number is passed to BindLD as given, with no
                                    // reservation taken here.
                                    volNum = storageProfile.Number;
                                }

                                // 指定のプールが存在するか確認し、取得
                                Wrapper.Pool[] belderen_poolAll = diskArrayBelderen.GetPoolAll();
                                // Looks the pool up by the numeric poolId parsed in
                                // ValidateParamter, not by the PoolId string.
                                belderen_pool = SeldaTorProviderBase.GetPoolByNumber(belderen_poolAll, poolId);
                                if (belderen_pool == null)
                                {
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, Resources.ErrorStoragePoolNotExist);
                                    throw new OperationException(Resources.ErrorStoragePoolNotExist);
                                }

                                // フォーマット時間の算出
                                int Formatting = SeldaTorProviderBase.CheckFormatTime();

                                // LD作成
                                for (count = 0; count < Settings.Default.StorageRetryCount; count++)
                                {
                                    // The counter is reset for this second retry loop, so the
                                    // exhaustion check below refers to bind attempts only.
                                    try
                                    {
                                        // Binds LD volNum with the requested Size in the pool,
                                        // using the format time from CheckFormatTime.
                                        belderen_pool.BindLD(volNum, storageProfile.Size, Formatting);
                                    }
                                    catch (belderenException e)
                                    {
                                        // These two codes are not retried. The OperationException
                                        // skips the inner catch, the finally releases the lock,
                                        // and the outer catch releases the reservation.
                                        if (e.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_VSPAR_ERR ||
                                            e.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_ARG_ERR)
                                        {
                                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                                                    String.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End,
                                                    String.Format(beldeRenError.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode, e.BelderenApi, e.Resource)));
                                            throw new OperationException(String.Format(Resources.ErroriSMOperationFailed, String.Format(beldeRenError.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode, e.BelderenApi, e.Resource)));
                                        }
                                        else if (e.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_NOTREADY ||
                                                 e.BelderenErrorCode == (int)beldeRen_ERR_CODE.iSMSM_SVR_NOTREADY)
                                        {
                                            // These two codes set BUSY and then fall through to
                                            // the common log, wait and retry. With
                                            // StorageRetryCount 3 and one of them on the first try
                                            // followed by success, the manager is CONNECTED again
                                            // after the second try.
                                            SeldaTorProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.BUSY);
                                        }

                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, String.Format(Resources.ErroriSMOperationFailed, String.Format(beldeRenError.GetMessage(e.BelderenErrorCode), e.BelderenErrorCode, e.BelderenApi, e.Resource)));
                                        Thread.Sleep(Settings.Default.StorageWaitTime);
                                        continue;
                                    }

                                    // A successful bind restores CONNECTED even after BUSY was set
                                    // by earlier attempts.
                                    SeldaTorProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.CONNECTED);
                                    break;
                                }

                                // Reached only when all StorageRetryCount bind attempts failed
                                // with retryable codes.
                                if (count == Settings.Default.StorageRetryCount)
                                {
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, String.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, Resources.ErrorDiskVolumeCreateIsRetryOver));
                                    throw new OperationException(String.Format(Resources.ErroriSMOperationFailed, Resources.ErrorDiskVolumeCreateIsRetryOver));
                                }
                            }
                        }
                        finally
                        {
                            // Runs on every path once the lock was acquired, including the
                            // immediate-fail codes. Polling below therefore runs without the API
                            // lock.
                            diskArrayBelderen.ReleaseApiInfo();
                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, Resources.TraceBELDERENLockRelease);
                        }

                        // The poll, the pool sync and every store write up to the commit run under
                        // this second shared lock object.
                        lock (SeldaTorProviderMutex.collect)
                        {
                            Wrapper.LD ldInfo = null;
                            // Up to BindRetryCount polls, each one preceded by a BindWaitTime
                            // sleep, including the first.
                            for (count = 0; count < Settings.Default.BindRetryCount; count++)
                            {
                                Thread.Sleep(Settings.Default.BindWaitTime);

                                try
                                {
                                    // iSMからボリュームを再取得する
                                    Wrapper.LD[] ldInfoArray = diskArrayBelderen.GetLDAll();
                                    // The loop leaves early only here, so past the exhaustion
                                    // check ldInfo is never null. A successful read without the LD
                                    // simply goes on to the next poll.
                                    ldInfo = SeldaTorProviderBase.GetLDByNumber(ldInfoArray, volNum);
                                    if (ldInfo != null)
                                    {
                                        break;
                                    }
                                }
                                catch (belderenException isme)
                                {
                                    // バインド中のためボリュームを取得出来ない状態
                                    if (isme.BelderenErrorCode == -4
                                     || isme.BelderenErrorCode == -36)
                                    {
                                        // These two codes count as an attempt and continue
                                        // polling; any other code is rethrown to the inner
                                        // belderenException catch.
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, String.Format(Resources.TraceBoundDiskVolumeNotFound, volNum));
                                        continue;
                                    }
                                    else
                                    {
                                        // Any other error goes to the outer belderenException handler,
                                        // and the transaction is disposed without a commit.
                                        throw;
                                    }
                                }
                            }

                            // Reached only when every poll failed or returned no LD with number
                            // volNum.
                            if (count == Settings.Default.BindRetryCount)
                            {
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, String.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, Resources.ErrorDiskVolumeCreateIsRetryOver));
                                throw new OperationException(String.Format(Resources.ErroriSMOperationFailed, Resources.ErrorDiskVolumeCreateIsRetryOver));
                            }

                            // CMDBと同期を取る前にストレージプール情報をiSM側と同期する
                            StoragePool storagePoolCmdb = null;

                            // Failures while syncing the pool are only logged, and the bind goes
                            // on. storagePoolCmdb keeps whatever value it had when the exception
                            // occurred.
                            try
                            {
                                Dao.StoragePool storagePoolDao = transaction.GetDao<Dao.StoragePool>();

                                // Only the first stored pool matching the array and the PoolId
                                // string is used.
                                foreach (StoragePool destinationStoragePool in storagePoolDao.AppendTagToModelList(storagePoolDao.Enumerate(diskArray, storageProfile.PoolId)))
                                {
                                    storagePoolCmdb = destinationStoragePool;
                                    break;
                                }

                                // A pool missing from the store leaves storagePoolCmdb null. As a
                                // result StoragePoolId is not set, the LDExp read and the tag copy
                                // are skipped, and IOPS is not updated.
                                if (storagePoolCmdb == null)
                                {
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN, string.Format("StoragePool is not exist in CMDB [{0}][{1}].", diskArrayBelderen.Name, poolId));
                                }
                                else
                                {
                                    // The pool is read again after the bind, so the usage written
                                    // to the store includes the new LD.
                                    Wrapper.Pool[] belderen_poolAll = diskArrayBelderen.GetPoolAll();
                                    Wrapper.Pool belderen_pool = SeldaTorProviderBase.GetPoolByNumber(belderen_poolAll, poolId);
                                    if (belderen_pool == null)
                                    {
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN, string.Format("StoragePool is not exist in beldeRen [{0}][{1}].", diskArrayBelderen.Name, poolId));
                                    }
                                    else
                                    {
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUGLOG, string.Format("Update StoragePool [{0}][{1}] usage[{2} -> {3}].", diskArrayBelderen.Name, storageProfile.PoolId, storagePoolCmdb.Usage, belderen_pool.Usage));
                                        // UpdateStoragePool receives storagePoolDao from the
                                        // shared transaction, so this update is committed with the
                                        // volume.
                                        SeldaTorProviderBase.UpdateStoragePool(storagePoolDao, storagePoolCmdb, belderen_pool, diskArray.Identifier);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Only belderenException carries code details worth formatting;
                                // every exception is then logged as a warning and swallowed.
                                if (ex is belderenException)
                                {
                                    belderenException isme = (belderenException)ex;
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN, String.Format(Resources.ErroriSMOperationFailed, String.Format(beldeRenError.GetMessage(isme.BelderenErrorCode), isme.BelderenErrorCode, isme.BelderenApi, isme.Resource)));
                                }

                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN, string.Format("StoragePool read failed [{0}].", diskArrayBelderen.Name), ex);
                            }

                            // LDExp情報取得
                            Wrapper.LD ldExpInfo = null;
                            try
                            {
                                // Consumed size is looked up only for thin-provisioning pools; for
                                // any other pool type ldExpInfo stays null and ConsumedSize is
                                // left unset.
                                if (storagePoolCmdb != null && storagePoolCmdb.Type == StoragePoolType.THIN_PROVISIONING)
                                {
                                    Wrapper.LD[] ldExpInfoArray = diskArrayBelderen.GetLDExpAll();
                                    ldExpInfo = SeldaTorProviderBase.GetLDByNumber(ldExpInfoArray, volNum);
                                }
                            }
                            catch (Exception e)
                            {
                                // A failed LDExp read leaves ldExpInfo null and does not stop the
                                // bind.
                                if (e is belderenException)
                                {
                                    belderenException isme = (belderenException)e;
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN, String.Format(Resources.ErroriSMOperationFailed, String.Format(beldeRenError.GetMessage(isme.BelderenErrorCode), isme.BelderenErrorCode, isme.BelderenApi, isme.Resource)));
                                }

                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN, string.Format("LDExp read failed [{0}].", diskArrayBelderen.Name), e);
                            }

                            // 共有フラグの決定
                            bool isShared = true;
                            // An explicit parameter wins; ValidateParamter has already limited it
                            // to true or false in any case. Only "false", for example "FALSE",
                            // clears the flag.
                            if (storageProfile.ExtendedParameters.ContainsKey(StorageUtility.DISK_VOLUME_SHARED_FLAG))
                            {
                                if (storageProfile.ExtendedParameters[StorageUtility.DISK_VOLUME_SHARED_FLAG].ToLower().Equals(Boolean.FalseString.ToLower()))
                                {
                                    isShared = false;
                                }
                            }
                            else
                            {
                                // Without the parameter, a registry value decides, defaulting to
                                // 1. Only 0 gives an unshared volume; 1 or 2 leave it shared.
                                int defaultSharedFlag = SeldaTorProviderBase.GetNumberFromRegistry(StorageUtility.KEY_DEFAULT_DISKVOLUME_SHARED_FLAG, 1);
                                if (defaultSharedFlag == 0)
                                {
                                    isShared = false;
                                }
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format("isShared={0}.", isShared));
                            }

                            // CMDBで同一ボリューム番号のボリュームがあるか確認
                            List<DiskVolume> volumes = new List<DiskVolume>(diskVolumeDao.Enumerate(diskArray));
                            // A stored volume on this array with the same number is reused and
                            // updated rather than stored a second time.
                            diskVolume = SeldaTorProviderBase.GetLDByNumber(volumes, volNum);

                            // 登録データ
                            if (diskVolume == null)
                            {
                                // The new record takes its identity fields from the LD read back
                                // from the array, not from the request. Number comes from
                                // ldInfo.LdNum and Size from ldInfo.Size.
                                diskVolume = new DiskVolume();
                                diskVolume.Name = ldInfo.Name;
                                diskVolume.Number = ldInfo.LdNum;
                                diskVolume.DiskArrayId = diskArray.Identifier;
                                diskVolume.ManagedStatus = ManagedStatus.MANAGED;
                                diskVolume.ManagedSubStatus = ManagedSubStatus.AVAILABLE;
                                diskVolume.Type = DiskVolumeType.DASD;
                                diskVolume.Size = ldInfo.Size;
                                diskVolume.UniqueId = ldInfo.UniqueId;
                                diskVolume.ExtendedUniqueId = ldInfo.ExtendedUniqueId;
                                diskVolume.SharedFlag = isShared;
                                if (storagePoolCmdb != null)
                                {
                                    diskVolume.StoragePoolId = storagePoolCmdb.Identifier;
                                }

                                if (ldExpInfo != null)
                                {
                                    diskVolume.ConsumedSize = Convert.ToInt64(ldExpInfo.ConsumedSize);
                                }

                                // The partition is linked through diskVolume.ElementId, read after
                                // Create.
                                diskVolumeDao.Create(diskVolume);

                                DiskPartition diskPartition = new DiskPartition();
                                diskPartition.DiskVolumeId = diskVolume.ElementId;
                                diskPartitionDao.Create(diskPartition);
                            }
                            else
                            {
                                // The update path keeps the stored Number and DiskArrayId and adds
                                // no second partition.
                                diskVolume.Name = ldInfo.Name;
                                diskVolume.ManagedStatus = ManagedStatus.MANAGED;
                                diskVolume.ManagedSubStatus = ManagedSubStatus.AVAILABLE;
                                diskVolume.Type = DiskVolumeType.DASD;
                                diskVolume.Size = ldInfo.Size;
                                diskVolume.UniqueId = ldInfo.UniqueId;
                                diskVolume.ExtendedUniqueId = ldInfo.ExtendedUniqueId;
                                diskVolume.SharedFlag = isShared;
                                if (storagePoolCmdb != null)
                                {
                                    diskVolume.StoragePoolId = storagePoolCmdb.Identifier;
                                }

                                if (ldExpInfo != null)
                                {
                                    diskVolume.ConsumedSize = Convert.ToInt64(ldExpInfo.ConsumedSize);
                                }

                                diskVolumeDao.Update(diskVolume);
                            }

                            // 成果物
                            CreatedId = diskVolume.ElementId;

                            // IOPS制御に関する情報を更新（プールに使用されているTIERも考慮する）
                            var tagDao = transaction.GetDao<Dao.Tag>();

                            // The volume's tags are deleted and rebuilt from the pool's keywords.
                            // After each bind they match the pool tag, or are empty when the pool
                            // is unknown or untagged.
                            tagDao.Delete(diskVolume.Identifier);
                            if (storagePoolCmdb != null && !String.IsNullOrEmpty(storagePoolCmdb.Tag))
                            {
                                IEnumerable<Tag> tags = Tag.CreateFromKeywords(storagePoolCmdb.Tag, diskVolume.Identifier, ElementType.StoragePool);
                                foreach (Tag tag in tags)
                                {
                                    tagDao.Create(tag);
                                }
                            }
                            // IOPS settings are updated only when the array's UsesCapability
                            // includes the QOS bit and the pool is known.
                            if ((diskArray.UsesCapability & DiskArrayCapabilityType.QOS) == DiskArrayCapabilityType.QOS
                                && storagePoolCmdb != null)
                            {
                                StorageUtility.UpdateIOPS(transaction, diskArray, storagePoolCmdb.Identifier, diskVolume.ElementId, (lvl, message, e) => SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, lvl, message, e));
                            }

                            SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, String.Format(Resources.TraceDiskVolumeBound, diskVolume.Name, diskVolume.Number));

                            // The single commit point; every write above, including the pool usage
                            // update, is stored only here.
                            transaction.Commit();
                        }

                        // 予約情報を破棄
                        ReserveStoragePool.Release(storageProfile);

                        // By now the volume is committed and the reservation released. The rename
                        // runs as a separate operation with its own profile.
                        if (storageProfile.Name != null)
                        {
                            // 指定の名前でボリューム名を変更
                            StorageProfile sProfile = new StorageProfile();
                            sProfile.TargetGuid = storageProfile.TargetGuid;
                            // Carries the number actually bound, so an automatic request with -1
                            // is renamed under its chosen number.
                            sProfile.Number = volNum;
                            sProfile.Name = storageProfile.Name;
                            sProfile.DiskType = storageProfile.DiskType;

                            // ModifyDiskVolume生成
                            ModifyDiskVolume modifyDiskVolume = new ModifyDiskVolume(Manager, sProfile, true);
                            // Invoke reports failure through the Exception property instead of
                            // throwing, so it is checked explicitly. A failure here throws
                            // although the volume itself is already committed.
                            modifyDiskVolume.CopyNotifiedEvents(this);
                            modifyDiskVolume.Invoke();
                            if (modifyDiskVolume.Exception != null)
                            {
                                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                                    String.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, String.Format(Resources.ErrorModifyDiskVolume, diskVolume.Name)));
                                throw new OperationException(String.Format(Resources.ErroriSMOperationFailed, String.Format(Resources.ErrorModifyDiskVolume, diskVolume.Name)));
                            }
                        }
                        else
                        {
                            // Progress and the bound notice are set here only when no rename
                            // follows.
                            ProgressPercentage = 99;
                            NotifyMessage(EventHistoryLevel.INFORMATION, Resources.TraceDiskVolumeBound, diskVolume.Name, diskVolume.Number);
                        }
                    }
                    catch (belderenException isme)
                    {
                        // Any belderenException not handled above updates the manager state from its
                        // code and is raised again as an OperationException.
                        BelderenErrorCodeCheck(Manager, isme.BelderenErrorCode);
                        // Updates the manager state from the code, logs, and rethrows as
                        // OperationException; the outer catch then releases the reservation.
                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
                                String.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End,
                                String.Format(beldeRenError.GetMessage(isme.BelderenErrorCode), isme.BelderenErrorCode, isme.BelderenApi, isme.Resource)));
                        throw new OperationException(String.Format(Resources.ErroriSMOperationFailed, String.Format(beldeRenError.GetMessage(isme.BelderenErrorCode), isme.BelderenErrorCode, isme.BelderenApi, isme.Resource)));
                    }
                }

                // Logged only when the whole bind, including any rename, succeeded.
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, String.Format(Resources.TraceBindDiskVolume, Resources.End));
            }
            catch (Exception e)
            {
                // Runs for every failure, including a rename failure after the reservation was
                // already released following the commit.
                ReserveStoragePool.Release(storageProfile);
                throw ParseException(Name, e);
            }
        }

        /// <summary>
        /// バインドパラメータのチェック
        /// </summary>
        private void ValidateParamter()
        {
            // 容量
            if (0 >= storageProfile.Size)
            {
                // Size must be positive; 0 or a negative value is rejected before any array call.
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, String.Format(Resources.ErrorOutOfRangeParameter, "Capacity"));
                throw new OperationException(String.Format(Resources.ErrorOutOfRangeParameter, "Capacity"));
            }

            // プールID
            if (storageProfile.PoolId == null)
            {
                // A null PoolId is rejected before parsing.
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, String.Format(Resources.ErrorIllegalParameter, "PoolId"));
                throw new OperationException(String.Format(Resources.ErrorIllegalParameter, "PoolId"));
            }

            // Fills the poolId field used by both pool lookups; "5" gives 5, and a non-numeric
            // value such as "abc" is rejected.
            if (!Int32.TryParse(storageProfile.PoolId, out poolId))
            {
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, String.Format(Resources.ErrorIllegalParameter, "PoolId"));
                throw new OperationException(String.Format(Resources.ErrorIllegalParameter, "PoolId"));
            }

            // 名称・タイプ
            DiskType diskType = storageProfile.DiskType & DiskType.VOLUME_TYPE_MASK;

            // After masking, a volume without a name must be TYPE_UNDEF; a typed volume needs a
            // name.
            if (storageProfile.Name == null)
            {
                if (diskType != DiskType.TYPE_UNDEF)
                {
                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, Resources.ErrorNameNotSpecified);
                    throw new OperationException(Resources.ErrorNameNotSpecified);
                }
            }
            else
            {
                // With a name, the masked type must be BOOT, SWAP, CONF or TYPE_UNDEF; any other
                // value is rejected.
                if ((DiskType.BOOT == diskType) || (DiskType.SWAP == diskType)
                    || (DiskType.CONF == diskType) || (DiskType.TYPE_UNDEF == diskType))
                {
                    // 適切なタイプが指定された
                }
                else
                {
                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, Resources.ErrorTypeNotSpecified);
                    throw new OperationException(Resources.ErrorTypeNotSpecified);
                }
            }

            // 共有フラグ
            if (storageProfile.ExtendedParameters.ContainsKey(StorageUtility.DISK_VOLUME_SHARED_FLAG))
            {
                // The shared flag, when present, must equal "true" or "false" ignoring case.
                // "True" passes, and "yes" or "1" is rejected.
                if (!(storageProfile.ExtendedParameters[StorageUtility.DISK_VOLUME_SHARED_FLAG].ToLower().Equals(Boolean.TrueString.ToLower()))
                    && !(storageProfile.ExtendedParameters[StorageUtility.DISK_VOLUME_SHARED_FLAG].ToLower().Equals(Boolean.FalseString.ToLower())))
                {
                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, String.Format(Resources.ErrorIllegalParameter, StorageUtility.DISK_VOLUME_SHARED_FLAG));
                    throw new OperationException(String.Format(Resources.ErrorIllegalParameter, StorageUtility.DISK_VOLUME_SHARED_FLAG));
                }
            }
        }
    }
}

/*
 * Changes the name and/or size of one storage volume on an array reached through SMI-S, then
 * writes the result back to the configuration database. Worker first validates the profile, takes
 * the provider-wide operation lock and compares the requested values with the old ones held in
 * ExtendedParameters, skipping all work when nothing differs. It then finds the volume in the
 * database, checks the connection and calls the array's storage configuration service. An
 * asynchronous job suspends the worker until workerResume completes it. The volume record, plus
 * the pool capacity after a resize, is updated in the same transaction, and the pool reservation
 * is released in finally however the method exits.
 */
namespace ZenvoNor.Provider.Smis
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using ZenvoNor.WBEM;
    using ZenvoNor.WBEM.Storage;

    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using Resources = ZenvoNor.Provider.Resources;
    using Utility = ZenvoNor.Utility;

    /// <summary>
    /// IModifyDiskVolume操作インタフェースの実装クラス。
    /// </summary>
    public class ModifyDiskVolume : SmisOperationBase, IModifyDiskVolume
    {
        /// <summary>
        /// Extendedパラメータのキー(変更前のボリューム名)。
        /// </summary>
        private const string OLD_NAME = "OldVolumeName";

        /// <summary>
        /// Extendedパラメータのキー(変更前のボリュームサイズ)。
        /// </summary>
        private const string OLD_SIZE = "OldVolumeSize";

        /// <summary>
        /// プロファイル
        /// </summary>
        private StorageProfile storageProfile = null;

        /// <summary>
        /// StorageProfileオブジェクトを取得します。
        /// </summary>
        public StorageProfile StorageProfile
        {
            get
            {
                return storageProfile;
            }
        }

        /// <summary>
        /// クラス 「DiskVolumeのプロパティ変更処理(Storage用)」のインスタンスを生成します。 
        /// </summary>
        /// <param name="manager">対象ストレージを特定するためのマネージャ。</param>
        /// <param name="storageProfile">変更対象のストレージボリュームを特定する情報。</param>
        public ModifyDiskVolume(Manager manager, StorageProfile storageProfile)
            : base(manager, true)
        {
            // The profile carries both the requested values (Name, Size) and the previous ones
            // under the OLD_NAME and OLD_SIZE keys; Worker compares the two sets to decide what to
            // send to the array.
            this.storageProfile = storageProfile;

            // The operation time limit is taken from configuration here, replacing whatever the
            // base constructor set.
            this.Timeout = EnvironmentData.ModifyStorageVolumeTimeout;
        }

        /// <summary>
        /// オペレーション処理を実装します。
        /// </summary>
        protected override void Worker()
        {
            object lockId = null;

            try
            {
                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceModifyDiskVolume, Resources.Start));

                // Validation runs before the lock is taken, so bad parameters fail without waiting
                // on other operations.
                ValidateParameter();

                // SmisProvider.OpeLockObj is the same object ModifyManager locks, so these
                // operations run one at a time within the provider.
                lock ((lockId = SmisProvider.OpeLockObj))
                {
                    SmisProviderLog.DebugLog(
                        Name,
                        DLevel.INFO,
                        string.Format(">>>> Get the lock, and began '{0}'.", Name));

                    string name = null;
                    // name stays null when the requested name equals the old one; a null name is
                    // what marks "no rename" for the array call and for the final update.
                    if (storageProfile.Name != storageProfile.ExtendedParameters[OLD_NAME])
                    {
                        name = storageProfile.Name;
                    }

                    int size = 0;
                    // OLD_SIZE is stored as text and parsed here; a non-numeric value makes
                    // int.Parse throw, and the exception reaches the outer catch. size stays 0
                    // when unchanged, which cannot be confused with a real request because
                    // ValidateParameter rejects sizes of 0 or less.
                    if (storageProfile.Size != int.Parse(storageProfile.ExtendedParameters[OLD_SIZE]))
                    {
                        size = storageProfile.Size;
                    }
                    
                    // Example: Name "vol1" with OldVolumeName "vol1", and Size 20 with
                    // OldVolumeSize "20", leave name null and size 0, so the method returns here.
                    // An empty Name passes validation and is treated here the same as an unchanged
                    // name.
                    if (string.IsNullOrEmpty(name) && size == 0)
                    {
                        // 変更ないためスキップ
                        SmisProviderLog.DebugLog(
                            Name,
                            DLevel.INFO,
                            "The process skipped because volume is no change.");

                        SmisProviderLog.DebugLog(
                            Name,
                            DLevel.INFO,
                            string.Format(Resources.TraceModifyDiskVolume, Resources.End));

                        // The early return still passes through finally, so the pool reservation
                        // is released on this path too.
                        return;
                    }

                    using (Transaction t = Cmdb.Default.GetTransaction())
                    {
                        Dao.Manager dao = t.GetDao<Dao.Manager>();
                        Dao.DiskArray diskArrayDao = t.GetDao<Dao.DiskArray>();
                        Dao.DiskVolume diskVolumeDao = t.GetDao<Dao.DiskVolume>();
                        // The flag is set before the volumes are enumerated. Their
                        // ExtendedParameters (RawInstanceName, LUNName) are read further down.
                        diskVolumeDao.ExtendedParameterFlag = true;

                        // TargetGuid identifies the disk array. A missing array stops the
                        // operation before any SMI-S connection is made.
                        Model.DiskArray diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
                        if (diskArray == null)
                        {
                            SmisProviderLog.DebugLog(Name, DLevel.ERROR, Resources.ErrorNotExistDiskArray);
                            throw new OperationException(Resources.ErrorNotExistDiskArray);
                        }

                        // ストレージ属性取得
                        List<DiskVolume> lstBeforeVols = new List<DiskVolume>(diskVolumeDao.Enumerate(diskArray));
                        // The volume is matched by its old name within this array's volumes. Find
                        // returns the first match, so it is the database name at request time, not
                        // the requested new name, that must exist.
                        DiskVolume beforeVol = lstBeforeVols.Find(delegate(DiskVolume vol)
                        {
                            return vol.Name == storageProfile.ExtendedParameters[OLD_NAME];
                        });
                        if (beforeVol == null)
                        {
                            SmisProviderLog.DebugLog(
                                Name,
                                DLevel.INFO,
                                string.Format(Resources.ErrorNotExistDiskVolume, storageProfile.ExtendedParameters[OLD_NAME]));

                            throw new OperationException(
                                string.Format(Resources.ErrorNotExistDiskVolume, storageProfile.ExtendedParameters[OLD_NAME]));
                        }

                        // 接続チェック
                        WbemStorageClient wbemStorageClient = null;
                        try
                        {
                            // The connection is checked against the manager's own namespace. The
                            // client is switched to the array's namespace only afterwards.
                            wbemStorageClient = ConnectionCheck(Manager, Manager.ExtendedParameters["Namespace"]);
                        }
                        catch (Exception)
                        {
                            // catchして、Updateメソッドを呼んでからthrowする
                            dao.Update(Manager);
                            // The Manager record is written and committed even when the check
                            // fails, so whatever state it holds then is kept. The original
                            // exception is then rethrown unchanged.
                            t.Commit();
                            throw;
                        }

                        dao.Update(Manager);

                        // 問題なければ、Update
                        wbemStorageClient.CIMNameSpace = wbemStorageClient.DefaultNameSpace = diskArray.ExtendedParameters["Namespace"];
                        wbemStorageClient.Initialize(System.IO.Path.Combine(Utility.GetConfDirectoryPath(), EnvironmentData.SmisClientConfFld));

                        // Get ComputerSystem.
                        ComputerSystemObj compSys = ComputerSystemObj.GetInstance(wbemStorageClient, diskArray.ExtendedParameters["RawInstanceName"]);

                        // Get StorageConfigurationService.
                        StorageConfigurationServiceObj storageSetting = null;
                        // Only the first storage configuration service of the computer system is
                        // used. The loop breaks right after taking it.
                        foreach (StorageConfigurationServiceObj ssObj in compSys.EnumerateStorageConfigurationService())
                        {
                            storageSetting = ssObj;
                            break;
                        }

                        // An array without such a service throws NotSupportedException rather than
                        // OperationException. ParseException in the outer catch receives it like
                        // any other exception.
                        if (storageSetting == null)
                        {
                            SmisProviderLog.DebugLog(Name, DLevel.ERROR, string.Format(Resources.ErrorNotExistService, "Storage Configuration Service", compSys.Name));
                            throw new NotSupportedException(string.Format(Resources.ErrorNotExistService, "Storage Configuration Service", compSys.Name));
                        }

                        // DiskVolume is Obtained
                        StorageVolumeObj storVolObj = StorageVolumeObj.GetInstance(wbemStorageClient, beforeVol.ExtendedParameters["RawInstanceName"]);
                        if (storVolObj == null)
                        {
                            SmisProviderLog.DebugLog(
                                Name,
                                DLevel.INFO,
                                string.Format(Resources.ErrorNotExistDiskVolume, beforeVol.Name));
                            throw new OperationException(
                                string.Format(Resources.ErrorNotExistDiskVolume, beforeVol.Name));
                        }

                        // Modify DiskVolume Properties.
                        CIM modifyStorVolPropRes = storageSetting.ModifyDiskVolume(storVolObj, name, size);
                        // The reference is cleared so that the null check below shows whether the
                        // modified volume could be located from the call's result.
                        storVolObj = null;

                        // Watch Job when state is Starting.
                        if (modifyStorVolPropRes._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString() == SMISObjectBase.CIM_RETURN_JOBSTART)
                        {
                            // The worker is suspended until the watcher reports; workerResume
                            // records the outcome through OperationCompleted.
                            OperationSuspend(
                                new ZenvoNor.Provider.Smis.InvokeStatusWatcher(Manager, wbemStorageClient, modifyStorVolPropRes, JobState.Starting, TimeLeft),
                                workerResume);

                            // After a cancel or a failed job the method returns without touching
                            // the database. The transaction is disposed uncommitted and finally
                            // still releases the reservation.
                            if (Canceled || Exception != null)
                            {
                                return;
                            }

                            // The modified volume is reached through the Job output parameter's
                            // associated storage volumes, and only the first is taken.
                            foreach (StorageVolumeObj stVolObj in JobObj.EnumerateStorageVolume(wbemStorageClient, SmisUtility.GetOutParam(modifyStorVolPropRes, "Job")))
                            {
                                storVolObj = stVolObj;
                                break;
                            }
                        }
                        else
                        {
                            storVolObj = StorageVolumeObj.GetInstance(wbemStorageClient, SmisUtility.GetOutParam(modifyStorVolPropRes, "TheElement"));
                        }

                        if (storVolObj == null)
                        {
                            SmisProviderLog.DebugLog(Name, DLevel.ERROR, Resources.ErrorOperationResultNoData);
                            throw new OperationException(Resources.ErrorOperationResultNoData);
                        }

                        // Pool capacity and the stored volume size are refreshed only when a
                        // resize was requested. A rename alone leaves them as they are.
                        if (size != 0)
                        {
                            // プールの容量を更新
                            Dao.StoragePool poolDao = t.GetDao<Dao.StoragePool>();
                            poolDao.ExtendedParameterFlag = true;
                            // A pool missing from the database or from the array only logs a
                            // warning; the volume update still goes ahead.
                            Model.StoragePool cmdbPool = poolDao.ReadByDiskVolumeId(beforeVol.Identifier);
                            if (cmdbPool == null)
                            {
                                SmisProviderLog.DebugLog(
                                    Name,
                                    DLevel.WARN,
                                    string.Format(
                                        "StoragePool is not exist in CMDB [{0}][{1}][{2}].",
                                        diskArray.Name, beforeVol.ExtendedParameters["LUNName"], beforeVol.Identifier));
                            }
                            else
                            {
                                StoragePoolObj poolObj = StoragePoolObj.GetInstance(wbemStorageClient, cmdbPool.ExtendedParameters["RawInstanceName"]);
                                if (poolObj == null)
                                {
                                    SmisProviderLog.DebugLog(
                                        Name,
                                        DLevel.WARN,
                                        string.Format(
                                            "StoragePool is not exist in Storage [{0}][{1}].",
                                            diskArray.Name, cmdbPool.PoolId));
                                }
                                else
                                {
                                    UInt64 remainingManagedSpace = 0;
                                    UInt64 usage = 0;
                                    UInt64 physicalSize = 0;
                                    UInt64 consumedSize = 0;
                                    // All four capacity figures are read from the array in one
                                    // call and then logged old-to-new before being stored.
                                    SmisUtility.GetPoolCapacity(poolObj, out remainingManagedSpace, out usage, out physicalSize, out consumedSize);

                                    SmisProviderLog.DebugLog(
                                        Name,
                                        DLevel.DEBUG,
                                        string.Format(
                                            "Update StoragePool [{0}][{1}] size[{2} -> {3}].",
                                            diskArray.Name, poolObj.PoolID, cmdbPool.Size, remainingManagedSpace));

                                    SmisProviderLog.DebugLog(
                                        Name,
                                        DLevel.DEBUG,
                                        string.Format(
                                            "Update StoragePool [{0}][{1}] usage[{2} -> {3}].",
                                            diskArray.Name, poolObj.PoolID, cmdbPool.Usage, usage));

                                    SmisProviderLog.DebugLog(
                                        Name,
                                        DLevel.DEBUG,
                                        string.Format(
                                            "Update StoragePool [{0}][{1}] physicalSize[{2} -> {3}].",
                                            diskArray.Name, poolObj.PoolID, cmdbPool.PhysicalSize, physicalSize));

                                    SmisProviderLog.DebugLog(
                                        Name,
                                        DLevel.DEBUG,
                                        string.Format(
                                            "Update StoragePool [{0}][{1}] consumedSize[{2} -> {3}].",
                                            diskArray.Name, poolObj.PoolID, cmdbPool.ConsumedSize, consumedSize));

                                    // The unsigned values are converted to Int64; a value above
                                    // Int64.MaxValue would make Convert throw OverflowException.
                                    cmdbPool.Size = Convert.ToInt64(remainingManagedSpace);
                                    cmdbPool.Usage = Convert.ToInt64(usage);
                                    cmdbPool.PhysicalSize = Convert.ToInt64(physicalSize);
                                    cmdbPool.ConsumedSize = Convert.ToInt64(consumedSize);

                                    poolDao.Update(cmdbPool);
                                }
                            }

                            // The stored size is recomputed from the array in MiB, not copied from
                            // the request. Example: 2,097,152 blocks of 512 bytes give
                            // 1,073,741,824 bytes, divided by 1,048,576 gives 1024.
                            UInt64 beforeSize = storVolObj.ConsumableBlocks * storVolObj.BlockSize / (1024 * 1024);
                            UInt64 consumedSize2 = 0;

                            // Consumed space is only read for thinly provisioned volumes, from the
                            // first pool allocation found. Otherwise it is stored as 0.
                            if (storVolObj.ThinlyProvisioned)
                            {
                                IEnumerable<AllocatedFromStoragePoolObj> lstAllocObjs = storVolObj.EnumerateAllocatedFromStoragePool();
                                foreach (AllocatedFromStoragePoolObj allocObj in lstAllocObjs)
                                {
                                    consumedSize2 = allocObj.SpaceConsumed / (1024 * 1024);
                                    break;
                                }
                            }

                            // Convert.ToInt32 throws OverflowException if the MiB figure exceeds
                            // Int32.MaxValue.
                            beforeVol.Size = Convert.ToInt32(beforeSize);
                            beforeVol.ConsumedSize = Convert.ToInt64(consumedSize2);
                        }

                        if (!string.IsNullOrEmpty(name))
                        {
                            // The stored name is the ElementName reported by the array, which may
                            // differ from the requested name if the array adjusted it.
                            beforeVol.Name = storVolObj.ElementName;
                            SmisProviderLog.DebugLog(
                                Name,
                                DLevel.DEBUG,
                                string.Format(Resources.TraceDiskVolumeModifiedName, beforeVol.Name));
                        }

                        // The volume update and any pool update share this transaction, so both
                        // are committed together or not at all.
                        diskVolumeDao.Update(beforeVol);
                        t.Commit();
                    }
                }

                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceModifyDiskVolume, Resources.End));
            }
            catch (ThreadAbortException)
            {
                // キャンセル（強制終了）時の後処理
                // ログだけ残す。
                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceOperationCanceled, Name));

                // A forced abort is reported as a cancellation with no exception, instead of an
                // error.
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                // Every other exception is converted by ParseException and rethrown. finally then
                // releases the reservation.
                throw ParseException(Name, ex);
            }
            finally
            {
                // The reservation is released however the operation ends.
                ZenvoNor.ReserveStoragePool.Release(storageProfile);
            }
        }

        /// <summary>
        /// オペレーション処理に渡されたパラメータのチェックを行います
        /// </summary>
        private void ValidateParameter()
        {
            // Only null is rejected here; size changes are limited to positive values.
            if (storageProfile.Name == null)
            {
                // DiskVolume名のチェック
                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.ERROR,
                    string.Format(Resources.ErrorIllegalParameter, "DiskVolumeName"));

                throw new OperationException(
                    string.Format(Resources.ErrorIllegalParameter, "DiskVolumeName"));
            }

            if (storageProfile.Size <= 0)
            {
                // DiskVolumeサイズのチェック
                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.ERROR,
                    string.Format(Resources.ErrorIllegalParameter, "DiskVolumeSize"));

                throw new OperationException(
                    string.Format(Resources.ErrorIllegalParameter, "DiskVolumeSize"));
            }
        }

        #region implements IOperationの操作コールバック処理

        /// <summary>
        /// Callback given to OperationSuspend; it receives the job watcher's outcome. A timeout
        /// gets an extra warning before the exception itself is logged at error level.
        /// </summary>
        private void workerResume(bool canceled, Exception exception)
        {
            if (exception != null)
            {
                if (exception is TimeoutException)
                {
                    SmisProviderLog.DebugLog(Name, DLevel.WARN, Resources.ErrorConfirmTimeout);
                }

                SmisProviderLog.DebugLog(Name, DLevel.ERROR, exception);
            }

            // The watcher's cancel flag and exception are stored through OperationCompleted;
            // Worker reads them back through Canceled and Exception after resuming.
            OperationCompleted(canceled, exception);
            SmisProviderLog.DebugLog(Name, DLevel.INFO, string.Format(Resources.TraceCancelState, canceled));
        }

        #endregion
    }
}

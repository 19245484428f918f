/*
 * Creates a volume on a NetApp aggregate as described by one storage profile, then records it in
 * the CMDB. ValidateParamter runs first, outside the lock. Under the shared lock and a single
 * transaction, the code then reads the disk array, finds the aggregate by the profile's PoolId,
 * and creates the volume there. Next it refreshes the CMDB storage pool's usage, decides the
 * shared flag, and reads the new volume back from ONTAP. It then creates or updates the CMDB
 * volume record and copies the pool's tags onto it. After the commit, the storage pool reservation
 * for the profile is released, and CreatedId holds the CMDB ID of the volume.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
using DiskVolumeDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolume;
using DiskPartitionDao = ZenvoNor.ConfigurationManagement.Dao.DiskPartition;
using StoragePoolDao = ZenvoNor.ConfigurationManagement.Dao.StoragePool;
using TagDao = ZenvoNor.ConfigurationManagement.Dao.Tag;

namespace ZenvoNor.Provider.NetApp
{
    public class BindDiskVolume : NetAppOperationBase, IBindDiskVolume
    {
        private Dictionary<StorageProfile, List<DiskVolume>> storagePoolInfo;
        private StorageProfile storageProfile;

        public Dictionary<StorageProfile, List<DiskVolume>> StoragePoolInfo { get { return storagePoolInfo; } }
        public StorageProfile StorageProfile { get { return this.storageProfile; } }

        /// <summary>
        /// Guid.Empty until Worker reaches the CMDB write. After that it holds the new volume's
        /// ElementId or the existing record's Identifier.
        /// </summary>
        public Guid CreatedId { get; set; }
        public BindDiskVolume(Manager manager, StorageProfile storageProfile)
            : base(manager, false)
        {
            this.storageProfile = storageProfile;
            this.storagePoolInfo = new Dictionary<StorageProfile, List<DiskVolume>>();
            this.CreatedId = Guid.Empty;
        }

        protected override void Worker()
        {
            try
            {
                NetAppProviderLog.DebugLog(
                    this.Name,
                    DLevel.Informational,
                    String.Format(Resources.TraceBindDiskVolume, Resources.Start)
                );

                // Validation happens before the lock is taken, so an invalid profile fails without
                // touching ONTAP or the CMDB.
                ValidateParamter();

                lock (NetAppProvider.OpeLockObj)
                {
                    NetAppProviderLog.DebugLog(this.Name, DLevel.Informational, String.Format(">>>> Get the lock, and began '{0}'.", this.Name));
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        DiskArrayDao arrayDao = tran.GetDao<DiskArrayDao>();
                        DiskVolumeDao volumeDao = tran.GetDao<DiskVolumeDao>();
                        DiskPartitionDao diskPartitionDao = tran.GetDao<DiskPartitionDao>();

                        Model.DiskArray diskArray = arrayDao.Read(storageProfile.TargetGuid);
                        if (null == diskArray)
                        {
                            // エラーログの出力
                            NetAppProviderLog.DebugLog(
                                this.Name,
                                DLevel.Error,
                                Resources.ErrorNotExistDiskArray
                            );

                            // 処理中断
                            throw new OperationException(Resources.ErrorNotExistDiskArray);
                        }

                        ONTAP onTAP = NetAppUtility.DiskArrayToONTAP(diskArray);
                        // The aggregate is looked up by the UUID in PoolId. Unlike in AddStorage,
                        // a missing array or aggregate aborts the operation.
                        Aggregate aggregate = Aggregate.GetByUuid(onTAP, storageProfile.PoolId);
                        if (aggregate == null)
                        {
                            NetAppProviderLog.DebugLog(
                                this.Name,
                                DLevel.Error,
                                Resources.ErrorStoragePoolNotExist
                            );
                            throw new OperationException(Resources.ErrorStoragePoolNotExist);
                        }

                        ModelVolume.VolumeSetting setting = null;
                        // SnapshotReserved is optional. Without it, setting stays null and Create
                        // receives null. With it, the value must parse as an integer or
                        // Convert.ToInt32 throws, failing the operation. Because the lock is held,
                        // that happens before the volume is created.
                        if (storageProfile.ExtendedParameters.ContainsKey("SnapshotReserved") == true)
                        {
                            setting = new ModelVolume.VolumeSetting();

                            setting.SnapshotReserved = Convert.ToInt32(storageProfile.ExtendedParameters["SnapshotReserved"]);
                        }

                        ModelVolume addModelVolume = new ModelVolume(onTAP);
                        {
                            addModelVolume.Name = storageProfile.Name;
                            addModelVolume.Size = storageProfile.Size;
                        }
                        // The volume is created on ONTAP here, before anything is written to the
                        // CMDB.
                        addModelVolume.Create(aggregate.Name, setting);

                        Model.StoragePool cmdbStoragePool = null;
                        // Everything in this try only refreshes the CMDB storage pool. Failures
                        // are logged as warnings and the bind goes on. cmdbStoragePool keeps
                        // whatever value it held when the exception occurred, possibly null.
                        try
                        {
                            StoragePoolDao storagePoolDao = tran.GetDao<StoragePoolDao>();
                            // Only the first pool returned for the array and PoolId is used. If
                            // none is found, the volume gets no StoragePoolId and no tags.
                            foreach (Model.StoragePool storagePool in storagePoolDao.AppendTagToModelList(storagePoolDao.Enumerate(diskArray, storageProfile.PoolId)))
                            {
                                cmdbStoragePool = storagePool;
                                break;
                            }

                            if (cmdbStoragePool == null)
                            {
                                NetAppProviderLog.DebugLog(
                                    this.Name,
                                    DLevel.Warning,
                                    String.Format("Aggregate is not exist in CMDB [{0}][{1}].", diskArray.Name, storageProfile.PoolId)
                                );
                                //処理の継続を行う。
                            }
                            else
                            {
                                // The aggregate is fetched again after Create, so the usage copied
                                // into the CMDB is read after the new volume exists rather than
                                // taken from the object read before it.
                                Aggregate onTAPAggregate = Aggregate.GetByUuid(onTAP, storageProfile.PoolId);
                                if (onTAPAggregate == null)
                                {
                                    NetAppProviderLog.DebugLog(
                                        this.Name,
                                        DLevel.Warning,
                                        String.Format("Aggregate is not exist in ONTAP [{0}][{1}].", diskArray.Name, storageProfile.PoolId)
                                    );
                                    //処理の継続を行う。
                                }
                                else
                                {
                                    NetAppProviderLog.DebugLog(
                                        this.Name,
                                        DLevel.Notice,
                                        String.Format("Update Aggregate [{0}][{1}] usage[{2} -> {3}].", diskArray.Name, storageProfile.PoolId, cmdbStoragePool.Usage, onTAPAggregate.Usage)
                                    );
                                    NetAppUtility.UpdateAggregate(storagePoolDao, cmdbStoragePool, onTAPAggregate, diskArray.Identifier);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            NetAppProviderLog.DebugLog(
                                this.Name,
                                DLevel.Warning,
                                String.Format("Aggregate read failed [{0}].", diskArray.Name),
                                e
                            );
                        }

                        // The shared flag defaults to true. An explicit parameter sets it to false
                        // only for "false", ignoring case; ValidateParamter has already limited
                        // the value to true or false.
                        bool isShared = true;
                        if (storageProfile.ExtendedParameters.ContainsKey(StorageUtility.DISK_VOLUME_SHARED_FLAG) == true)
                        {
                            if (storageProfile.ExtendedParameters[StorageUtility.DISK_VOLUME_SHARED_FLAG].ToLower().Equals("false") == true)
                            {
                                isShared = false;
                            }
                        }
                        else
                        {
                            // 保持しているプロバイダ環境の情報を最新の情報に更新する
                            EnvironmentData.Reload();

                            // When no flag is given, the provider's default is used, read just
                            // after EnvironmentData.Reload.
                            isShared = EnvironmentData.DefaultDiskVolumeSharedFlag;
                            NetAppProviderLog.DebugLog(
                                this.Name,
                                DLevel.Informational,
                                String.Format("isShared={0}.", isShared)
                            );
                        }

                        // The created volume is read back by name. If it cannot be found, the
                        // operation throws, and no CMDB change from this run is committed.
                        ModelVolume nvVolume = VolumeReader.GetByName<ModelVolume>(onTAP, storageProfile.Name);
                        if (null == nvVolume)
                        {
                            NetAppProviderLog.DebugLog(
                                this.Name,
                                DLevel.Error,
                                Resources.ErrorDiskVolumeCreateIsRetryOver
                            );
                            throw new OperationException(Resources.ErrorDiskVolumeCreateIsRetryOver);
                        }
                        DiskVolume volume = nvVolume.ToModel();

                        List<DiskVolume> volumes = new List<DiskVolume>(volumeDao.Enumerate(diskArray));
                        // A CMDB volume with the exact same name, case-sensitive, on this array is
                        // updated rather than duplicated.
                        DiskVolume existVolume = volumes.Find(vol => vol.Name == volume.Name);

                        Guid createdId = Guid.Empty;
                        if (existVolume == null)
                        {
                            // New records start as Auto-managed, Unused, of Normal type. Each one
                            // also gets one empty DiskPartition, which AddStorage later fills with
                            // mount paths.
                            volume.DiskArrayId = diskArray.ElementId;
                            volume.ManagedStatus = ManagedStatus.Auto;
                            volume.ManagedSubStatus = ManagedSubStatus.Unused;
                            volume.Type = DiskVolumeType.Normal;
                            volume.SharedFlag = isShared;

                            if (cmdbStoragePool != null)
                            {
                                volume.StoragePoolId = cmdbStoragePool.Identifier;
                            }

                            volumeDao.Create(volume);
                            createdId = volume.ElementId;

                            DiskPartition partition = new DiskPartition();
                            partition.DiskVolumeId = volume.ElementId;
                            diskPartitionDao.Create(partition);
                        }
                        else
                        {
                            existVolume.Name = volume.Name;
                            existVolume.UniqueId = volume.UniqueId;
                            existVolume.Size = volume.Size;
                            existVolume.Usage = volume.Usage;
                            existVolume.ManagedStatus = ManagedStatus.Auto;
                            existVolume.SharedFlag = isShared;

                            if (cmdbStoragePool != null)
                            {
                                existVolume.StoragePoolId = cmdbStoragePool.Identifier;
                            }

                            // The bit test guarantees DeletePending is set, so the XOR clears only
                            // that flag and leaves the other sub-status bits alone. The existing
                            // record thus returns from pending deletion.
                            if ((existVolume.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending)
                            {
                                existVolume.ManagedSubStatus ^= ManagedSubStatus.DeletePending;
                                NetAppProviderLog.DebugLog(
                                    this.Name,
                                    DLevel.Informational,
                                    String.Format(Resources.TraceChangeManagedDiskVolume, existVolume.Name)
                                );
                            }
                            volumeDao.Update(existVolume);
                            // For an existing record, the ID comes from Identifier. For a new one,
                            // it came from ElementId after Create.
                            createdId = existVolume.Identifier;
                        }

                        this.CreatedId = createdId;

                        {
                            TagDao tagDao = tran.GetDao<TagDao>();

                            // All tags under createdId are deleted first. The volume then carries
                            // only the storage pool's current keywords, or none when there is no
                            // pool or its Tag is empty.
                            tagDao.Delete(createdId);
                            if ((cmdbStoragePool != null) && (!String.IsNullOrEmpty(cmdbStoragePool.Tag)))
                            {
                                IEnumerable<Model.Tag> tags = Model.Tag.CreateFromKeywords(cmdbStoragePool.Tag, createdId, ElementType.DiskVolume);
                                foreach (Model.Tag tag in tags)
                                {
                                    tagDao.Create(tag);
                                }
                            }
                        }

                        NetAppProviderLog.DebugLog(
                            this.Name,
                            DLevel.Informational,
                            String.Format(
                                Resources.TraceDiskVolumeBound,
                                volume.Name,
                                "-" //No unique ID according to spec.
                            )
                        );
                        // The CMDB work for this bind is committed only here.
                        tran.Commit();
                    }
                }

                //ストレージプールの待機属性を解除する
                ReserveStoragePool.Release(storageProfile);

                NetAppProviderLog.DebugLog(
                    this.Name,
                    DLevel.Informational,
                    String.Format(Resources.TraceBindDiskVolume, Resources.End)
                );
            }
            catch (System.Threading.ThreadAbortException)
            {
                NetAppProviderLog.DebugLog(
                    this.Name,
                    DLevel.Informational,
                    String.Format(Resources.TraceOperationCanceled, this.Name)
                );
                // On a thread abort the operation is logged and reported with true, the flag
                // CollectAll passes as Canceled. Release is not called.
                this.OperationCompleted(true);
            }
            catch (Exception e)
            {
                // Other exceptions are converted by ParseException and rethrown.
                throw ParseException(this.Name, e);
            }
        }

        // ストレージプロファイルの必須チェック
        private void ValidateParamter()
        {
            // プールIDの有効性をチェックする
            if (this.storageProfile.PoolId == null)
            {
                // Only a null PoolId is rejected here. An empty string passes and is left to the
                // aggregate lookup to reject.
                NetAppProviderLog.DebugLog(
                    this.Name,
                    DLevel.Error,
                    String.Format(Resources.ErrorIllegalParameter, "PoolId"));

                throw new OperationException(
                    String.Format(Resources.ErrorIllegalParameter, "PoolId"));
            }

            // ディスクボリューム名が指定されていない場合(処理中断)
            if (String.IsNullOrEmpty(storageProfile.Name))
            {
                NetAppProviderLog.DebugLog(
                    this.Name,
                    DLevel.Error,
                    Resources.ErrorNameNotSpecified
                );
                throw new OperationException(Resources.ErrorNameNotSpecified);
            }

            // ディスクボリューム共有属性の有効性をチェックする
            if (storageProfile.ExtendedParameters.ContainsKey(StorageUtility.DISK_VOLUME_SHARED_FLAG) == true)
            {
                // The shared flag is accepted only if it equals Boolean.TrueString or
                // Boolean.FalseString after lowercasing both sides. So "TRUE" passes, while "yes"
                // or "1" fail with ErrorIllegalParameter.
                if (!((storageProfile.ExtendedParameters[StorageUtility.DISK_VOLUME_SHARED_FLAG].ToLower().Equals(Boolean.TrueString.ToLower()) == true) ||
                        (storageProfile.ExtendedParameters[StorageUtility.DISK_VOLUME_SHARED_FLAG].ToLower().Equals(Boolean.FalseString.ToLower()))))
                {
                    NetAppProviderLog.DebugLog(
                    this.Name,
                    DLevel.Error,
                    String.Format(Resources.ErrorIllegalParameter, StorageUtility.DISK_VOLUME_SHARED_FLAG));

                    throw new OperationException(
                        String.Format(Resources.ErrorIllegalParameter, StorageUtility.DISK_VOLUME_SHARED_FLAG));
                }
            }
        }
    }
}

/*
 * Creates a storage volume in a pool on an SMI-S array, or binds one the array hands back, and
 * then records the result in the configuration database (CMDB). Worker first validates the storage
 * profile, then runs everything under a shared lock and a single CMDB transaction: it reads the
 * array record, connects a WBEM client, finds the pool and the configuration service, and asks the
 * array for the element. If the array answers with a job, the operation is suspended until
 * workerResume reports the job's outcome, and the volume is then read from the job. After that the
 * pool's capacity, the disk volume and partition records, the volume's tags and, in some cases,
 * IOPS settings are refreshed before the commit. The pool reservation for the profile is released
 * in the finally block on every exit path.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;
using UsesCapability = ZenvoNor.StorageCapability;


namespace ZenvoNor.Provider.Smis
{

    /// <summary>
    /// Bind DiskVolume Operation Class
    /// <para>
    /// Create or bind the DiskVolume.
    /// </para>
    /// </summary>
    public class BindDiskVolume : SmisOperationBase, IBindDiskVolume
    {

        /// <summary>
        /// Storage Profile
        /// </summary>
        private StorageProfile storageProfile;

        /// <summary>
        /// Gets the Storage Profile.
        /// <returns>Storage Profile</returns>
        /// </summary>
        public StorageProfile StorageProfile
        {
            get { return storageProfile; }
        }

        /// <summary>
        /// Gets or sets the Identifier created by this operation.
        /// </summary>
        public Guid CreatedId { get; set; }

        /// <summary>
        /// Initializes a new instance of the BindDiskVolume class.
        /// </summary>
        /// <param name="manager">Manager Model</param>
        /// <param name="storageProfile">StorageProfile Model</param>
        public BindDiskVolume(Manager manager, StorageProfile storageProfile)
            : base(manager, true)
        {
            this.storageProfile = storageProfile;
            // The operation's time budget comes from the volume-creation timeout setting; the job
            // watcher later receives whatever remains of it through base.TimeLeft.
            this.Timeout = EnvironmentData.CreateStorageVolumeTimeout;
        }

        /// <summary>
        /// Create or bind the DiskVolume.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SmisProviderLog.DebugLog(this.Name, DLevel.Trace, string.Format(Resources.TraceBindDiskVolume, Resources.Start));

                // validate the target parameter
                ValidateParameter();

                // Every operation that locks SmisProvider.OpeLockObj runs one at a time, and the
                // whole bind runs inside this lock, including the CMDB work and the array calls.
                lock (SmisProvider.OpeLockObj)
                {
                    SmisProviderLog.DebugLog(this.Name, DLevel.Trace, string.Format(">>>> Get the lock, and began '{0}'.", this.Name));

                    // get the transaction
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {

                        // create the data access object
                        Dao.Manager daoManager = transaction.GetDao<Dao.Manager>();
                        Dao.DiskArray daoDiskArray = transaction.GetDao<Dao.DiskArray>();
                        Dao.DiskVolume daoDiskVolume = transaction.GetDao<Dao.DiskVolume>();
                        Dao.DiskPartition daoDiskPartition = transaction.GetDao<Dao.DiskPartition>();
                        Dao.StoragePool daoStoragePool = transaction.GetDao<Dao.StoragePool>();

                        daoStoragePool.ExtendedParameterFlag = true;
                        daoDiskVolume.ExtendedParameterFlag = true;

                        // check the existence of array
                        DiskArray array = daoDiskArray.Read(this.storageProfile.TargetGuid);
                        // With no array record there is nothing to bind to, so the operation fails
                        // before any WBEM connection is made; leaving the using and lock blocks
                        // disposes the uncommitted transaction.
                        if (array == null)
                        {
                            SmisProviderLog.DebugLog(this.Name, DLevel.Error, Resources.ErrorNotExistDiskArray);
                            throw new OperationException(Resources.ErrorNotExistDiskArray);
                        }

                        // create the WBEM client object
                        WbemStorageClient wbemClient = null;
                        // ConnectionCheck works on this.Manager, and the manager record is written
                        // back on both outcomes. On failure it is committed at once before the
                        // rethrow, so the connection state is saved even though the operation
                        // fails.
                        try
                        {
                            wbemClient = ConnectionCheck(this.Manager, this.Manager.ExtendedParameters["Namespace"]);
                        }
                        catch (Exception)
                        {
                            daoManager.Update(this.Manager);
                            transaction.Commit();
                            throw;
                        }
                        // On success the manager update stays pending and is committed only with
                        // the rest of the transaction at the end.
                        daoManager.Update(this.Manager);

                        // initialize client
                        wbemClient.CIMNameSpace = wbemClient.DefaultNameSpace = array.ExtendedParameters["Namespace"];
                        // The array's namespace must be set as both the current and the default
                        // namespace before Initialize, which loads the client settings from the
                        // SMI-S client folder under the configuration directory.
                        wbemClient.Initialize(System.IO.Path.Combine(Utility.GetConfDirectoryPath(), EnvironmentData.SmisClientConfFld));

                        // get the ComputerSystem object
                        ComputerSystemObj system = ComputerSystemObj.GetInstance(wbemClient, array.ExtendedParameters["RawInstanceName"]);

                        // get the StorageConfigurationService object
                        StorageConfigurationServiceObj service = null;

                        // Only the first configuration service returned is used; the enumeration
                        // order decides which one that is.
                        foreach (StorageConfigurationServiceObj element in system.EnumerateStorageConfigurationService())
                        {
                            service = element;
                            break;
                        }

                        // An array that exposes no configuration service cannot create volumes, so
                        // this is reported as NotSupportedException rather than
                        // OperationException.
                        if (service == null)
                        {
                            SmisProviderLog.DebugLog(this.Name, DLevel.Error, string.Format(Resources.ErrorNotExistService, "Storage Configuration Service", system.Name));
                            throw new NotSupportedException(string.Format(Resources.ErrorNotExistService, "Storage Configuration Service", system.Name));
                        }

                        // get the StoragePool object
                        List<StoragePoolObj> poolList = new List<StoragePoolObj>(system.EnumerateStoragePool());
                        // The array's pools are matched against the profile's PoolId; a pool known
                        // to the CMDB but absent on the array fails here.
                        StoragePoolObj storagePool = poolList.Find((StoragePoolObj pool) => { return pool.PoolID == this.storageProfile.PoolId; });
                        if (storagePool == null)
                        {
                            SmisProviderLog.DebugLog(this.Name, DLevel.Error, Resources.ErrorStoragePoolNotExist);
                            throw new OperationException(Resources.ErrorStoragePoolNotExist);
                        }

                        // create or bind the StorageVolume object
                        StorageElementType elementType = StorageElementType.StorageVolume;

                        // The snapshot-destination bit is checked first and always yields a plain
                        // StorageVolume, even in a thin pool. For example, a DiskType with both
                        // SnapshotDestinationVolume and UsePool set gives StorageVolume.
                        // Otherwise, UsePool or a thin pool gives ThinlyProvisionedVolume.
                        if ((this.storageProfile.DiskType & DiskType.SnapshotDestinationVolume) == DiskType.SnapshotDestinationVolume)
                        {
                            elementType = StorageElementType.StorageVolume;
                        }
                        else if ((this.storageProfile.DiskType & DiskType.UsePool) == DiskType.UsePool)
                        {
                            elementType = StorageElementType.ThinlyProvisionedVolume;
                        }
                        else if (SmisUtility.IsThinPool(storagePool))
                        {
                            elementType = StorageElementType.ThinlyProvisionedVolume;
                        }

                        // The response carries either a job-start return code, meaning the element
                        // will appear later, or an immediate result with the element in the
                        // TheElement output parameter.
                        CIM cim = service.CreateOrModifyElementFromStoragePool(
                            this.storageProfile.Name,
                            this.storageProfile.Size,
                            storagePool.InstanceName,
                            elementType);

                        StorageVolumeObj storageVolume = null;

                        #region Analysis of operation result

                        // The return value is compared as a string with the job-start code; any
                        // other value, including error codes, goes to the TheElement branch.
                        if (cim._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString() == SMISObjectBase.CIM_RETURN_JOBSTART)
                        {
                            // watching the job state
                            base.OperationSuspend(new InvokeStatusWatcher(base.Manager, wbemClient, cim, JobState.Completed, base.TimeLeft), new OperationBase.OperationResumeCallback(this.workerResume));
                            // workerResume records cancellation or failure through
                            // OperationCompleted. Returning here skips the commit, so no CMDB
                            // change from this run is saved, apart from what was committed
                            // earlier; the finally block still releases the reservation.
                            if (base.Canceled || base.Exception != null)
                            {
                                return;
                            }

                            // get the StorageVolume created by the job
                            foreach (StorageVolumeObj element in JobObj.EnumerateStorageVolume(wbemClient, SmisUtility.GetOutParam(cim, "Job")))
                            {
                                // Only the first volume associated with the finished job is taken.
                                storageVolume = element;
                                break;
                            }
                        }
                        else
                        {
                            storageVolume = StorageVolumeObj.GetInstance(wbemClient, SmisUtility.GetOutParam(cim, "TheElement"));
                        }
                        #endregion

                        // Both branches can end without a volume, so no CMDB record is written
                        // when the array returns nothing usable.
                        if (storageVolume == null)
                        {
                            SmisProviderLog.DebugLog(this.Name, DLevel.Error, Resources.ErrorOperationResultNoData);
                            throw new OperationException(Resources.ErrorOperationResultNoData);
                        }

                        // The array may choose its own element name. The volume is renamed only
                        // when the profile gives a non-empty name that differs, and the CMDB
                        // record later takes storageVolume.ElementName.
                        if (!string.IsNullOrEmpty(this.storageProfile.Name) && this.storageProfile.Name != storageVolume.ElementName)
                        {
                            SmisProviderLog.DebugLog(this.Name, DLevel.Information, string.Format("UpdateName: {0} -> {1}", storageVolume.ElementName, this.storageProfile.Name));
                            storageVolume.UpdateName(this.storageProfile.Name);
                        }

                        #region StoragePool update
                        List<StoragePool> poolModelList = new List<StoragePool>(daoStoragePool.AppendTagToModelList(daoStoragePool.Enumerate(array, this.storageProfile.PoolId)));
                        StoragePool poolModel = poolModelList.Find((StoragePool pool) => { return pool.PoolId == this.storageProfile.PoolId; });
                        // A pool missing from the CMDB is only a warning. poolModel then stays
                        // null, which leaves the volume's StoragePoolId unset and skips the tag
                        // copy and IOPS steps below.
                        if (poolModel == null)
                        {
                            SmisProviderLog.DebugLog(this.Name, DLevel.Warning, string.Format("StoragePool is not exist in CMDB [{0}][{1}].", array.Name, this.storageProfile.PoolId));
                        }
                        else
                        {

                            StoragePoolObj instPool = StoragePoolObj.GetInstance(wbemClient, poolModel.ExtendedParameters["RawInstanceName"]);
                            if (instPool == null)
                            {
                                SmisProviderLog.DebugLog(this.Name, DLevel.Warning, string.Format("StoragePool is not exist in Storage [{0}][{1}].", array.Name, poolModel.PoolId));
                            }
                            else
                            {
                                UInt64 size = 0;
                                UInt64 consumableBlocks = 0;
                                UInt64 thinProvisionedAvailableSpace = 0;
                                UInt64 allocatedSize = 0;
                                // The four capacities read from the array overwrite the CMDB pool
                                // values: size goes to Size, consumableBlocks to Usage,
                                // thinProvisionedAvailableSpace to PhysicalSize and allocatedSize
                                // to ConsumedSize. Convert.ToInt64 throws OverflowException for
                                // values above long.MaxValue.
                                SmisUtility.GetPoolCapacity(instPool, out size, out consumableBlocks, out thinProvisionedAvailableSpace, out allocatedSize);

                                // update the StoragePool in CMDB
                                SmisProviderLog.DebugLog(this.Name, DLevel.Information, string.Format("Update StoragePool [{0}][{1}] size[{2} -> {3}].", array.Name, instPool.PoolID, poolModel.Size, size));
                                SmisProviderLog.DebugLog(this.Name, DLevel.Information, string.Format("Update StoragePool [{0}][{1}] usage[{2} -> {3}].", array.Name, instPool.PoolID, poolModel.Usage, consumableBlocks));
                                SmisProviderLog.DebugLog(this.Name, DLevel.Information, string.Format("Update StoragePool [{0}][{1}] physicalSize[{2} -> {3}].", array.Name, instPool.PoolID, poolModel.PhysicalSize, thinProvisionedAvailableSpace));
                                SmisProviderLog.DebugLog(this.Name, DLevel.Information, string.Format("Update StoragePool [{0}][{1}] consumedSize[{2} -> {3}].", array.Name, instPool.PoolID, poolModel.ConsumedSize, allocatedSize));

                                poolModel.Name = instPool.ElementName;
                                poolModel.Size = Convert.ToInt64(size);
                                poolModel.Usage = Convert.ToInt64(consumableBlocks);
                                poolModel.PhysicalSize = Convert.ToInt64(thinProvisionedAvailableSpace);
                                poolModel.ConsumedSize = Convert.ToInt64(allocatedSize);

                                // The pool type is derived again from the array, so a pool that
                                // became thin on the array is stored as BestEffort.
                                poolModel.Type = SmisUtility.IsThinPool(instPool) ? StoragePoolType.BestEffort : StoragePoolType.Thick;

                                daoStoragePool.Update(poolModel);
                            }
                        }
                        #endregion

                        #region CMDB disk volume update

                        // The size is computed in MiB. For example, 2097152 consumable blocks of
                        // 512 bytes give 1073741824 bytes, and dividing by 1048576 gives 1024. It
                        // is later narrowed with Convert.ToInt32, which throws for values above
                        // int.MaxValue.
                        UInt64 blockSize = storageVolume.ConsumableBlocks * storageVolume.BlockSize / (1024 * 1024);
                        UInt64 consumedSize = 0;

                        // Consumed space is read only for thin volumes, from the first pool
                        // allocation found, in MiB; thick volumes and thin volumes with no
                        // allocation keep 0.
                        if (storageVolume.ThinlyProvisioned)
                        {
                            IEnumerable<AllocatedFromStoragePoolObj> allocatedFromStoragePoolEnumerator = storageVolume.EnumerateAllocatedFromStoragePool();
                            foreach (AllocatedFromStoragePoolObj allocatedFromStoragePool in allocatedFromStoragePoolEnumerator)
                            {
                                consumedSize = allocatedFromStoragePool.SpaceConsumed / (1024 * 1024);
                                break;
                            }
                        }

                        // ValidateParameter has already limited the profile value to "true" or
                        // "false" in any letter case, so only "false" needs checking here.
                        bool isShared = true;
                        if (this.storageProfile.ExtendedParameters.ContainsKey(StorageUtility.DISK_VOLUME_SHARED_FLAG))
                        {
                            if (this.storageProfile.ExtendedParameters[StorageUtility.DISK_VOLUME_SHARED_FLAG].ToLower().Equals("false"))
                            {
                                isShared = false;
                            }
                        }
                        else
                        {
                            // Configuration is reloaded before its default shared flag is read, so
                            // the value comes from the current settings and not from values cached
                            // earlier.
                            EnvironmentData.Reload();
                            isShared = EnvironmentData.DefaultDiskVolumeSharedFlag;
                            SmisProviderLog.DebugLog(this.Name, DLevel.Trace, string.Format("isShared={0}.", isShared));
                        }


                        List<DiskVolume> diskVolumeList = new List<DiskVolume>(daoDiskVolume.Enumerate(array));
                        // Existing CMDB volumes are matched by their LUNName entry against the
                        // array volume's Name; this decides between creating a record and updating
                        // one.
                        DiskVolume diskVolume = diskVolumeList.Find(delegate(DiskVolume vol)
                        {
                            return vol.ExtendedParameters["LUNName"] == storageVolume.Name;
                        });
                        if (diskVolume == null)
                        {
                            // New records are linked to the array, get no controller and start as
                            // Managed with no sub status; UniqueId is stored in lower case.
                            diskVolume = new DiskVolume();
                            diskVolume.Name = storageVolume.ElementName;
                            diskVolume.Number = storageVolume.DeviceID;
                            diskVolume.Type = DiskVolumeType.SimpleVolume;
                            diskVolume.Size = Convert.ToInt32(blockSize);
                            diskVolume.DiskArrayId = array.ElementId;
                            diskVolume.DiskControllerId = System.Guid.Empty;
                            diskVolume.ManagedStatus = ManagedStatus.Managed;
                            diskVolume.ManagedSubStatus = ManagedSubStatus.None;
                            diskVolume.UniqueId = storageVolume.OtherIdentifyingInfo.ToLower();
                            diskVolume.SharedFlag = isShared;
                            diskVolume.ExtendedParameters["LUNName"] = storageVolume.Name;
                            diskVolume.ExtendedParameters["RawInstanceName"] = storageVolume.InstanceName.ToXml();

                            if (poolModel != null)
                            {
                                diskVolume.StoragePoolId = poolModel.Identifier;
                            }

                            diskVolume.ConsumedSize = Convert.ToInt64(consumedSize);

                            // if not find, then create device
                            daoDiskVolume.Create(diskVolume);
                            // Each newly created volume gets one empty partition record, linked
                            // through the volume's ElementId read after Create.
                            DiskPartition diskpartition = new DiskPartition();
                            diskpartition.DiskVolumeId = diskVolume.ElementId;
                            daoDiskPartition.Create(diskpartition);
                        }
                        else
                        {
                            // if find, then update
                            diskVolume.Name = storageVolume.ElementName;
                            diskVolume.Number = storageVolume.DeviceID;
                            diskVolume.Type = DiskVolumeType.SimpleVolume;
                            diskVolume.Size = Convert.ToInt32(blockSize);
                            diskVolume.ManagedStatus = ManagedStatus.Managed;
                            diskVolume.UniqueId = storageVolume.OtherIdentifyingInfo.ToLower();
                            diskVolume.SharedFlag = isShared;
                            diskVolume.ExtendedParameters["RawInstanceName"] = storageVolume.InstanceName.ToXml();
                            if (poolModel != null)
                            {
                                diskVolume.StoragePoolId = poolModel.Identifier;
                            }
                            diskVolume.ConsumedSize = Convert.ToInt64(consumedSize);

                            // clear the ManagedUnknown sub status
                            if ((diskVolume.ManagedSubStatus & ManagedSubStatus.ManagedUnknown) == ManagedSubStatus.ManagedUnknown)
                            {
                                // XOR is applied only after the bit was found set, so it always
                                // clears the bit and never turns it on.
                                diskVolume.ManagedSubStatus ^= ManagedSubStatus.ManagedUnknown;
                                SmisProviderLog.DebugLog(this.Name, DLevel.Trace, string.Format(Resources.TraceChangeManagedDiskVolume, diskVolume.Name));
                            }
                            daoDiskVolume.Update(diskVolume);
                        }

                        // CreatedId gets the ElementId of the created or updated record, and it is
                        // set even when the record already existed.
                        this.CreatedId = diskVolume.ElementId;

                        #endregion

                        #region Tag update

                        Dao.Tag daoTag = transaction.GetDao<Dao.Tag>();
                        // All existing tags of the volume are deleted before new ones are made. A
                        // volume whose pool has no Tag, or whose pool is not in the CMDB, ends up
                        // with no tags.
                        daoTag.Delete(diskVolume.Identifier);

                        // create tags
                        if (poolModel != null && !string.IsNullOrEmpty(poolModel.Tag))
                        {
                            // The pool's Tag keyword string is split into one tag per keyword,
                            // each attached to this volume.
                            IEnumerable<Tag> tagEnumerator = Tag.CreateFromKeywords(poolModel.Tag, diskVolume.Identifier, ElementType.DiskVolume);
                            foreach (Tag tag in tagEnumerator)
                            {
                                daoTag.Create(tag);
                            }
                        }

                        #endregion

                        #region Update CMDB IOPS for VNX

                        ManufacturerId manufacturerId = StorageUtility.GetManufacturer(array.Manufacturer);
                        // IOPS limits are written only when all three conditions hold: the array
                        // has the IO performance control capability, its manufacturer maps to EMC,
                        // and the pool record is known.
                        if ((array.UsesCapability & UsesCapability.IO_PERFORMANCE_CONTROL) == UsesCapability.IO_PERFORMANCE_CONTROL
                            && manufacturerId == ManufacturerId.EMC
                            && poolModel != null)
                        {
                            //IO Limit settings
                            StorageUtility.UpdateIOPS(
                                transaction
                                , array
                                , poolModel.Identifier
                                , diskVolume.ElementId
                                , (lvl, message, e) => {
                                    SmisProviderLog.DebugLog(Name, lvl, message, e);
                                });
                        }

                        #endregion

                        // completion messages
                        SmisProviderLog.DebugLog(Name, DLevel.Information, string.Format(Resources.TraceDiskVolumeBound, storageVolume.Name, storageVolume.DeviceID));
                        // The notice reports the CMDB record's name and number, while the log line
                        // before it reports the array volume's name and DeviceID.
                        NotifyMessage(EventHistoryLevel.Information, Resources.TraceDiskVolumeBound, diskVolume.Name, diskVolume.Number);
                        // Committing last means an exception anywhere above discards every CMDB
                        // change of this run, except the manager update committed on a failed
                        // connection.
                        transaction.Commit();
                    }
                }

                // completion of log data
                SmisProviderLog.DebugLog(this.Name, DLevel.Trace, string.Format(Resources.TraceBindDiskVolume, Resources.End));
            }
            catch (ThreadAbortException)
            {
                // An aborted thread is reported as a cancellation with no exception, not as a
                // failure.
                SmisProviderLog.DebugLog(this.Name, DLevel.Trace, string.Format(Resources.TraceOperationCanceled, this.Name));
                this.OperationCompleted(true, null);
            }
            catch (Exception e)
            {
                // Every other exception is converted by ParseException and rethrown, after the
                // finally block has released the pool reservation.
                throw ParseException(this.Name, e);
            }
            finally
            {
                // realese reserve
                ReserveStoragePool.Release(storageProfile);
            }
        }

        #region private

        /// <summary>
        /// Check the validity of the rule storage profile parameters.
        /// </summary>
        private void ValidateParameter()
        {
            // PoolId is required because both the array pool lookup and the CMDB pool lookup use
            // it.
            if (storageProfile.PoolId == null)
            {
                SmisProviderLog.DebugLog(this.Name, DLevel.Error, string.Format(Resources.ErrorIllegalParameter, "PoolId"));
                throw new OperationException(string.Format(Resources.ErrorIllegalParameter, "PoolId"));
            }
            // The shared flag is optional. When it is present, it must be "true" or "false" in any
            // letter case, and any other value fails the operation before the lock is taken.
            if (this.storageProfile.ExtendedParameters.ContainsKey(StorageUtility.DISK_VOLUME_SHARED_FLAG))
            {
                // The empty branch accepts the two allowed values; only the else branch acts.
                if (this.storageProfile.ExtendedParameters[StorageUtility.DISK_VOLUME_SHARED_FLAG].ToLower().Equals("true") ||
                    this.storageProfile.ExtendedParameters[StorageUtility.DISK_VOLUME_SHARED_FLAG].ToLower().Equals("false"))
                {
                }
                else
                {
                    SmisProviderLog.DebugLog(this.Name, DLevel.Error, string.Format(Resources.ErrorIllegalParameter, StorageUtility.DISK_VOLUME_SHARED_FLAG));
                    throw new OperationException(string.Format(Resources.ErrorIllegalParameter, StorageUtility.DISK_VOLUME_SHARED_FLAG));
                }
            }
        }

        /// <summary>
        /// This callback is passed to OperationSuspend for the job wait. It logs the exception,
        /// with an extra warning when the wait timed out, then reports the job's outcome through
        /// OperationCompleted. Worker checks Canceled and Exception afterwards to decide whether to
        /// continue.
        /// </summary>
        private void workerResume(bool canceled, System.Exception exception)
        {
            if (exception != null)
            {
                if (exception is TimeoutException)
                {
                    SmisProviderLog.DebugLog(this.Name, DLevel.Warning, Resources.ErrorConfirmTimeout);
                }
                SmisProviderLog.DebugLog(this.Name, DLevel.Error, exception);
            }
            // call-back calling thread
            base.OperationCompleted(canceled, exception);

            // The cancel state is logged only after OperationCompleted has been called with it.
            SmisProviderLog.DebugLog(this.Name, DLevel.Trace, string.Format(Resources.TraceCancelState, canceled));
        }

        #endregion
    }
}

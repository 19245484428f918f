/*
 * Deletes a named disk volume from a disk array through its storage management server, then
 * removes it from the CMDB. Worker validates the name, takes SmisProvider.OpeLockObj and does all
 * its work inside one CMDB transaction. In order, it checks the connection, locates the volume
 * from its CMDB record or by scanning the array's pools, and asks the Storage Configuration
 * Service to return the volume to its pool. It then refreshes that pool's capacity and, on
 * bandwidth-controlled arrays, its IOPS values. When the deletion runs as a job, the worker
 * suspends until workerResume reports the outcome, and the transaction is committed only at the
 * very end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.WBEM;
using DiskArrayServiceCapability = ZenvoNor.StorageCapability;
using ZenvoNor.WBEM.Storage;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement;
using System.IO;

namespace ZenvoNor.Provider.Smis
{
    public class UnbindDiskVolume : SmisOperationBase, IUnbindDiskVolume
    {
        private StorageProfile storageProfile;

        public StorageProfile StorageProfile
        {
            get { return storageProfile; }
        }

        public UnbindDiskVolume(Manager manager, StorageProfile storageProfile)
            : base(manager, true)
        {
            this.storageProfile = storageProfile;
            Timeout = EnvironmentData.DeleteStorageVolumeTimeout;
        }

        protected override void Worker()
        {
            try
            {
                SmisProviderLog.DebugLog(Name, DLevel.Enter, string.Format(Resources.TraceUnbindDiskVolume, Resources.Start));
                
                //Validate parameters
                ValidateParameter();
                
                // The lock is held until after the commit, so no other operation sharing it runs
                // while the volume and pool are read, deleted and refreshed.
                lock (SmisProvider.OpeLockObj)
                {
                    SmisProviderLog.DebugLog(Name, DLevel.Enter, string.Format(">>>> Get the lock, and began '{0}'.", Name));

                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        Dao.Manager managerDao = transaction.GetDao<Dao.Manager>();
                        Dao.DiskArray diskarrayDao = transaction.GetDao<Dao.DiskArray>();
                        Dao.StoragePool storagePoolDao = transaction.GetDao<Dao.StoragePool>();
                        Dao.DiskVolume diskvolumeDao = transaction.GetDao<Dao.DiskVolume>();
                        storagePoolDao.ExtendedParameterFlag = true;
                        diskvolumeDao.ExtendedParameterFlag = true;

                        //Read DiskArray from CMDB.
                        DiskArray diskArray = diskarrayDao.Read(storageProfile.TargetGuid);
                        // A missing array is an error raised before any contact with the storage
                        // server.
                        if (diskArray == null)
                        {
                            SmisProviderLog.DebugLog(Name, DLevel.Error, Resources.ErrorNotExistDiskArray);
                            throw new OperationException(Resources.ErrorNotExistDiskArray);
                        }

                        //Execute a wbem request and test connection
                        WbemStorageClient client = null;
                        try
                        {
                            client = ConnectionCheck(Manager, Manager.ExtendedParameters["Namespace"]);
                        }
                        catch (Exception)
                        {
                            // The manager is updated and committed before rethrowing, so the
                            // manager update is kept even though the connection check failed and
                            // nothing else is written.
                            managerDao.Update(Manager);
                            transaction.Commit();
                            throw;
                        }

                        //Update Manager(LastSucessDate,NextInformationValue)
                        managerDao.Update(Manager);

                        //Instance an instance of WbemStorageClient class and set settings related to Server access.
                        client.CIMNameSpace = client.DefaultNameSpace = diskArray.ExtendedParameters["Namespace"];
                        // Just before this, the client's namespace is switched from the manager's,
                        // which the connection check used, to the disk array's; the client
                        // configuration is then loaded from the Smis client folder.
                        client.Initialize(Path.Combine(Utility.GetConfDirectoryPath(), EnvironmentData.SmisClientConfFld));

                        //Instance ComputerSystem
                        ComputerSystemObj computer = ComputerSystemObj.GetInstance(client, diskArray.ExtendedParameters["RawInstanceName"]);
                        // Laod StorageConfigurationService.
                        StorageConfigurationServiceObj service = null;
                        // Only the first Storage Configuration Service of the computer system is
                        // used; if there is none, the operation fails with NotSupportedException.
                        foreach (StorageConfigurationServiceObj tmp in computer.EnumerateStorageConfigurationService())
                        {
                            service = tmp;
                            break;
                        }
                        if (service == null)
                        {
                            SmisProviderLog.DebugLog(Name, DLevel.Error, string.Format(Resources.ErrorNotExistService, "Storage Configuration Service", computer.Name));
                            throw new NotSupportedException(string.Format(Resources.ErrorNotExistService, "Storage Configuration Service", computer.Name));
                        }

                        //Read DiskVolume from CMDB.
                        List<DiskVolume> volumes = new List<DiskVolume>(diskvolumeDao.Enumerate(diskArray));
                        // The match is by exact name, and Find returns the first CMDB volume with
                        // that name.
                        DiskVolume vol = volumes.Find(delegate(DiskVolume v) { return v.Name == storageProfile.Name; });

                        StoragePool strPool = null;
                        StorageVolumeObj strVolume = null;
                        // Without a CMDB record the volume may still exist on the array, so the
                        // pools are scanned for a volume whose ElementName equals the requested
                        // name, and the first hit ends the scan. Its pool is then matched to a
                        // CMDB pool by PoolId, which leaves strPool null if the CMDB lacks that
                        // pool.
                        if (vol == null)
                        {
                            // Scan DiskVolume from Storage.
                            List<StoragePool> pools = new List<StoragePool>(storagePoolDao.Enumerate(diskArray));
                            List<StoragePoolObj> concretePools = new List<StoragePoolObj>(computer.EnumerateStoragePool());
                            foreach (StoragePoolObj concretePool in concretePools)
                            {
                                List<StorageVolumeObj> vols = new List<StorageVolumeObj>(concretePool.EnumerateStorageVolume());
                                strVolume = vols.Find(delegate(StorageVolumeObj volume) { return volume.ElementName == storageProfile.Name; });
                                if (strVolume != null)
                                {
                                    strPool = pools.Find(delegate(StoragePool pool) { return pool.PoolId == concretePool.PoolID; });
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // With a CMDB record, the pool comes from the record's StoragePoolId
                            // and the array volume from its stored RawInstanceName.
                            strPool = storagePoolDao.Read(vol.StoragePoolId);
                            strVolume = StorageVolumeObj.GetInstance(client, vol.ExtendedParameters["RawInstanceName"]);
                        }
                        // When no array volume is found, ReturnToStoragePool is skipped; an
                        // existing CMDB record is still deleted below.
                        if (strVolume != null)
                        {
                            // Delete volume on Storage.
                            CIM cim = service.ReturnToStoragePool(strVolume.InstanceName);
                            // A job-started return means deletion continues asynchronously. The
                            // worker suspends until the watcher resumes it through workerResume.
                            // A zero return means the deletion finished; any other value fails
                            // the operation and nothing is committed.
                            if (cim._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString() == SMISObjectBase.CIM_RETURN_JOBSTART)
                            {
                                //Start async thread.
                                OperationSuspend(new InvokeStatusWatcher(Manager, client, cim, JobState.LifeCycleInService, TimeLeft), workerResume);

                                //Check cancel state.
                                if (Canceled || 
                                    Exception != null) return;
                            }
                            else if (cim._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString() != "0")
                            {
                                // Any return value other than job-started or "0" stops here,
                                // before the commit, so the CMDB volume record and the pool values
                                // stay as they were.
                                string message = string.Format("ReturnToStoragePool failed [{0}][{1}] return value [{2}].", diskArray.Name, storageProfile.Name, cim._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString());
                                SmisProviderLog.DebugLog(Name, DLevel.Error, message);
                                throw new OperationException(message);
                            }
                        }
                        // Reached after a synchronous success, after a job that finished without
                        // cancel or error, or when no array volume was found.
                        if (vol != null)
                        {
                            // Delete volume on CMDB.
                            diskvolumeDao.Delete(vol);
                            SmisProviderLog.DebugLog(Name, DLevel.Info, string.Format(Resources.TraceDiskVolumeUnbound, vol.Name, vol.Number));
                        }

                        // A missing pool only logs a warning; the volume deletion is still
                        // committed.
                        if (strPool == null)
                        {
                            SmisProviderLog.DebugLog(Name, DLevel.Warn, string.Format("StoragePool is not exist in CMDB [{0}][{1}].", diskArray.Name, storageProfile.PoolId));
                        }
                        else
                        {
                            StoragePoolObj concretePool = StoragePoolObj.GetInstance(client, strPool.ExtendedParameters["RawInstanceName"]);
                            // A pool that no longer exists on the array skips the capacity refresh
                            // but not the IOPS update below.
                            if (concretePool == null)
                            {
                                SmisProviderLog.DebugLog(Name, DLevel.Warn, string.Format("StoragePool is not exist in Storage [{0}][{1}].", diskArray.Name, strPool.PoolId));
                            }
                            else
                            {
                                //get storagepool params from ecmgmtserver.
                                ulong size = 0;
                                ulong usage = 0;
                                ulong physicalSize = 0;
                                ulong consumedSize = 0;
                                // Capacities are read from the array after the deletion, so the
                                // pool record reflects the freed space; the old and new values of
                                // each are logged first.
                                SmisUtility.GetPoolCapacity(concretePool, out size, out usage, out physicalSize, out consumedSize);

                                SmisProviderLog.DebugLog(Name, DLevel.Info, string.Format("Update StoragePool [{0}][{1}] size[{2} -> {3}].", diskArray.Name, concretePool.PoolID, strPool.Size, size));
                                SmisProviderLog.DebugLog(Name, DLevel.Info, string.Format("Update StoragePool [{0}][{1}] usage[{2} -> {3}].", diskArray.Name, concretePool.PoolID, strPool.Usage, usage));
                                SmisProviderLog.DebugLog(Name, DLevel.Info, string.Format("Update StoragePool [{0}][{1}] physicalSize[{2} -> {3}].", diskArray.Name, concretePool.PoolID, strPool.PhysicalSize, physicalSize));
                                SmisProviderLog.DebugLog(Name, DLevel.Info, string.Format("Update StoragePool [{0}][{1}] consumedSize[{2} -> {3}].", diskArray.Name, concretePool.PoolID, strPool.ConsumedSize, consumedSize));

                                //update info.
                                strPool.Name = concretePool.ElementName;
                                // Convert.ToInt64 throws OverflowException for a value above
                                // long.MaxValue, which fails the whole operation through
                                // ParseException before the commit.
                                strPool.Size = Convert.ToInt64(size);
                                strPool.Usage = Convert.ToInt64(usage);
                                strPool.PhysicalSize = Convert.ToInt64(physicalSize);
                                strPool.ConsumedSize = Convert.ToInt64(consumedSize);
                                strPool.Type = SmisUtility.IsThinPool(concretePool) ? StoragePoolType.Thin : StoragePoolType.Thick;

                                storagePoolDao.Update(strPool);
                            }

                            var manufacturer = StorageUtility.GetManufacturer(diskArray.Manufacturer);
                            // This is the same condition as SmisProvider.IsSupportedIOPS,
                            // evaluated against the array already read in this transaction; it
                            // runs only when the pool is known in the CMDB.
                            if ((diskArray.UsesCapability & DiskArrayServiceCapability.BandwidthControl) == DiskArrayServiceCapability.BandwidthControl
                                && manufacturer == ManufacturerId.Hitachi)
                            {
                                StorageUtility.UpdateIOPS(transaction,
                                    diskArray,
                                    strPool.Identifier,
                                    Guid.Empty,
                                    (lvl, message, e) => {
                                        SmisProviderLog.DebugLog(Name, lvl, message, e);
                                    });
                            }
                        }

                        // This single commit covers the manager update, the CMDB volume deletion,
                        // the pool update and any IOPS update.
                        transaction.Commit();
                    }
                }
                
                SmisProviderLog.DebugLog(Name, DLevel.Enter, string.Format(Resources.TraceUnbindDiskVolume, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort is reported as a canceled completion instead of being rethrown as
                // an error.
                SmisProviderLog.DebugLog(Name, DLevel.Enter, string.Format(Resources.TraceOperationCanceled, Name));
                OperationCompleted(true, null);
            }
            catch (Exception e)
            {
                // Any other failure is converted by ParseException before it is rethrown to the
                // caller.
                throw ParseException(Name, e);
            }
        }

        /// <summary>
        /// Only the volume name is required, because both the CMDB lookup and the array scan match
        /// on it.
        /// </summary>
        private void ValidateParameter()
        {
            if (String.IsNullOrEmpty(storageProfile.Name))
            {
                SmisProviderLog.DebugLog(Name, DLevel.Error, Resources.ErrorNameNotSpecified);
                throw new OperationException(Resources.ErrorNameNotSpecified);
            }
        }

        /// <summary>
        /// Called by the job watcher: a timeout gets an extra warning, then any exception is
        /// logged, and the operation is completed with the watcher's cancel flag and exception.
        /// </summary>
        private void workerResume(bool canceled, Exception exception)
        {
            if (exception != null)
            {
                if (exception is TimeoutException)
                {
                    SmisProviderLog.DebugLog(Name, DLevel.Warn, Resources.ErrorConfirmTimeout);
                }
                SmisProviderLog.DebugLog(Name, DLevel.Error, exception);
            }
            OperationCompleted(canceled, exception);
            SmisProviderLog.DebugLog(Name, DLevel.Enter, string.Format(Resources.TraceCancelState, canceled));
        }
    }
}

/*
 * Deletes one named volume from a NetApp array and removes its CMDB record. Worker validates the
 * profile name before taking the shared operation lock, then inside one CMDB transaction reads the
 * array, deletes the volume on the storage when it exists there, and deletes the first CMDB volume
 * with the same name after refreshing its storage pool usage from the array's aggregate. A missing
 * array throws OperationException, while a failed pool refresh is only logged and does not stop
 * the deletion.
 */
namespace ZenvoNor.Provider.NetApp
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Resources = ZenvoNor.Provider.Resources;
    using Dlevel = ZenvoNor.DLevel;
    using global::NetApp.Manage;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;
    using Manager = ZenvoNor.Model.Manager;
    using StorageProfile = ZenvoNor.Model.StorageProfile;
    using DiskArray = ZenvoNor.Model.DiskArray;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using StoragePool = ZenvoNor.Model.StoragePool;
    using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
    using DiskVolumeDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolume;
    using StoragePoolDao = ZenvoNor.ConfigurationManagement.Dao.StoragePool;

    #region UnbindDiskVolume

    /// <summary>
    /// It is a class which performs cancellation of the disk volume.
    /// </summary>
    public class UnbindDiskVolume : NetAppOperationBase, IUnbindDiskVolume
    {
        #region [Property]

        /// <summary>
        /// Set once by the constructor; its Name picks the volume on both the storage and the CMDB,
        /// and its TargetGuid picks the array.
        /// </summary>
        private StorageProfile storageProfile;
        /// <summary>
        /// It is a storage profile member of the managed disk volume.
        /// </summary>
        public StorageProfile StorageProfile
        {
            get { return storageProfile; }
        }
        #endregion

        /// <summary>
        /// A default constructor.
        /// </summary>
        /// <param name="manager">Management of operation callback.</param>
        /// <param name="storageProfile">An object of the storage profile.</param>
        public UnbindDiskVolume(Manager manager,StorageProfile storageProfile)
            : base(manager, false)
        {
            this.storageProfile = storageProfile;
        }

        /// <summary>
        /// Method Worker() which performs operation.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, String.Format(Resources.TraceUnbindDiskVolume, Resources.Start));
                // Runs before the lock, so an empty name fails fast without waiting for other
                // operations or opening a transaction.
                ValidateParamter();

                lock (NetAppProvider.OpeLockObj)
                {
                    NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, string.Format(">>>> Get the lock, and began '{0}'.", Name));
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        DiskArrayDao diskArrayDao = transaction.GetDao<DiskArrayDao>();
                        DiskVolumeDao diskVolumeDao = transaction.GetDao<DiskVolumeDao>();

                        DiskArray diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
                        if (null == diskArray)
                        {
                            NetAppProviderLog.DebugLog(this.Name, Dlevel.Error, Resources.ErrorNotExistDiskArray);
                            // Unlike RemoveStorage, a missing array is an error here, and nothing
                            // has been changed yet when it is thrown.
                            throw new OperationException(Resources.ErrorNotExistDiskArray);
                        }

                        ONTAP onTap = NetAppUtility.DiskArrayToONTAP(diskArray);

                        // The volume is deleted. This time the volume is unnecessary.
                        ModelVolume modelVolume = VolumeReader.GetByName<ModelVolume>(onTap, storageProfile.Name);
                        if (null != modelVolume)
                        {
                            // The storage deletion happens before the CMDB changes and is not
                            // undone if the transaction is not committed later.
                            modelVolume.Delete();
                        }

                        // The Disk Volume is released from DiskArray and is deleted.
                        List<DiskVolume> diskVolumeCollection = new List<DiskVolume>(diskVolumeDao.Enumerate(diskArray));
                        foreach (DiskVolume diskVolume in diskVolumeCollection)
                        {
                            if (storageProfile.Name == diskVolume.Name)
                            {
                                try
                                 {
                                    // Update Aggregate information.
                                    StoragePoolDao dao = transaction.GetDao<StoragePoolDao>();
                                    // The pool is looked up through the volume's identifier, so
                                    // this step comes before the volume record is deleted below.
                                    StoragePool pool = dao.ReadByDiskVolumeId(diskVolume.Identifier);
                                    if (null == pool)
                                    {
                                        NetAppProviderLog.DebugLog(this.Name, Dlevel.Warning, String.Format("Aggregate is not exist in CMDB [{0}].", diskArray.Name));
                                    }
                                    else
                                    {
                                        Aggregate info = Aggregate.GetByUuid(onTap, pool.PoolId);
                                        if (null == info)
                                        {
                                            NetAppProviderLog.DebugLog(this.Name, Dlevel.Warning, string.Format("Aggregate is not exist in beldeRen [{0}][{1}].", diskArray.Name, pool.PoolId));
                                        }
                                        else
                                        {
                                            // Logs the CMDB usage next to the usage read from the
                                            // storage, e.g. pool.Usage 40 and info.Usage 55 log as
                                            // usage[40 -> 55], before the pool is updated.
                                            NetAppProviderLog.DebugLog(this.Name, Dlevel.Information, string.Format("Update Aggregate [{0}][{1}] usage[{2} -> {3}].", diskArray.Name, pool.PoolId, pool.Usage, info.Usage));
                                            NetAppUtility.UpdateAggregate(dao, pool, info, diskArray.Identifier);
                                        }
                                    } 
                                }
                                catch (Exception ex)
                                {
                                    // Any failure while refreshing the pool is only logged as a
                                    // warning; deletion of the volume record continues.
                                    NetAppProviderLog.DebugLog(this.Name, Dlevel.Warning, String.Format("Aggregate read failed [{0}].", diskArray.Name), ex);
                                }

                                diskVolumeDao.Delete(diskVolume);
                                NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, String.Format(Resources.TraceDiskVolumeUnbound, diskVolume.Name, diskVolume.Number));
                                // Only the first CMDB volume with the profile name is deleted;
                                // later duplicates of that name stay.
                                break;
                            }
                        }
                        // If no CMDB volume matches, the commit still runs, so a storage-only
                        // deletion completes normally.
                        transaction.Commit();
                    }
                }

                NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, String.Format(Resources.TraceUnbindDiskVolume, Resources.End));
            }
            catch (ThreadAbortException tae)
            {
                // When thread control cancels the thread:
                NetAppProviderLog.DebugLog(this.Name, Dlevel.Trace, String.Format(Resources.TraceOperationCanceled, Name));
                // A thread abort is reported through OperationCompleted(true) rather than
                // converted by ParseException.
                OperationCompleted(true);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }

        /// <summary>
        /// Requires a non-empty profile name; logs the error and throws OperationException
        /// otherwise.
        /// </summary>
        private void ValidateParamter()
        {
            if (string.IsNullOrEmpty(storageProfile.Name))
            {
                NetAppProviderLog.DebugLog(this.Name, Dlevel.Error, Resources.ErrorNameNotSpecified);
                throw new OperationException(Resources.ErrorNameNotSpecified);
            }
        }

    }
    #endregion UnbindDiskVolume
}

/*
 * Collects the aggregates of one disk array as storage pool profiles, each paired with a list of
 * its volumes that are also registered in the configuration database. Worker re-reads the array
 * record and loads the registered storage pools and volumes for the caller's array model. It then
 * asks the device, through an ONTAP connection, for its aggregates and their volumes. Each
 * aggregate becomes a StorageProfile key in StoragePoolInfo, tagged from a registered pool with
 * the same PoolId if there is one. Its value lists only volumes whose names are registered.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
using DiskVolumeDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolume;
using StoragePoolDao = ZenvoNor.ConfigurationManagement.Dao.StoragePool;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// Gets StoragePool Information.
    /// </summary>
    public class GetStoragePool : NetAppOperationBase, IGetStoragePool
    {
        #region Properties

        /// <summary>
        /// The DiskArray Model
        /// </summary>
        private DiskArray diskArrayModel;

        /// <summary>
        /// The StoragePool Information
        /// </summary>
        private Dictionary<StorageProfile, List<DiskVolume>> storagePoolInfo;

        public DiskArray DiskArrayModel
        {
            get { return this.diskArrayModel; }
        }

        public Dictionary<StorageProfile, List<DiskVolume>> StoragePoolInfo
        {
            get { return this.storagePoolInfo; }
        }

        #endregion


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">
        /// The manager of the target hypervisor for the operation.
        /// </param>
        /// <param name="diskArrayModel">
        /// The diskArray informaiton.
        /// </param>
        public GetStoragePool(Manager manager, DiskArray diskArrayModel)
            : base(manager, false)
        {
            this.diskArrayModel = diskArrayModel;
            // Initialized empty so StoragePoolInfo is never null, even after a failed Worker.
            this.storagePoolInfo = new Dictionary<StorageProfile, List<DiskVolume>>();
        }

        #endregion


        #region Implementation of abstract members of OperationBase class

        /// <summary>
        /// Get StoragePool Information.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceGetStoragePool, Resources.Start));

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    DiskArrayDao diskArrayDao = transaction.GetDao<DiskArrayDao>();
                    // A missing database record for the array stops the operation with
                    // OperationException before the device is contacted.
                    DiskArray target = diskArrayDao.Read(diskArrayModel.Identifier);
                    if (target == null)
                    {
                        NetAppProviderLog.DebugLog(Name, DLevel.NORMAL, Resources.ErrorNotExistDiskArray);
                        throw new OperationException(Resources.ErrorNotExistDiskArray);
                    }
                    
                    StoragePoolDao storagePoolDao = transaction.GetDao<StoragePoolDao>();
                    DiskVolumeDao diskVolumeDao = transaction.GetDao<DiskVolumeDao>();
                    // Materialized into a list because it is scanned once for every aggregate
                    // below.
                    List<StoragePool> registeredStoragePoolInfo = new List<StoragePool>(storagePoolDao.EnumerateWithTag(diskArrayModel));
                    // Keyed by volume name. When two registered volumes share a name, the one
                    // enumerated last is kept.
                    Dictionary<string, DiskVolume> registeredLogicalVolumeInfo = new Dictionary<string, DiskVolume>();
                    foreach (DiskVolume registerdVolume in diskVolumeDao.EnumerateWithTag(this.diskArrayModel))
                    {
                        registeredLogicalVolumeInfo[registerdVolume.Name] = registerdVolume;
                    }

                    // The device returns each aggregate together with its volumes, so no separate
                    // per-aggregate volume query is needed.
                    Dictionary<Aggregate, List<ModelVolume>> aggregateInfo = Aggregate.EnumerateWithVolume<ModelVolume>(NetAppUtility.DiskArrayToONTAP(target));
                    foreach (Aggregate aggregate in aggregateInfo.Keys)
                    {
                        StorageProfile storagePoolInfo = aggregate.ToModel();
                        storagePoolInfo.PoolType = StoragePoolType.SINGLE;
                        // Aggregates without a matching registered pool keep an empty Tag and get
                        // no StoragePoolIdentifier parameter.
                        storagePoolInfo.Tag = "";
                        foreach (StoragePool sp in registeredStoragePoolInfo)
                        {
                            // Example: an aggregate with PoolId 7 and registered pools with
                            // PoolIds 3 and 7 takes the Tag and Identifier of the pool with PoolId
                            // 7. The loop stops at the first match.
                            if (storagePoolInfo.PoolId == sp.PoolId)
                            {
                                storagePoolInfo.Tag = sp.Tag;
                                storagePoolInfo.ExtendedParameters["StoragePoolIdentifier"] = sp.Identifier.ToString();
                                break;
                            }
                        }
                        // The pool is added even if none of its volumes are registered, so an
                        // aggregate can map to an empty list.
                        this.storagePoolInfo.Add(storagePoolInfo, new List<DiskVolume>());
                        
                        foreach (ModelVolume volume in aggregateInfo[aggregate])
                        {
                            // Volumes absent from the database are skipped. Registered ones get
                            // their stored Tag.
                            if (registeredLogicalVolumeInfo.ContainsKey(volume.Name))
                            {
                                DiskVolume diskVolume = volume.ToModel();
                                diskVolume.Tag = registeredLogicalVolumeInfo[diskVolume.Name].Tag;
                                this.storagePoolInfo[storagePoolInfo].Add(diskVolume);
                            }
                        }
                    }
                }               
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceGetStoragePool, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceOperationCanceled, Name));

                // A thread abort is reported as a cancellation through OperationCompleted rather
                // than as a failure.
                OperationCompleted(true, null);
            }
            catch (Exception e)
            {
                throw ParseException(Name, e);
            }
        }
        #endregion
    }
}

/*
 * Deletes a disk array record from the configuration database unless a running server definition
 * still uses one of its volumes. Worker holds the provider-wide operation lock and opens one
 * transaction. It re-reads the array to confirm it still exists and scans the volumes of each
 * running server definition for the array's Identifier. It deletes and commits only if no volume
 * matches.
 */
using System;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using DiskVolumeDetailDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolumeDetail;
using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// Removes a DiskArray using the NetApp operation.
    /// </summary>
    internal class RemoveDiskArray : NetAppOperationBase, IRemoveDiskArray
    {
        #region Properties
        /// <summary>
        /// The target disk array to remove
        /// </summary>
        private DiskArray diskArray;

        public DiskArray DiskArray
        {
            get { return this.diskArray; }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Create a new RemoveDiskArray object
        /// </summary>
        /// <param name="diskArray">
        /// The disk array to remove
        /// </param>

        public RemoveDiskArray(DiskArray diskArray)
            : base(null, false)
        {
            this.diskArray = diskArray;
        }

        #endregion


        #region Implementation of abstract members of OperationBase class

        /// <summary>
        /// Do deleting and update a value of DB.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceRemoveDiskArray, Resources.Start));


                /* To execute exclusively with CollectStorage.Worker/ModifyDiskArray.Worker */
                lock (NetAppProvider.OpeLockObj)
                {
                    NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(">>>> Get the lock, and began '{0}'. [{1}]", Name, diskArray.IpAddress));

                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ServerDefinitionDao configDao = transaction.GetDao<ServerDefinitionDao>();
                        DiskVolumeDetailDao detailDao = transaction.GetDao<DiskVolumeDetailDao>();
                        DiskArrayDao diskArrayDao = transaction.GetDao<DiskArrayDao>();

                        // Search disk array existed again
                        DiskArray target = diskArrayDao.Read(diskArray.Identifier);
                        // A record that is already gone is treated as done: nothing is deleted and
                        // no error is raised.
                        if (target != null)
                        {
                            // Check whether this disk array is used by the tenant system
                            foreach (ServerDefinition config in configDao.EnumerateRunning())
                            {
                                // Example: two running definitions with volumes on arrays 5 and 9.
                                // Removing array 9 throws ErrorCooperating at the first matching
                                // volume, and the transaction is left without Commit, so nothing
                                // is deleted.
                                foreach (DiskVolume volume in detailDao.EnumerateAll(config))
                                {
                                    // Only definitions returned by EnumerateRunning are checked,
                                    // so volumes used by other definitions do not block removal.
                                    if (volume.DiskArrayId.Equals(diskArray.Identifier))
                                    {
                                        NetAppProviderLog.DebugLog(NetAppUtility.GetMethodName(), DLevel.NORMAL, Resources.ErrorCooperating);
                                        throw new OperationException(Resources.ErrorCooperating);
                                    }
                                }
                            }
                            // The caller's diskArray object is passed to Delete, after the stored
                            // record was confirmed to exist above.
                            transaction.GetDao<DiskArrayDao>().Delete(diskArray);
                            // Reached only when no volume matched. The commit happens inside the
                            // lock, so collection and modification cannot interleave with it.
                            transaction.Commit();
                        }
                    }
                }
                
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceRemoveDiskArray, Resources.End));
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

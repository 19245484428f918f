/*
 * Deletes a manager record and the disk arrays enumerated for it, but refuses if any running
 * server has a disk volume on one of those arrays. Worker does all of this while holding the
 * provider-wide operation lock and inside one configuration-database transaction, and it commits
 * only after the usage check passes and both deletions have been issued. A thread abort is logged
 * and reported as a cancelled operation, while any other exception is converted by ParseException
 * and rethrown.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using DaoManager = ZenvoNor.ConfigurationManagement.Dao.Manager;
using DaoDiskArray = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
using DaoDiskVolumeDetail = ZenvoNor.ConfigurationManagement.Dao.DiskVolumeDetail;
using DaoServerDefinition = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;

namespace ZenvoNor.Provider.Smis
{
    /// <summary>
    /// Provides the method to delete the Manager entity.
    /// </summary>
    public class RemoveManager : SmisOperationBase, IRemoveManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveManager"/> class.
        /// </summary>
        /// <param name="manager">
        /// Manager
        /// </param>
        public RemoveManager(ZenvoNor.Model.Manager manager) : base(manager, false)
        {
        }

        /// <summary>
        /// Performs the main processing of the Operation.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceRemoveManager, Resources.Start));

                // Obtains exclusion control.
                lock (SmisProvider.OpeLockObj)
                {
                    // This is logged only after the lock is held, so the gap after the start trace
                    // shows time spent waiting for other operations holding OpeLockObj.
                    SmisProviderLog.DebugLog(Name, DLevel.INFO, string.Format(">>>> Get the lock, and began '{0}'. [{1}]", Name, this.Manager.Url));

                    // Get transaction object.
                    using (var transaction = Cmdb.Default.GetTransaction())
                    {
                        // DAO to process the table
                        var daoManager = transaction.GetDao<DaoManager>();
                        // All DAOs come from the same transaction, so the usage check and the
                        // deletes run in the same transaction.
                        var daoDiskArray = transaction.GetDao<DaoDiskArray>();
                        var daoDiskVolumeDetail = transaction.GetDao<DaoDiskVolumeDetail>();
                        var daoSvrDef = transaction.GetDao<DaoServerDefinition>();

                        // Check to see if the DiskArray is being used.
                        // Gets the DiskArray of all.
                        var diskArrays = daoDiskArray.Enumerate(this.Manager);

                        // Generate a list of DiskArray ID to check if you are using.
                        var diskArrayIds = new HashSet<Guid>();
                        // The identifiers go into a HashSet so the per-volume test below is a set
                        // lookup, and duplicate identifiers collapse into one entry.
                        foreach (var diskArray in diskArrays)
                        {
                            diskArrayIds.Add(diskArray.Identifier);
                        }

                        // Check to see if you are using.
                        if (diskArrayIds.Count > 0)
                        {
                            // Get the server definition of all.
                            var servers = daoSvrDef.EnumerateRunning();

                            // Sequentially check whether you are using all of a DiskArray for all.
                            foreach (var server in servers)
                            {
                                // Only servers returned by EnumerateRunning are scanned, so
                                // volumes on servers that call does not return never block the
                                // removal.
                                var volumes = daoDiskVolumeDetail.EnumerateAll(server);
                                foreach (var volume in volumes)
                                {
                                    // For example, if the manager owns arrays A and B and one
                                    // running server has a volume whose DiskArrayId is B, removal
                                    // stops here.
                                    if (diskArrayIds.Contains(volume.DiskArrayId))
                                    {
                                        SmisProviderLog.DebugLog(Name, DLevel.ERROR, Resources.ErrorCooperating);
                                        // The throw comes before any Delete or Commit, and the
                                        // exception reaches the outer catch, where ParseException
                                        // converts it.
                                        throw new OperationException(Resources.ErrorCooperating);
                                    }
                                }
                            }
                        }

                        // Delete DiskArray information corresponding to ManagerID.
                        foreach (var diskArray in diskArrays)
                        {
                            // The disk arrays are deleted before the manager row itself.
                            daoDiskArray.Delete(diskArray);
                        }

                        // Delete Manager information
                        daoManager.Delete(this.Manager);

                        // If any earlier step throws, this Commit is never reached.
                        transaction.Commit();
                    }
                }

                SmisProviderLog.DebugLog(
                    Name,
                    DLevel.INFO,
                    string.Format(Resources.TraceRemoveManager, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                // An abort is not routed through ParseException; it is logged as a cancellation
                // instead.
                SmisProviderLog.DebugLog(Name, DLevel.INFO, string.Format(Resources.TraceOperationCanceled, Name));
                // Completion is reported with true and a null second argument.
                base.OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }
    }
}

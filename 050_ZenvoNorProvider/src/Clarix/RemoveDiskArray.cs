/*
 * Deletes a disk array from the CMDB, but only when its Type equals Resources.Clarix. For any
 * other type nothing is deleted and no error is raised. Before deleting, it walks the disk volume
 * details of every running machine's server definition. If any volume belongs to an array with the
 * same ElementId, it throws OperationException and deletes nothing. The delete and commit share
 * one transaction, and all errors leave through ParseException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// Remove Disk Array (New,Exec)
    /// Corresponding WebAPI RemoveDiskArray
    /// </summary>
    internal class RemoveDiskArray : ClarixProviderBase, IRemoveDiskArray
    {
        /// <summary>
        /// Disk Array
        /// </summary>
        private DiskArray diskArray;

        /// <summary>
        /// Argument: Disk Array
        /// </summary>
        public DiskArray DiskArray
        {
            get { return diskArray; }
        }

        /// <summary>
        /// Operation Constructor
        /// </summary>
        /// <param name="diskArray">Target Disk Array</param>
        public RemoveDiskArray(DiskArray diskArray)
            : base(null, false)
        {
            // null check is executed when Taiyou(common layer) calls this provider.
            this.diskArray = diskArray;
        }

        /// <summary>
        /// Operation Execution
        /// </summary>
        protected override void Worker()
        {
            try
            {
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceRemoveDiskArray, Resources.Start));

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.DiskArray diskArrayDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskArray>();
                    ZenvoNor.ConfigurationManagement.Dao.DiskVolumeDetail detailsDiskVolumeDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolumeDetail>();
                    ZenvoNor.ConfigurationManagement.Dao.Manager managerDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    ZenvoNor.ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();

                    // For any other type the block is skipped, the transaction is disposed
                    // uncommitted and the end trace is still written.
                    if (diskArray.Type == ZenvoNor.Provider.Resources.Clarix)
                    {
                        // [Check] Under cooperation.
                        IEnumerable<Machine> clarixRunningMachineCol = machineDao.EnumerateRunning();
                        // Every running machine is checked, and for each of its volumes the owning
                        // array is read back from the CMDB. The cost grows with machines times
                        // volumes.
                        foreach (Machine machine in clarixRunningMachineCol)
                        {
                            ServerDefinition definition = serverDefinitionDao.Read(machine);
                            IEnumerable<DiskVolumeDetail> runningDiskVolumeCol = detailsDiskVolumeDao.EnumerateAll(definition);

                            foreach (ZenvoNor.Model.DiskVolume element in runningDiskVolumeCol)
                            {
                                ZenvoNor.Model.DiskArray backupDiskArray = diskArrayDao.Read(element.DiskArrayId);
                                // Arrays are compared by ElementId rather than by object, because
                                // the volume's array is a freshly read record.
                                if (diskArray.ElementId == backupDiskArray.ElementId)
                                {
                                    ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, Resources.ErrorCooperating);
                                    // Throwing inside the using block disposes the transaction
                                    // without Commit, so the array stays registered.
                                    throw new OperationException(Resources.ErrorCooperating);
                                }
                            }
                        }

                        // The delete is reached only when no running machine uses a volume on this
                        // array, and it is committed right after.
                        diskArrayDao.Delete(diskArray);
                        transaction.Commit();
                    }
                }

                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceRemoveDiskArray, Resources.End));
            }
            catch (Exception e)
            {
                // Every exception, including the in-use OperationException, is rethrown through
                // ParseException under this operation's name.
                throw ParseException(this.Name, e);
            }
        }
    }
}

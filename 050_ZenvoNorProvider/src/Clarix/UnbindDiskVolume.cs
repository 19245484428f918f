/*
 * Deletes a LUN on a CLARiX-family disk array through navicli or naviseccli and removes its disk
 * volume record from the CMDB. Worker reads the array by the profile's TargetGuid, finds the
 * volume and its storage pool in the CMDB, and sends unbind for RAID group or unknown pools, or
 * lun -destroy for other pools. After the CLI succeeds it re-reads the owning pool or RAID group
 * from the array to refresh the pool's usage, deletes the volume record and commits. A volume with
 * no CMDB record is still deleted on the array. CLI failures set the Manager's connection status,
 * and every exception leaves through ParseException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// StorageProfile unbind class.
    /// </summary>
    public class UnbindDiskVolume : ClarixProviderBase, IUnbindDiskVolume
    {
        /// <summary>
        /// StorageProfile of disc volume.
        /// </summary>
        private StorageProfile storageProfile;
        /// <summary>
        /// Get StorageProfile of disc volume..
        /// </summary>
        public StorageProfile StorageProfile
        {
            // Returns the profile passed to the constructor; Worker uses its TargetGuid and
            // Number.
            get { return this.storageProfile; }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <param name="storageProfile">StorageProfile</param>
        public UnbindDiskVolume(Manager manager, StorageProfile storageProfile)
            :
            base(manager, false)
        {
            // No name is stored or checked; the unbind uses only the array and the LUN number.
            this.storageProfile = storageProfile;
        }
        /// <summary>
        /// Main process.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                ClarixProviderLog.DebugLog(
                MethodBase.GetCurrentMethod().ReflectedType.Name,
                DLevel.TRACE,
                string.Format(Resources.TraceUnbindDiskVolume, Resources.Start));
                try
                {
                    // The Commit at the end is the only one, so a failure before it, including a
                    // failed delete command, leaves the transaction without a Commit and the
                    // volume record in place.
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.DiskArray diskArrayDao = session.GetDao<Dao.DiskArray>();
                        // The LUN number is checked before any CMDB read.
                        ValidateParamter();
                        DiskArray diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
                        // A TargetGuid with no array in the CMDB stops the operation before any
                        // CLI command is built.
                        if (diskArray == null)
                        {
                            ClarixProviderLog.DebugLog(
                                MethodBase.GetCurrentMethod().ReflectedType.Name,
                                DLevel.ERROR,
                                Resources.ErrorNotExistDiskArray);
                            throw new OperationException(Resources.ErrorNotExistDiskArray);
                        }
                        string option = null;
                        string navicli = null;
                        string cliPassword = null;
                        string result = null;
                        // With naviseccli, option carries the decoded password and each credential
                        // goes through QuoteArgument, while cliPassword holds the stored password
                        // unquoted and is given to ExecuteCmd as its third argument; navicli takes
                        // no credentials, so both are empty.
                        if (ClarixProviderBase.IsNaviseccli(diskArray))
                        {
                            navicli = "naviseccli.exe";
                            option = "-User " + ClarixProviderBase.QuoteArgument(diskArray.UserId) + " -Password " + ClarixProviderBase.QuoteArgument(ZenvoNor.Encoding.Decode(diskArray.Password)) +
                                " -Scope " + ClarixProviderBase.QuoteArgument(Convert.ToString(diskArray.Scope));
                            cliPassword = "-User " + diskArray.UserId + " -Password " + diskArray.Password +
                                    " -Scope " + diskArray.Scope;
                        }
                        else
                        {
                            navicli = "navicli.exe";
                            option = "";
                            cliPassword = "";
                        }
                        Dao.DiskVolume diskVolumeDao = session.GetDao<Dao.DiskVolume>();
                        // The target is looked up by LUN number among the array's CMDB volumes;
                        // null means no record, yet the array command below is still sent.
                        List<DiskVolume> targetDiskVolumeCmdb = new List<DiskVolume>(diskVolumeDao.Enumerate(diskArray));
                        DiskVolume targetDiskVolume = ClarixProviderBase.GetDiskVolumeByNumber(storageProfile.Number, targetDiskVolumeCmdb);
                        Dao.StoragePool storagePoolDao = session.GetDao<Dao.StoragePool>();
                        StoragePool storagePoolCmdb = null;
                        if (null != targetDiskVolume)
                        {
                            storagePoolCmdb = storagePoolDao.Read(targetDiskVolume.StoragePoolId);
                            if (null == storagePoolCmdb)
                            {
                                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARNING, string.Format("StoragePool is not exist in CMDB [{0}].", diskArray.Name));
                            }
                        }
                        // RAID group volumes and volumes with no known pool use "unbind <number>
                        // -o"; pool-based LUNs use "lun -destroy -l <number> -o". A
                        // CliErrorException here skips all CMDB changes and goes to the handler
                        // below.
                        if (null == storagePoolCmdb || StoragePoolType.RaidGroup == storagePoolCmdb.Type)
                        {
                            result = ExecuteCmd(
                                navicli,
                                option + " -h " + diskArray.IpAddress + " " + "unbind" +
                                " " + storageProfile.Number +
                                " -o",
                                cliPassword + " -h " + diskArray.IpAddress + " " + "unbind" +
                                " " + storageProfile.Number +
                                " -o"
                                );
                        }
                        else
                        {
                            result = ExecuteCmd(
                                navicli,
                                option + " -h " + diskArray.IpAddress + " " + "lun -destroy" +
                                " -l " + storageProfile.Number +
                                " -o",
                                cliPassword + " -h " + diskArray.IpAddress + " " + "lun -destroy" +
                                " -l " + storageProfile.Number +
                                " -o"
                            );
                        }
                        // Reaching here means the delete command returned normally, so the
                        // connection status is set back to Active before the CMDB is changed.
                        ManagerStateUpdate(this.Manager, ConnectionStatus.Active);
                        if (null != targetDiskVolume)
                        {
                            // The pool refresh is best effort: any exception inside it, a
                            // CliErrorException from the query included, is logged as a warning
                            // and the volume record is still deleted.
                            try
                            {
                                if (null != storagePoolCmdb)
                                {

                                    List<StorageProfile> storageProfileList = null;
                                    // The live pool list comes from the array, not the CMDB:
                                    // getall -rg parsed by GetRGData for RAID groups, storagepool
                                    // -list parsed by GetStoragePoolData otherwise.
                                    if (StoragePoolType.RaidGroup == storagePoolCmdb.Type)
                                    {
                                        result = ExecuteCmd(
                                            navicli,
                                            option + " -h " + diskArray.IpAddress + " " + "getall -rg",
                                            cliPassword + " -h " + diskArray.IpAddress + " " + "getall -rg"
                                        );
                                        storageProfileList = GetRGData(result);
                                    }
                                    else
                                    {
                                        result = ExecuteCmd(
                                            navicli,
                                            option + " -h " + diskArray.IpAddress + " " + "storagepool -list",
                                            cliPassword + " -h " + diskArray.IpAddress + " " + "storagepool -list"
                                        );
                                        storageProfileList = GetStoragePoolData(result);
                                    }
                                    StorageProfile targetStorageProfile = null;
                                    // Matches the CMDB pool to the array's list by PoolId and
                                    // keeps the first hit; no match is only a warning and the CMDB
                                    // usage stays unchanged.
                                    foreach (StorageProfile item in storageProfileList)
                                    {
                                        if (item.PoolId == storagePoolCmdb.PoolId)
                                        {
                                            targetStorageProfile = item;
                                            break;
                                        }
                                    }
                                    if (null == targetStorageProfile)
                                    {
                                        ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARNING, string.Format("StoragePool is not exist in CLARiX [{0}][{1}-{2}].", diskArray.Name, storagePoolCmdb.PoolId, storagePoolCmdb.Type));
                                    }
                                    else
                                    {
                                        // The debug line records the usage change, e.g. usage [40
                                        // -> 25] after freeing a LUN, before UpdateStoragePool
                                        // writes the array's values into the CMDB pool record.
                                        ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG, string.Format("Update StoragePool [{0}][{1}-{4}] usage[{2} -> {3}].", diskArray.Name, storagePoolCmdb.PoolId, storagePoolCmdb.Usage, targetStorageProfile.Usage, storagePoolCmdb.Type));
                                        UpdateStoragePool(storagePoolDao, storagePoolCmdb, targetStorageProfile, diskArray.Identifier);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARNING, string.Format("StoragePool read failed [{0}].", diskArray.Name), e);
                            }
                            // The delete and the pool update share this transaction and are
                            // committed together below.
                            diskVolumeDao.Delete(targetDiskVolume);
                            ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceDiskVolumeUnbound, targetDiskVolume.Name, targetDiskVolume.Number));
                        }
                        else
                        {
                            // A volume already absent from the CMDB is only traced; the
                            // transaction is still committed.
                            ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceAlreadyDeletedDiskVolume, storageProfile.Number));
                        }
                        //Commit cmdb data.
                        session.Commit();
                    }
                }
                catch (CliErrorException e)
                {
                    string message;
                    
                    // ErrId 0 sets the status to ClarixAgentStop outright and reports the
                    // exception message; any other id sets it only when the output shows the agent
                    // is not running, and reports the id. The error then leaves as an
                    // OperationException.
                    if (e.ErrId == 0)
                    {
                        ClarixProviderBase.ManagerStateUpdate(this.Manager, ConnectionStatus.ClarixAgentStop);
                        message = e.Message;
                    }
                    else
                    {
                        if (e.Output != null)
                        {
                            bool isOutOfService = ClarixProviderBase.CheckAgentNotRunnning(e.Output);
                            if (isOutOfService)
                            {
                                ClarixProviderBase.ManagerStateUpdate(this.Manager, ConnectionStatus.ClarixAgentStop);
                            }
                        }
                        message = string.Format(Resources.ErrorID, e.ErrId);
                    }

                    ClarixProviderLog.DebugLog(
                        MethodBase.GetCurrentMethod().ReflectedType.Name,
                        DLevel.ERROR,
                        string.Format(
                            Resources.ErrorNavicliOperationFailedTraceEnd,
                            Resources.End,
                            message));
                    throw new OperationException(
                            string.Format(Resources.ErrorNavicliOperationFailed, message));
                }
                // The end trace is written only when no exception was thrown.
                ClarixProviderLog.DebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.TRACE,
                    string.Format(Resources.TraceUnbindDiskVolume, Resources.End));
                }
            catch (Exception exp)
            {
                // Every exception, the OperationExceptions above included, is passed to
                // ParseException and its result rethrown.
                throw ParseException(this.Name, exp);
            }
        }
        /// <summary>
        /// Param check
        /// </summary>
        private void ValidateParamter()
        {
            // Zero is a valid LUN number; only negative numbers are rejected.
            if (0 > storageProfile.Number)
            {
                ClarixProviderLog.DebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.ERROR,
                    string.Format(Resources.ErrorIllegalParameter, "DiskVolumeNumber"));
                throw new OperationException(string.Format(Resources.ErrorIllegalParameter, "DiskVolumeNumber"));
            }
        }
    }
}

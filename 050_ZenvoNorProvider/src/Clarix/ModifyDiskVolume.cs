/*
 * Renames a LUN on a CLARiX-family disk array through the navicli or naviseccli command line, then
 * writes the new name to the matching disk volume record in the CMDB. Worker reads the array from
 * the CMDB by the profile's TargetGuid, builds the credential options, finds the volume by LUN
 * number, and picks chglun or lun -modify from the type of the volume's storage pool. The CLI call
 * is retried with a wait between attempts, and only after it succeeds is the CMDB record updated
 * and the transaction committed. CLI failures also update the Manager's connection status, and
 * every exception leaves Worker through ParseException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Security;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// Change the disk volume name.
    /// </summary>
    public class ModifyDiskVolume : ClarixProviderBase, IModifyDiskVolume
    {
        /// <summary>
        /// StorageProfile of disc volume.
        /// </summary>
        private StorageProfile storageProfile;
        /// <summary>
        /// FromBindFlag.
        /// </summary>
        private bool fromBindFlag;
        /// <summary>
        /// StorageProfile of disc volume.
        /// </summary>
        public StorageProfile StorageProfile
        {
            // Returns the profile passed to the constructor; Worker reads Number, Name,
            // TargetGuid, DiskType and the OldVolumeName extended parameter from it.
            get { return this.storageProfile; }
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <param name="storageProfile">StorageProfile.</param>
        public ModifyDiskVolume(Manager manager, StorageProfile storageProfile) : this(manager, storageProfile, false) { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <param name="storageProfile">StorageProfile.</param>
        /// <param name="fromBindFlag">fromBind Flag.</param>
        public ModifyDiskVolume(Manager manager, StorageProfile storageProfile, bool fromBindFlag) : base(manager, false)
        {
            // When true, Worker skips the unchanged-name check and issues the rename even if Name
            // equals OldVolumeName; the two-argument constructor passes false.
            this.fromBindFlag = fromBindFlag;
            this.storageProfile = storageProfile;
        }
        /// <summary>
        /// Main process.
        /// </summary>
        protected override void Worker()
        {
            // The outer try routes every exception, including the OperationExceptions thrown
            // below, through ParseException before it leaves Worker.
            try
            {
                ClarixProviderLog.DebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.TRACE,
                    string.Format(Resources.TraceModifyDiskVolume, Resources.Start));
                try
                {
                    // Commit is called only at the end of this block, so an early return or any
                    // exception leaves the transaction without a Commit.
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        Dao.DiskArray diskArrayDao = session.GetDao<Dao.DiskArray>();
                        Dao.DiskVolume diskVolumeDao = session.GetDao<Dao.DiskVolume>();
                        session.GetDao<Dao.DiskPartition>();
                        // Parameters are checked before the first CMDB read, so a negative number
                        // or a null name fails before the array is looked up.
                        ValidateParamter();
                        // TargetGuid identifies the disk array, not the volume; a missing array
                        // raises an OperationException before any CLI command is built.
                        DiskArray diskArray = diskArrayDao.Read(storageProfile.TargetGuid);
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
                        // For naviseccli, option carries user, decoded password and scope for
                        // execution, while cliPassword repeats the same text with the stored,
                        // undecoded password and is passed to ExecuteCmd as its third argument.
                        // The older navicli takes no credentials, so both strings are empty.
                        if (ClarixProviderBase.IsNaviseccli(diskArray))
                        {
                            navicli = "naviseccli.exe";
                            option = "-User " + diskArray.UserId + " -Password " + ZenvoNor.Encoding.Decode(diskArray.Password) +
                                    " -Scope " + diskArray.Scope;
                            cliPassword = "-User " + diskArray.UserId + " -Password " + diskArray.Password +
                                    " -Scope " + diskArray.Scope;
                        }
                        else
                        {
                            navicli = "navicli.exe";
                            option = "";
                            cliPassword = "";
                        }

                        // The array's volumes are copied into a list and the target is found by
                        // LUN number; targetDiskVolume is null when the CMDB has no record for
                        // that number, which still lets the CLI rename run but ends in an
                        // OperationException afterwards.
                        List<DiskVolume> diskVolumeCmdbList = new List<DiskVolume>(diskVolumeDao.Enumerate(diskArray));
                        DiskVolume targetDiskVolume = ClarixProviderBase.GetDiskVolumeByNumber(storageProfile.Number, diskVolumeCmdbList);
                        // Unchanged-name shortcut: with fromBindFlag false and Name equal to the
                        // OldVolumeName extended parameter, e.g. both "LUN_5", Worker logs the end
                        // trace and returns without calling the CLI or committing.
                        if (!fromBindFlag && storageProfile.Name == storageProfile.ExtendedParameters["OldVolumeName"])
                        {
                            ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, "The process skipped because volume is no change.");
                            ClarixProviderLog.DebugLog(
                                MethodBase.GetCurrentMethod().ReflectedType.Name,
                                DLevel.TRACE,
                                string.Format(Resources.TraceModifyDiskVolume, Resources.End));
                            return;
                        }
                        Dao.StoragePool storagePoolDao = session.GetDao<Dao.StoragePool>();
                        StoragePool storagePoolCmdb = null;
                        // The pool lookup only chooses the CLI syntax; a pool missing from the
                        // CMDB is logged as a warning and treated like a RAID group below.
                        if (null != targetDiskVolume)
                        {
                            storagePoolCmdb = storagePoolDao.Read(targetDiskVolume.StoragePoolId);
                            if (null == storagePoolCmdb)
                            {
                                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARNING, string.Format("StoragePool is not exist in CMDB [{0}].", diskArray.Name));
                            }
                        }
                        //Change the disk volume name.
                        string _TARGET = QuoteArgument(storageProfile.Name);
                        // The registry count is the number of extra attempts, so a value of 2
                        // gives 3 tries and 0 gives a single try.
                        int retry = ClarixProviderBase.GetBindCntFromRegistry() + 1;
                        int i;
                        // i is declared outside the loop so the check after it can tell a break on
                        // success from running out of attempts.
                        for (i = 0; i < retry; i++)
                        {
                            try
                            {
                                // RAID group LUNs and volumes without a known pool are renamed
                                // with chglun; pool-based LUNs use lun -modify with -newName and
                                // -o. The new name is passed through QuoteArgument, while the LUN
                                // number and IP address are appended as they are.
                                if (null == storagePoolCmdb || StoragePoolType.RaidGroup == storagePoolCmdb.Type)
                                {
                                    ExecuteCmd(
                                        navicli,
                                        option + " -h " + diskArray.IpAddress + " " + "chglun" +
                                        " -l " + this.storageProfile.Number +
                                        " -name " + _TARGET,
                                        cliPassword + " -h " + diskArray.IpAddress + " " + "chglun" +
                                        " -l " + this.storageProfile.Number +
                                        " -name " + _TARGET
                                        );
                                }
                                else
                                {
                                    ExecuteCmd(
                                        navicli,
                                        option + " -h " + diskArray.IpAddress + " " + "lun -modify" +
                                        " -l " + this.storageProfile.Number +
                                        " -newName " + _TARGET +
                                        " -o",
                                        cliPassword + " -h " + diskArray.IpAddress + " " + "lun -modify" +
                                        " -l " + this.storageProfile.Number +
                                        " -newName " + _TARGET +
                                        " -o"
                                        );
                                }
                            }
                            catch (CliErrorException e)
                            {
                                string message;
                                // With Output present, the output is checked for a stopped agent
                                // and the message reports the error id; without it, as when the
                                // storage is stopped, the message is the exception's own text.
                                if (e.Output != null)
                                {
                                    bool isOutOfService = ClarixProviderBase.CheckAgentNotRunnning(e.Output);
                                    if (isOutOfService)
                                    {
                                        ClarixProviderBase.ManagerStateUpdate(this.Manager, ConnectionStatus.ClarixAgentStop);
                                    }
                                    message = string.Format(Resources.ErrorID, e.ErrId);
                                }
                                else
                                {
                                    //Storage is in stop state.
                                    message = e.Message;
                                }

                                ClarixProviderLog.DebugLog(
                                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                                    DLevel.ERROR,
                                    string.Format(
                                        Resources.ErrorNavicliOperationFailed,
                                        message));
                                // Every failed attempt, the last one included, sleeps for
                                // BindWaitTime before the next iteration or the end of the loop.
                                Thread.Sleep(ZenvoNor.Provider.Properties.Settings.Default.BindWaitTime);
                                continue;
                            }
                            // Reached only when ExecuteCmd returns without a CliErrorException;
                            // other exception types are not caught here and leave the loop at
                            // once.
                            ManagerStateUpdate(this.Manager, ConnectionStatus.Active);
                            break;
                        }
                        // i equals retry only if every attempt failed, e.g. three failures with
                        // retry 3 leave i at 3.
                        if (i == retry)
                        {
                            ClarixProviderLog.DebugLog(
                                MethodBase.GetCurrentMethod().ReflectedType.Name,
                                DLevel.ERROR,
                                string.Format(Resources.ErrorNavicliOperationFailedTraceEnd, Resources.End, Resources.ErrorDiskVolumeCreateIsRetryOver));
                            throw new OperationException(string.Format(Resources.ErrorNavicliOperationFailed, Resources.ErrorDiskVolumeCreateIsRetryOver));
                        }
                        // Only the Name of the existing record changes; when no record matched the
                        // number, the array has already been renamed but the CMDB is left as it
                        // was and an OperationException is thrown.
                        if (null != targetDiskVolume)
                        {
                            targetDiskVolume.Name = storageProfile.Name;
                            diskVolumeDao.Update(targetDiskVolume);
                        }
                        else
                        {
                            ClarixProviderLog.DebugLog(
                            MethodBase.GetCurrentMethod().ReflectedType.Name,
                            DLevel.ERROR,
                                string.Format(Resources.ErrorNavicliOperationFailedTraceEnd, Resources.End, Resources.ErrorDiskVolumeModifyIsRetryOver));
                            throw new OperationException(string.Format(Resources.ErrorNavicliOperationFailed, Resources.ErrorDiskVolumeModifyIsRetryOver));
                        }
                        ClarixProviderLog.DebugLog(
                            MethodBase.GetCurrentMethod().ReflectedType.Name,
                            DLevel.TRACE,
                            string.Format(Resources.TraceDiskVolumeModified,
                                          targetDiskVolume.Name, this.storageProfile.DiskType));
                        // Commit runs only after the CLI rename succeeded and the record was
                        // updated.
                        session.Commit();
                    }
                }
                catch (CliErrorException e)
                {
                    // Handles a CliErrorException not caught by the retry loop's own handler.
                    // ErrId 0 sets the status to ClarixAgentStop outright; any other id sets it
                    // only if the output shows the agent is not running. Either way the error is
                    // rethrown as an OperationException.
                    string message;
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
                        string.Format(Resources.ErrorNavicliOperationFailedTraceEnd, Resources.End, message));
                    throw new OperationException(
                            string.Format(Resources.ErrorNavicliOperationFailed, message));
                }
                ClarixProviderLog.DebugLog(
                            MethodBase.GetCurrentMethod().ReflectedType.Name,
                            DLevel.TRACE,
                            string.Format(Resources.TraceModifyDiskVolume, Resources.End));
            }
            catch (Exception exp)
            {
                // ParseException is called with the operation's Name and its result is rethrown;
                // what it returns for each exception type is decided there.
                throw ParseException(this.Name, exp);
            }
        }
        /// <summary>
        /// Param check
        /// </summary>
        private void ValidateParamter()
        {
            // Zero is accepted as a LUN number; only negative numbers are rejected.
            if (0 > storageProfile.Number)
            {
                ClarixProviderLog.DebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.ERROR,
                    string.Format(Resources.ErrorIllegalParameter, "DiskVolumeNumber"));
                throw new OperationException(string.Format(Resources.ErrorIllegalParameter, "DiskVolumeNumber"));
            }
            // Only null is rejected here; the name's content goes to the CLI through QuoteArgument
            // without further checks.
            if (this.storageProfile.Name == null)
            {
                ClarixProviderLog.DebugLog(
                    MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.ERROR,
                    string.Format(Resources.ErrorIllegalParameter, "DiskVolumeName"));
                throw new OperationException(string.Format(Resources.ErrorIllegalParameter, "DiskVolumeName"));
            }
        }
    }
}

/*
 * Builds the list of disk volumes on one disk array. It runs the CLI's "getall -lun" and reads the
 * thin LUNs through GetThinLUNList, then labels each volume with its tag stored in the CMDB.
 * Ordinary LUNs whose number is not among the thin LUNs are emitted first with pool type CLPL.
 * Every thin LUN follows with pool type THINLUN. Results are appended to diskVolumeInfo, which
 * stays empty until Worker runs. A CliErrorException updates the manager's connection status and
 * is turned into an OperationException. All errors finally pass through ParseException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// Get Disk Volume (New, Exec)
    /// Corresponding WebAPI GetDiskVolume
    /// </summary>
    public class GetDiskVolume : ClarixProviderBase, IGetDiskVolume
    {
        /// <summary>
        /// Target Disk Array
        /// </summary>
        private DiskArray diskArray;

        /// <summary>
        /// Get Result (This is EMPTY!)
        /// </summary>
        private List<StorageProfile> diskVolumeInfo;

        /// <summary>
        /// Argument:Target Disk Array
        /// </summary>
        public DiskArray DiskArray
        {
            get { return diskArray; }
        }

        /// <summary>
        /// Result:Disk Volume Information
        /// </summary>
        public List<StorageProfile> DiskVolumeInfo
        {
            get { return diskVolumeInfo; }
        }

        /// <summary>
        /// Operation Constructor
        /// </summary>
        /// <param name="manager">Manager(=NULL)</param>
        /// <param name="diskArray">Target Disk Array</param>
        public GetDiskVolume(Manager manager, DiskArray diskArray)
            : base(manager, false)
        {
            // null check is executed when Taiyou(common layer) calls this porovider.
            this.diskArray = diskArray;
            // The result list is created empty here so the DiskVolumeInfo property is never null.
            // Worker only appends to it and never clears it.
            this.diskVolumeInfo = new List<StorageProfile>();
        }

        /// <summary>
        /// Operation Execution
        /// </summary>
        protected override void Worker()
        {
            try
            {
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceGetDiskVolume, Resources.Start));

                try
                {
                    // The transaction is used only to read tags from the CMDB and is never
                    // committed.
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        string result = null;
                        string cmd = null;
                        string scope = null;
                        string inputData = null;

                        // The naviseccli branch passes user, password and scope on the command
                        // line. The navicli branch passes no credentials.
                        if (IsNaviseccli(diskArray))
                        {
                            cmd = "naviseccli.exe";
                            // scope holds the decoded password, with each value wrapped by
                            // QuoteArgument. inputData holds the same fields unquoted and keeps
                            // the stored, undecoded password. Both strings are handed side by side
                            // to ExecuteCmd.
                            scope = string.Format("-User {0} -Password {1} -Scope {2}",
                                                  QuoteArgument(diskArray.UserId),
                                                  QuoteArgument(ZenvoNor.Encoding.Decode(diskArray.Password)),
                                                  QuoteArgument(Convert.ToString(diskArray.Scope)));
                            inputData = string.Format("-User {0} -Password {1} -Scope {2}",
                                                      diskArray.UserId,
                                                      diskArray.Password,
                                                      diskArray.Scope);
                        }
                        else
                        {
                            // With navicli both prefixes are empty, so the formatted arguments
                            // begin with a space before "-h".
                            cmd = "navicli.exe";
                            scope = "";
                            inputData = "";
                        }

                        // LUN acquisition
                        result = this.ExecuteCmd(cmd,
                            string.Format("{0} -h {1} getall -lun", scope, this.diskArray.IpAddress),
                            string.Format("{0} -h {1} getall -lun", inputData, this.diskArray.IpAddress));

                        // ThinLUN List Read
                        List<StorageProfile> thinLUNList = null;
                        // Thin LUN numbers are collected so that the loop over ordinary LUNs below
                        // can skip them and no volume is listed twice.
                        List<int> thinLUNNumberList = new List<int>();
                        try
                        {
                            thinLUNList = this.GetThinLUNList(this.diskArray, cmd, scope, inputData);
                            // A null thin list leaves thinLUNNumberList empty, so every LUN from
                            // "getall -lun" is emitted as CLPL.
                            if (null != thinLUNList)
                            {
                                foreach (var sp in thinLUNList)
                                {
                                    thinLUNNumberList.Add(sp.Number);
                                }
                            }
                        }
                        catch
                        {
                            ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format("ThinLUN read failed [{0}].", this.diskArray.Name));
                            // The rethrow keeps the original exception. A CliErrorException from
                            // here reaches the CLI error handler below, and the Success status
                            // update is skipped.
                            throw;
                        }

                        // Status update(normal)
                        ClarixProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.Success);

                        // Analysis getall_lun.log
                        List<StorageProfile> diskList = ClarixProviderBase.GetLUNData(result);

                        // Reads the DiskVolume model reserved for the CMDB.
                        ZenvoNor.ConfigurationManagement.Dao.DiskVolume diskVolumeDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
                        // Tags are indexed by volume number. If the CMDB returns two volumes with
                        // the same number, the later one overwrites the earlier.
                        Dictionary<int, ZenvoNor.Model.DiskVolume> diskVolumeTagList = new Dictionary<int, Model.DiskVolume>();
                        foreach (ZenvoNor.Model.DiskVolume model in diskVolumeDao.EnumerateWithTag(diskArray))
                        {
                            diskVolumeTagList[model.Number] = model;
                        }

                        // Output
                        foreach (StorageProfile item in diskList)
                        {
                            // An entry in StoragePools shall be excluded
                            if (false == thinLUNNumberList.Contains(item.Number))
                            {
                                // A new StorageProfile is built rather than reusing the parsed
                                // one, so only the fields set here appear in the result.
                                StorageProfile diskVolume = new StorageProfile();
                                diskVolume.Name = item.Name;
                                diskVolume.Number = item.Number;
                                diskVolume.Size = item.Size;
                                // Every ordinary LUN gets DiskType FMVHD and ConsumedSize 0,
                                // whatever the parser read.
                                diskVolume.DiskType = DiskType.FMVHD;             // CMDB registration is required.
                                diskVolume.UniqueId = item.UniqueId;
                                diskVolume.PoolType = StoragePoolType.CLPL;
                                diskVolume.ConsumedSize = 0;
                                diskVolume.ExtendedParameters.Add("FORMAT_INFO", "-");
                                // The tag defaults to an empty string and is replaced only when
                                // the CMDB has a volume with the same number.
                                diskVolume.Tag = "";
                                if (diskVolumeTagList.ContainsKey(item.Number))
                                {
                                    diskVolume.Tag = diskVolumeTagList[item.Number].Tag;
                                }

                                this.diskVolumeInfo.Add(diskVolume);
                            }
                        }

                        // ThinLUN and META LUN output
                        if (null != thinLUNList)
                        {
                            // Thin LUNs keep the disk type and consumed size reported by
                            // GetThinLUNList. Only the pool type is forced to THINLUN.
                            foreach (var sp in thinLUNList)
                            {
                                StorageProfile diskVolume = new StorageProfile();
                                diskVolume.Name = sp.Name;
                                diskVolume.Number = sp.Number;
                                diskVolume.Size = sp.Size;
                                diskVolume.DiskType = sp.DiskType;
                                diskVolume.UniqueId = sp.UniqueId;
                                diskVolume.PoolType = StoragePoolType.THINLUN;
                                diskVolume.ConsumedSize = sp.ConsumedSize;
                                diskVolume.ExtendedParameters.Add("FORMAT_INFO", "-");
                                diskVolume.Tag = "";
                                if (diskVolumeTagList.ContainsKey(sp.Number))
                                {
                                    diskVolume.Tag = diskVolumeTagList[sp.Number].Tag;
                                }

                                this.diskVolumeInfo.Add(diskVolume);
                            }
                        }
                    }
                }
                catch (CliErrorException e)
                {
                    string strLog;
                    // ErrId 0 always marks the manager SendOperationFail and logs the exception
                    // message. A non-zero ErrId marks it only when CheckAgentNotRunnning finds a
                    // stopped agent in the captured output, and logs the formatted error id
                    // instead.
                    if (0 == e.ErrId)
                    {
                        // Stopped agent without NaviseccliTimeout
                        ClarixProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.SendOperationFail);
                        strLog = e.Message;
                    }
                    else
                    {
                        if (null != (e.Output))
                        {
                            // Check if candidate agent is stopped.
                            bool checkAgent = ClarixProviderBase.CheckAgentNotRunnning(e.Output);
                            if (checkAgent == true)
                            {
                                // Candidate agent is not running
                                ClarixProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.SendOperationFail);
                            }
                        }
                        strLog = string.Format(Resources.ErrorID, e.ErrId);
                    }

                    ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format(Resources.ErrorNavicliOperationFailedTraceEnd, Resources.End, strLog));
                    // The OperationException thrown here is caught by the outer handler and passed
                    // through ParseException like any other error.
                    throw new OperationException(string.Format(Resources.ErrorNavicliOperationFailed, strLog));
                }

                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceGetDiskVolume, Resources.End));
            }
            catch (Exception t)
            {
                // Errors of every kind, including the OperationException built above, are rethrown
                // through ParseException under this operation's name.
                throw ParseException(this.Name, t);
            }
        }
    }
}

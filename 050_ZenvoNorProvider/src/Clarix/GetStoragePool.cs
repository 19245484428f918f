/*
 * Builds a map from each storage pool on a disk array to the disk volumes in it. First it reads
 * RAID groups with "getall -rg" and LUNs with "getall -lun", and attaches each LUN to the RAID
 * group with the same PoolId. Then it tries "storagepool -list". Error id 0x4DD0 from that command
 * is ignored, and the RAID group results are returned alone. When pools are listed, the thin LUNs
 * from GetThinLUNList are attached to the pool whose Name equals the LUN's PoolId. Tags and pool
 * identifiers come from the CMDB. CLI errors set the manager's connection status and all errors
 * pass through ParseException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// Get Storage Pool (New, Exec)
    /// Corresponding WebAPI GetVirtualStorage
    /// </summary>
    public class GetStoragePool : ClarixProviderBase, IGetStoragePool
    {
        /// <summary>
        /// Target Disk Array
        /// </summary>
        private DiskArray diskArray;

        /// <summary>
        /// Get Result (This is EMPTY!)
        /// </summary>
        private Dictionary<StorageProfile, List<DiskVolume>> storagePoolInfo;

        /// <summary>
        /// Argument:Target Disk Array
        /// </summary>
        public DiskArray DiskArray
        {
            get { return diskArray; }
        }

        /// <summary>
        /// Result:Storage Profile Information
        /// </summary>
        public Dictionary<StorageProfile, List<DiskVolume>> StoragePoolInfo
        {
            get { return storagePoolInfo; }
        }

        /// <summary>
        /// Operation Constructor
        /// </summary>
        /// <param name="manager">Manager(=NULL)</param>
        /// <param name="diskArray">Target Disk Array</param>
        public GetStoragePool(Manager manager, DiskArray diskArray)
            : base(manager, false)
        {
            // null check is executed when Taiyou(common layer) calls this porovider.
            this.diskArray = diskArray;
            // The map starts empty. Worker adds one entry per RAID group and one per listed
            // storage pool, and never clears it.
            this.storagePoolInfo = new Dictionary<StorageProfile, List<DiskVolume>>();
        }

        /// <summary>
        /// Operation Execution
        /// </summary>
        protected override void Worker()
        {
            // Obtain & Analysis RAIDGroup & analysis of LUN

            try
            {
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceGetStoragePool, Resources.Start));

                try
                {
                    // The transaction only reads tags and identifiers from the CMDB and is never
                    // committed.
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        string output = null;
                        string cmd = null;
                        string scope = null;
                        string inputData = null;
                        List<StorageProfile> raidGroupList;
                        // naviseccli gets the credential arguments and navicli gets none. scope
                        // carries the decoded, quoted password and inputData the stored, unquoted
                        // one, and both go to each ExecuteCmd call.
                        if (IsNaviseccli(diskArray))
                        {
                            cmd = "naviseccli.exe";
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
                            cmd = "navicli.exe";
                            scope = "";
                            inputData = "";
                        }

                        // "RAID group" Acquisition
                        output = this.ExecuteCmd(cmd,
                            string.Format("{0} -h {1} getall -rg", scope, this.diskArray.IpAddress),
                            string.Format("{0} -h {1} getall -rg", inputData, this.diskArray.IpAddress));

                        // Status update(normal)
                        ClarixProviderBase.ManagerStateUpdate(Manager, ConnectionStatus.Success);

                        // "RAID group" Analysis
                        raidGroupList = ClarixProviderBase.GetRGData(output);

                        // "LUN" Acquisition
                        output = this.ExecuteCmd(cmd,
                            string.Format("{0} -h {1} getall -lun", scope, this.diskArray.IpAddress),
                            string.Format("{0} -h {1} getall -lun", inputData, this.diskArray.IpAddress));

                        // "LUN" Analysis
                        List<StorageProfile> lunList = ClarixProviderBase.GetLUNData(output);

                        // Reads the StorageProfile,DiskVolume model reserved for the CMDB.
                        ZenvoNor.ConfigurationManagement.Dao.StoragePool storagePoolDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.StoragePool>();
                        ZenvoNor.ConfigurationManagement.Dao.DiskVolume diskVolumeDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
                        // Pool tags are put into a list because the list is scanned once for every
                        // RAID group and every listed pool.
                        List<ZenvoNor.Model.StoragePool> storagePoolTagModel = new List<StoragePool>(storagePoolDao.EnumerateWithTag(diskArray));
                        // Volume tags are indexed by number. A later CMDB volume with the same
                        // number overwrites an earlier one.
                        Dictionary<int, ZenvoNor.Model.DiskVolume> diskVolumeTagList = new Dictionary<int, Model.DiskVolume>();
                        foreach (ZenvoNor.Model.DiskVolume model in diskVolumeDao.EnumerateWithTag(diskArray))
                        {
                            diskVolumeTagList[model.Number] = model;
                        }

                        // Result output
                        foreach (StorageProfile item in raidGroupList)
                        {
                            // Each RAID group is copied into a new profile that starts with an
                            // empty tag and no StoragePoolIdentifier.
                            StorageProfile storagePool = new StorageProfile();
                            storagePool.PoolId = item.PoolId;
                            storagePool.Name = item.Name;
                            storagePool.Size = item.Size;
                            storagePool.Usage = item.Usage;
                            storagePool.PoolType = item.PoolType;
                            storagePool.PhysicalSize = item.PhysicalSize;
                            storagePool.ConsumedSize = item.ConsumedSize;
                            storagePool.Tag = "";

                            // The first CMDB pool with the same PoolId and the same type supplies
                            // the tag and identifier, and the search stops there. With no match
                            // the tag stays empty and no identifier is set.
                            foreach (ZenvoNor.Model.StoragePool model in storagePoolTagModel)
                            {
                                // Set the storage pool id.
                                if (storagePool.PoolId == model.PoolId &&
                                    storagePool.PoolType == model.Type)
                                {
                                    storagePool.Tag = model.Tag;
                                    storagePool.ExtendedParameters["StoragePoolIdentifier"] = model.Identifier.ToString();
                                    break;
                                }
                            }
                            // Dictionary.Add throws ArgumentException if the new key compares
                            // equal to one already present. Such an error ends the operation
                            // through ParseException.
                            this.storagePoolInfo.Add(storagePool, new List<DiskVolume>());

                            // All LUNs are scanned for every RAID group, and a LUN belongs to the
                            // group when the PoolId strings are equal. For example, every LUN
                            // whose PoolId is "3" is listed under the RAID group with PoolId "3".
                            // A LUN matching no group is left out.
                            foreach (StorageProfile model in lunList)
                            {
                                // The "LUN" which belongs to said "storage pool" shall be acquired.
                                if (item.PoolId == model.PoolId)
                                {
                                    DiskVolume diskVolume = new DiskVolume();
                                    diskVolume.Name = model.Name;
                                    diskVolume.Number = model.Number;
                                    diskVolume.Tag = "";
                                    if (diskVolumeTagList.ContainsKey(diskVolume.Number))
                                    {
                                        diskVolume.Tag = diskVolumeTagList[diskVolume.Number].Tag;
                                    }
                                    this.storagePoolInfo[storagePool].Add(diskVolume);
                                }
                            }
                        }

                        // Acquire StoragePool in "Thin provisioning"
                        List<StorageProfile> storagePoolList = null;
                        // A separate try lets one known CLI error from the pool listing be
                        // tolerated without failing the whole operation.
                        try
                        {
                            output = this.ExecuteCmd(cmd,
                                string.Format("{0} -h {1} storagepool -list", scope, this.diskArray.IpAddress),
                                string.Format("{0} -h {1} storagepool -list", inputData, this.diskArray.IpAddress));

                            storagePoolList = ClarixProviderBase.GetStoragePoolData(output);
                        }
                        catch (CliErrorException ce)
                        {
                            // For error id 0x4DD0 nothing is logged and nothing is rethrown.
                            // storagePoolList stays null, so the thin-pool section is skipped. Any
                            // other CLI error is logged and rethrown to the CLI error handler
                            // below.
                            if (0x4DD0 != ce.ErrId)
                            {
                                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format("StoragePool read failed [{0}].", this.diskArray.Name));
                                throw;
                            }
                        }
                        catch
                        {
                            // A non-CLI failure is logged and rethrown. It bypasses the status
                            // handling and goes straight to ParseException.
                            ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format("StoragePool read failed [{0}].", this.diskArray.Name));
                            throw;
                        }

                        // A null or empty pool list skips the thin-pool section, including the
                        // GetThinLUNList call.
                        if ((null != storagePoolList) &&
                            (storagePoolList.Count > 0)
                           )
                        {
                            // Details ThinLUN Acquisition
                            List<StorageProfile> detailsLUNList;
                            try
                            {
                                // A failure here is logged and rethrown. If it is a
                                // CliErrorException, the status handling below applies to it.
                                detailsLUNList = this.GetThinLUNList(this.diskArray, cmd, scope, inputData);
                            }
                            catch
                            {
                                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, string.Format("ThinLUN read failed [{0}].", this.diskArray.Name));
                                throw;
                            }

                            // spDic maps a pool's Name to its result key, so thin LUNs can be
                            // joined to their pool by name.
                            Dictionary<string, StorageProfile> spDic = new Dictionary<string, StorageProfile>();

                            // Result output
                            foreach (StorageProfile item in storagePoolList)
                            {
                                StorageProfile storagePool = new StorageProfile();
                                storagePool.PoolId = item.PoolId;
                                storagePool.Name = item.Name;
                                storagePool.Size = item.Size;
                                storagePool.Usage = item.Usage;
                                storagePool.PoolType = item.PoolType;
                                storagePool.PhysicalSize = item.PhysicalSize;
                                storagePool.ConsumedSize = item.ConsumedSize;
                                storagePool.Tag = "";

                                foreach (ZenvoNor.Model.StoragePool model in storagePoolTagModel)
                                {
                                    // Set the storage pool id.
                                    if (storagePool.PoolId == model.PoolId &&
                                        storagePool.PoolType == model.Type)
                                    {
                                        storagePool.Tag = model.Tag;
                                        storagePool.ExtendedParameters["StoragePoolIdentifier"] = model.Identifier.ToString();
                                        break;
                                    }
                                }

                                // The pool is added to the result before it is indexed by name.
                                // Two listed pools with the same name make spDic.Add throw
                                // ArgumentException, which ends the operation.
                                this.storagePoolInfo.Add(storagePool, new List<DiskVolume>());
                                // Hash table for later output
                                spDic.Add(storagePool.Name, storagePool);
                            }

                            // Result output
                            if (null != detailsLUNList)
                            {
                                // A thin LUN's PoolId is used as a pool Name when looked up in
                                // spDic. For example, a thin LUN whose PoolId is "Pool 0" is
                                // placed under the listed pool named "Pool 0".
                                foreach (StorageProfile item in detailsLUNList)
                                {
                                    // The try wraps each LUN on its own. If no pool has the LUN's
                                    // pool name, spDic throws KeyNotFoundException. That LUN is
                                    // logged at INFO level and skipped, and the remaining LUNs are
                                    // still attached.
                                    try
                                    {
                                        DiskVolume diskVolume = new DiskVolume();
                                        diskVolume.Name = item.Name;
                                        diskVolume.Number = item.Number;
                                        diskVolume.Tag = "";
                                        if (diskVolumeTagList.ContainsKey(diskVolume.Number))
                                        {
                                            diskVolume.Tag = diskVolumeTagList[diskVolume.Number].Tag;
                                        }
                                        this.storagePoolInfo[spDic[item.PoolId]].Add(diskVolume);
                                    }
                                    catch (Exception ex)
                                    {
                                        ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format("ThinLUN read failed [{0}][{1}].", this.diskArray.Name, item.Name), ex);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (CliErrorException e)
                {
                    string strLog;
                    // ErrId 0 always marks the manager SendOperationFail and logs the exception
                    // message. Otherwise the manager is marked only when CheckAgentNotRunnning
                    // finds a stopped agent in the captured output, and the formatted error id is
                    // logged.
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
                    // The OperationException is caught by the outer handler and rethrown through
                    // ParseException, so callers see the same wrapping for every error.
                    throw new OperationException(string.Format(Resources.ErrorNavicliOperationFailed, strLog));
                }

                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceGetStoragePool, Resources.End));
            }
            catch (Exception t)
            {
                // Every exception raised in Worker leaves through ParseException under this
                // operation's name.
                throw ParseException(this.Name, t);
            }
        }
    }
}

/*
 * Builds a map from each storage pool of the disk array given to the constructor to the LDs placed
 * in it, which callers read through StoragePoolInfo after Worker runs. Worker fetches the pools
 * and LDs of the subsystem whose id is the array's Number in a retry loop. It then reads the
 * stored pools and disk volumes through a CMDB transaction to copy their tags and pool
 * identifiers. Each fetched pool becomes a StorageProfile key, and LDs are grouped under it by
 * matching pool id. IOPS data is added when it is requested and supported, and every exception
 * leaves through ParseException.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider.SeldaTor.Wrapper;
using System.Reflection;
using System.Threading;
using DiskArray = ZenvoNor.Model.DiskArray;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using StoragePool = ZenvoNor.Model.StoragePool;
using Manager = ZenvoNor.Model.Manager;
using StorageProfile = ZenvoNor.Model.StorageProfile;

using Capability = ZenvoNor.StorageCapability;

namespace ZenvoNor.Provider.SeldaTor
{
    public class GetStoragePool : SeldaTorProviderBase, IGetStoragePool
    {
        //Field
        private DiskArray diskArrayModel;
        /// <summary>
        /// Worker adds one entry for each fetched pool, holding the volumes whose PoolId matches
        /// that pool. It is passed by ref to SetIOPSPoolData, so it may be replaced there.
        /// </summary>
        private Dictionary<StorageProfile, List<DiskVolume>> storagePoolInfo;
        /// <summary>
        /// Options from the caller. This may be null, and only whether the "IOPS" key exists is
        /// checked.
        /// </summary>
        private Dictionary<string, object> optionList;

        //Property
        public DiskArray DiskArrayModel
        {
            get { return this.diskArrayModel; }
        }

        public Dictionary<StorageProfile, List<DiskVolume>> StoragePoolInfo
        {
            get { return this.storagePoolInfo; }
        }

        // Constructor
        public GetStoragePool(Manager manager, DiskArray diskArrayModel, Dictionary<string, object> options)
            : base(manager, false)
        {
            this.diskArrayModel = diskArrayModel;
            this.storagePoolInfo = new Dictionary<StorageProfile, List<DiskVolume>>();
            this.optionList = options;
        }

        //Method
        protected override void Worker()
        {
            try
            {
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.EnterOrLeave, String.Format(Resources.TraceGetStoragePool, Resources.Start));

                var belderenEx = new SeldaTorProviderIBError();

                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    try
                    {
                        // Subsystem
                        Wrapper.DiskArray net_wrapper_da = null;
                        Wrapper.Pool[] net_wrapper_poolList = null;
                        LD[] net_wrapper_ldList = null;
                        bool refresh_ok = false;
                        int delay = GetNumberFromRegistry("ReferenceRetryCount", 45);
                        // The registry wait is multiplied by 1000 for Thread.Sleep, so a value of
                        // 4 waits 4000 ms between failed attempts.
                        int wait_time = GetNumberFromRegistry("ReferenceWaitTime", 4) * 1000;
                        // No LD expansion list is fetched here, because each pool reports its own
                        // physical and consumed sizes. Success breaks out of the loop before the
                        // sleep.
                        for (int num = 0; num < delay; num++)
                        {
                            try
                            {
                                // Connect beldeRen
                                net_wrapper_da = Wrapper.DiskArray.FromSubsystemId(int.Parse(this.diskArrayModel.Number));
                                SeldaTorProviderBase.ManagerStateUpdate(this.Manager, ConnectionStatus.Normal);

                                // Get PoolList
                                net_wrapper_poolList = net_wrapper_da.GetPoolAll();

                                // Get LDList
                                net_wrapper_ldList = net_wrapper_da.GetLDAll();

                                refresh_ok = true;
                                break;
                            }
                            catch (Wrapper.belderenException ex)
                            {
                                // Only codes -4 and -36 are retried. Other beldeRen errors reach
                                // the catch after the loop.
                                if ((ex.BelderenErrorCode == -4) || (ex.BelderenErrorCode == -36))
                                {
                                    //do nothing.
                                }
                                else
                                {
                                    throw;
                                }
                            }

                            Thread.Sleep(wait_time);
                        }
                        // This is reached when all attempts failed with a retryable code, or when
                        // the retry count is zero or less.
                        if (refresh_ok == false)
                        {
                            SeldaTorProviderLog.DebugLog(this.Name, DLevel.Error, Resources.ErrRetryTimeout);
                            throw new OperationException(Resources.ErrRetryTimeout); 
                        }

                        // DB
                        var dao_storagePool = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.StoragePool>();
                        var dao_diskVolume = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
                        // Stored pools are kept as a list and matched to each fetched pool by
                        // GetPoolById. Stored volumes are keyed by number, and the later one wins
                        // on a duplicate.
                        List<StoragePool> cmdbStoragePoolList = new List<StoragePool>(dao_storagePool.EnumerateWithTag(this.diskArrayModel));
                        // Create DiskVolumeModelList
                        Dictionary<int, DiskVolume> cmdbDiskVolume = new Dictionary<int, DiskVolume>();
                        foreach (var i in dao_diskVolume.EnumerateWithTag(this.diskArrayModel))
                        {
                            cmdbDiskVolume[i.Number] = i;
                        }

                        foreach (var net_wrapper_Pool in net_wrapper_poolList)
                        {
                            // Create StorageRegionInfo
                            var spm = new StorageProfile();
                            spm.PoolId = net_wrapper_Pool.PoolId.ToString();
                            spm.Name = net_wrapper_Pool.Name;
                            spm.Size = Convert.ToInt32(net_wrapper_Pool.Capacity);
                            spm.Usage = Convert.ToInt32(net_wrapper_Pool.Usage);
                            spm.Tag = "";
                            // A pool with no stored match keeps an empty tag and gets no
                            // StoragePoolIdentifier parameter.
                            StoragePool cmdbStoragePool = GetPoolById(net_wrapper_Pool, cmdbStoragePoolList);
                            if (cmdbStoragePool != null)
                            {
                                spm.Tag = cmdbStoragePool.Tag;
                                spm.ExtendedParameters["StoragePoolIdentifier"] = cmdbStoragePool.Identifier.ToString();
                            }
                            spm.PhysicalSize = Convert.ToInt64(net_wrapper_Pool.PhysicalSize);
                            spm.ConsumedSize = Convert.ToInt64(net_wrapper_Pool.ConsumedSize);
                            spm.PoolType = GetStoragePoolType(net_wrapper_Pool);
 
                            // The empty list is added before the LD scan, so a pool with no LDs
                            // still appears in the result with no volumes.
                            storagePoolInfo.Add(spm, new List<DiskVolume>());

                            // DiskVolumeInfo
                            foreach (var net_wrapper_Ld in net_wrapper_ldList)
                            {
                                if (net_wrapper_Pool.PoolId == net_wrapper_Ld.PoolId)
                                {
                                    DiskVolume disk = new DiskVolume();
                                    disk.Name = net_wrapper_Ld.Name;
                                    disk.Number = net_wrapper_Ld.LdNum;
                                    disk.Tag = "";
                                    // Only name, number and tag are set on each volume. The tag
                                    // comes from the stored volume with the same LD number, or
                                    // stays empty.
                                    if (cmdbDiskVolume.ContainsKey(disk.Number))
                                    {
                                        disk.Tag = cmdbDiskVolume[disk.Number].Tag;
                                    }
                                    this.storagePoolInfo[spm].Add(disk);
                                }
                            }
                        }

                        // Check iops collection option.
                        if (this.optionList != null && this.optionList.ContainsKey("IOPS") &&
                            ((this.diskArrayModel.UsesCapability & Capability.IopsPerformance) == Capability.IopsPerformance))
                        {
                            // IOPS pool data is added only when the options contain an "IOPS" key
                            // and the array's UsesCapability includes IopsPerformance. The map is
                            // passed by ref so the utility can change or replace it.
                            StorageUtility.SetIOPSPoolData(t, this.diskArrayModel, ref this.storagePoolInfo,
                                (lvl, message, ex) =>
                                {
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, lvl, message, ex);
                                });
                        }

                    }
                    catch (Wrapper.belderenException ex)
                    {
                        // The manager state is updated from the error code, and then the failure
                        // is logged and rethrown as an OperationException with the formatted
                        // beldeRen message.
                        SeldaTorProviderBase.BelderenErrorCodeCheck(this.Manager, ex.BelderenErrorCode);
                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.Error, string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, string.Format(belderenEx.GetMessage(ex.BelderenErrorCode), ex.BelderenErrorCode, ex.BelderenApi, ex.Resource)));
                        throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, string.Format(belderenEx.GetMessage(ex.BelderenErrorCode), ex.BelderenErrorCode, ex.BelderenApi, ex.Resource)));
                    }
                }

                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.EnterOrLeave, String.Format(Resources.TraceGetStoragePool, Resources.End));
            }
            catch (Exception e)
            {
                // The timeout, the wrapped beldeRen errors and any other exception all leave
                // Worker through ParseException with this provider's Name.
                throw ParseException(Name, e);
            }

		}
	}
}

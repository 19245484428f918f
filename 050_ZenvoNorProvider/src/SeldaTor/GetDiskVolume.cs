/*
 * Builds a list of StorageProfile entries, one for each logical disk (LD) of the disk array given
 * to the constructor, which callers read through DiskVolumeInfo after Worker runs. Worker connects
 * through the Wrapper to the subsystem whose id is the array's Number. It fetches the pools, the
 * LDs and the LD expansion list in a retry loop, then reads stored disk volume tags through a CMDB
 * transaction. Each LD is combined with its stored tag, its format progress and, for LDs in thin
 * pools, its consumed size from the expansion list. IOPS data is added when it is requested and
 * supported, and every exception leaves Worker through ParseException.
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
using Manager = ZenvoNor.Model.Manager;
using StorageProfile = ZenvoNor.Model.StorageProfile;


using Capability = ZenvoNor.StorageCapability;

namespace ZenvoNor.Provider.SeldaTor
{
    public class GetDiskVolume : SeldaTorProviderBase, IGetDiskVolume
    {
        //Field
        private DiskArray diskArrayModel;
        /// <summary>
        /// Starts as an empty list and is filled by Worker in the order GetLDAll returns the LDs.
        /// It is passed by ref to SetIOPSVolumeData, so it may be replaced there.
        /// </summary>
        private List<StorageProfile> diskVolumeList;
        /// <summary>
        /// Options from the caller. This may be null, and only the presence of the "IOPS" key is
        /// checked, never its value.
        /// </summary>
        private Dictionary<string, object> optionList;
        //Property
        public DiskArray DiskArrayModel
        {
            get { return this.diskArrayModel; }
        }

        public List<StorageProfile> DiskVolumeInfo
        {
            get { return this.diskVolumeList; }
        }

        // Constructor
        public GetDiskVolume(Manager manager, DiskArray diskArrayModel, Dictionary<string, object> options)
            : base(manager, false)
        {
            this.diskArrayModel = diskArrayModel;
            this.diskVolumeList = new List<StorageProfile>() { };
            this.optionList = options; 
        }

        //Method
        protected override void Worker()
        {
            try
            {
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.EnterOrLeave, String.Format(Resources.TraceGetDiskVolume, Resources.Start));

                // Supplies the message formats for beldeRen error codes, which are used when a
                // beldeRen call fails outside the retry loop.
                var belderenEx = new SeldaTorProviderIBError();

                // The transaction is passed to the DAO and to SetIOPSVolumeData, and it is
                // disposed when this block exits, including when an exception is thrown.
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    try
                    {
                        // Subsystem
                        Wrapper.DiskArray net_wrapper_da = null;
                        Wrapper.Pool[] net_wrapper_poolList = null;
                        Wrapper.LD[] net_wrapper_ldList = null;
                        Wrapper.LD[] net_wrapper_ldExpList = null;
                        bool refresh_ok = false;
                        // GetNumberFromRegistry gives the attempt count and the wait. The wait is
                        // multiplied by 1000 for Thread.Sleep, so a value of 4 sleeps 4000 ms.
                        // Forty-five attempts at that wait can take about three minutes before the
                        // timeout.
                        int delay = GetNumberFromRegistry("ReferenceRetryCount", 45);
                        int wait_time = GetNumberFromRegistry("ReferenceWaitTime", 4) * 1000;
                        // Each attempt reconnects and refetches all three lists. On success,
                        // refresh_ok is set and the loop breaks before the sleep, so only failed
                        // attempts wait.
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

                                // Get LD Expansion List
                                net_wrapper_ldExpList = net_wrapper_da.GetLDExpAll();

                                refresh_ok = true;
                                break;
                            }
                            catch (Wrapper.belderenException ex)
                            {
                                // Only error codes -4 and -36 are retried. Any other beldeRen
                                // error is rethrown to the catch after the loop, which updates the
                                // manager state and wraps the error in an OperationException.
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
                        // This is reached when every attempt failed with a retryable code, or when
                        // delay is zero or less so the loop never ran.
                        if (refresh_ok == false)
                        {
                            SeldaTorProviderLog.DebugLog(this.Name, DLevel.Error, Resources.ErrRetryTimeout);
                            throw new OperationException(Resources.ErrRetryTimeout); 
                        }

                        // Pools are keyed by their id as a string so that each LD can look up its
                        // pool. Dictionary.Add throws if two pools share an id.
                        Dictionary<string, Wrapper.Pool> storagePoolList = new Dictionary<string, Pool>();
                        foreach (Wrapper.Pool net_wrapper_Pool in net_wrapper_poolList)
                        {
                            storagePoolList.Add(net_wrapper_Pool.PoolId.ToString(), net_wrapper_Pool);
                        }

                        // DB
                        var dao_diskVolume = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.DiskVolume>();
                        // Create DiskVolumeModelList
                        Dictionary<int, DiskVolume>  cmdbDiskVolume = new Dictionary<int, DiskVolume>();
                        // Stored volumes are keyed by LD number, and if two share a number the
                        // later one overwrites the earlier.
                        foreach (var i in dao_diskVolume.EnumerateWithTag(this.diskArrayModel))
                        {
                            cmdbDiskVolume[i.Number] = i;
                        }
                        foreach (var net_wrapper_Ld in net_wrapper_ldList)
                        {
                            var spm = new StorageProfile();
                            spm.Name = net_wrapper_Ld.Name;
                            spm.Number = net_wrapper_Ld.LdNum;
                            spm.Size = net_wrapper_Ld.Size;
                            spm.DiskType = net_wrapper_Ld.Type;
                            spm.UniqueId = net_wrapper_Ld.UniqueId;
                            spm.ExtendedParameters["ExtendedUniqueId"] = net_wrapper_Ld.ExtendedUniqueId;
                            // An LD with no stored volume of the same number keeps this empty tag.
                            spm.Tag = "";
                            if (cmdbDiskVolume.ContainsKey(spm.Number))
                            {
                                spm.Tag = cmdbDiskVolume[spm.Number].Tag;
                            }

                            //FormatInfo
                            string format_status = string.Empty;
                            // A FormatRate of -1 is shown as "-", and any other value as a
                            // percentage, so 75 becomes "75%".
                            if (-1 == net_wrapper_Ld.FormatRate)
                            {
                                format_status = "-";
                            }
                            else
                            {
                                format_status = net_wrapper_Ld.FormatRate.ToString() + "%";
                            }
                            spm.ExtendedParameters.Add("FORMAT_INFO", format_status);
                            
                            //Thin Provisioning Information
                            spm.PhysicalSize = 0;  //Thickの場合、PhysicalSizeは０で返す。
                            spm.ConsumedSize = 0;  //Thickの場合、ConsumedSizeは０で返す。

                            // Thick is the default, and it also covers an LD whose pool id is not
                            // in the fetched pool list. Only a thin-provisioned pool changes
                            // PoolType and ConsumedSize, and PhysicalSize stays 0 in both cases.
                            spm.PoolType = StoragePoolType.Thick;
                            if (storagePoolList.ContainsKey(net_wrapper_Ld.PoolId.ToString()))
                            {
                                if (storagePoolList[net_wrapper_Ld.PoolId.ToString()].ThinProvisioningEnabled)
                                {
                                    spm.PoolType = StoragePoolType.Thin;
                                    // The LD expansion list supplies the consumed size. When
                                    // GetLDByNumber returns null, ConsumedSize stays 0 and only a
                                    // debug message is logged.
                                    Wrapper.LD objLDExp = GetLDByNumber(net_wrapper_ldExpList, net_wrapper_Ld.LdNum);
                                    if (objLDExp != null)
                                    {
                                        spm.ConsumedSize = Convert.ToInt64(objLDExp.ConsumedSize);
                                    }
                                    else
                                    { 
                                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.EnterOrLeave, string.Format("LDExp is not found. [{0}].", net_wrapper_Ld.Name));
                                    }
                                }
                            }

                            diskVolumeList.Add(spm);
                        }

                        // Check iops collection option.
                        if (this.optionList != null && this.optionList.ContainsKey("IOPS") &&
                            ((this.diskArrayModel.UsesCapability & Capability.IopsPerformance) == Capability.IopsPerformance))
                        {
                            // IOPS data is added only when the options contain an "IOPS" key and
                            // the array's UsesCapability includes the IopsPerformance flag. The
                            // list is passed by ref so the utility can change or replace it, and
                            // its log messages go to the provider log.
                            StorageUtility.SetIOPSVolumeData(t, this.diskArrayModel, ref this.diskVolumeList,
                                (lvl, msg, ex) =>
                                {
                                    SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, lvl, msg, ex);
                                });
                        }

                    }
                    catch (Wrapper.belderenException ex)
                    {
                        // The manager state is updated from the error code before the failure is
                        // logged. The failure is then rethrown as an OperationException carrying
                        // the formatted message, which the outer catch passes on to
                        // ParseException.
                        SeldaTorProviderBase.BelderenErrorCodeCheck(this.Manager, ex.BelderenErrorCode);
                        SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.Error, string.Format(Resources.ErroriSMOperationFailedTraceEnd, Resources.End, string.Format(belderenEx.GetMessage(ex.BelderenErrorCode), ex.BelderenErrorCode, ex.BelderenApi, ex.Resource)));
                        throw new OperationException(string.Format(Resources.ErroriSMOperationFailed, string.Format(belderenEx.GetMessage(ex.BelderenErrorCode), ex.BelderenErrorCode, ex.BelderenApi, ex.Resource)));
                    }
                }

                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.EnterOrLeave, String.Format(Resources.TraceGetDiskVolume, Resources.End));

            }
            catch (Exception e)
            {
                // Every exception from Worker leaves through ParseException with this provider's
                // Name, including the timeout and the wrapped beldeRen errors.
                throw ParseException(Name, e);
            }
        }
    }
}

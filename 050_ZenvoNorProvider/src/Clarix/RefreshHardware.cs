/*
 * Refreshes the CMDB data of a single disk array, identified by the ElementId of the model object
 * given to the constructor. Under the same ClarixProviderMutex.collect lock as CollectStorage, the
 * worker finds the first NAVIAGENTCLI manager and reads the array. It then runs CLI queries for SP
 * ports, ports, storage groups, storage pools, thin LUNs and LUNs, passes the collected
 * identifiers to the delete helpers and commits one transaction. Unlike CollectStorage it runs no
 * 'getall -array' query and calls neither DeleteDiskArray nor DeleteHBA. Its HBA warning is built
 * from this array rather than from a manager type.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;


namespace ZenvoNor.Provider.Clarix
{
    using DiskArray = ZenvoNor.Model.DiskArray;
    using Manager = ZenvoNor.Model.Manager;
    using StoragePool = ZenvoNor.Model.StoragePool;
    using StorageProfile = ZenvoNor.Model.StorageProfile;
    /// <summary>
    /// Class that defines the collect for a RefreshHardware operation.
    /// </summary>
    public class RefreshHardware : ClarixProviderBase, IRefreshHardware
    {
        /// <summary>
        /// Target classification
        /// </summary>
        private ModelBase device;

        /// <summary>
        /// Gets a target classification
        /// </summary>
        /// <returns>Target classification</returns>
        public ModelBase HardwareDevice
        {
            get { return device; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public RefreshHardware(ModelBase hardwareDevice)
            : base(null, true)
        {
            // Only the ElementId of this device is used, to read the disk array in Worker.
            device = hardwareDevice;
        }

        /// <summary>
        /// Worker method for RefreshHardware.
        /// </summary>
        protected override void Worker()
        {
            try{
                // Start of processing messages output
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE,
                    string.Format(Resources.TraceRefreshHardware, Resources.Start));

                string rets = null;
                List<string> list = new List<string>();
                List<int> list2 = new List<int>();
                List<string> list3 = new List<string>();
                // da and myManager live outside the transaction because the catch block needs
                // myManager and the HBA warning check after it needs da.
                DiskArray da = null;
                Manager myManager = null;

                // The lock spans the transaction and the HBA warning check, so CollectStorage's
                // per-manager collection waits until this refresh has finished.
                lock (ClarixProviderMutex.collect)
                {
                    try{
                        using (var transaction = Cmdb.Default.GetTransaction())
                        {
                            // Acquire real information from storage
                            var arrayDao = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
                            var storagePoolDao = transaction.GetDao<ConfigurationManagement.Dao.StoragePool>(); // StoragePoolDaoの取得

                            var mgrDao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();
                            // The first manager of type NAVIAGENTCLI in enumeration order becomes
                            // myManager; when there is none it stays null.
                            foreach (var mg in mgrDao.Enumerate())
                            {
                                if (mg.Type == ManagerType.NAVIAGENTCLI)
                                {
                                    myManager = mg;
                                    break;
                                }
                            }

                            // The configuration ma be singular
                            da = arrayDao.Read(HardwareDevice.ElementId);
                            string adr="";
                            string adof = null;
                            string logPw = null;
                            var deps = new Dictionary<string, List<string>>();

                            // Here adr is the credential prefix, not command output: for
                            // naviseccli.exe it carries user, decoded password and scope, while
                            // logPw carries the same with the password masked; for navicli.exe
                            // both are empty strings.
                            if (IsNaviseccli(da))
                            {
                                adof = "naviseccli.exe";
                                adr = "-User " + da.UserId + " -Password " + Encoding.Decode(da.Password) + " -Scope " + da.Scope;
                                logPw = "-User " + da.UserId + " -Password ******** -Scope " + da.Scope;
                            }
                            else
                            {
                                adof = "navicli.exe";
                                adr = "";
                                logPw = "";
                            }
                            //  Port information is acquired。
                            rets = ExecuteCmd(adof, adr+" -h "+ da.IpAddress + " port -list -sp", logPw+" -h "+ da.IpAddress + " port -list -sp");
                            // Port keys from 'port -list -sp' go into list3 for DeleteDevicePort;
                            // the manager is marked Activate only after this first command has
                            // succeeded.
                            list3.AddRange(AnalyzeSPPortData(rets, da, transaction).Keys);

                            // Update a manager state.
                            ManagerStateUpdate(myManager, ConnectionStatus.Activate);

                            rets = ExecuteCmd(adof, adr+" -h "+ da.IpAddress + " port -list", logPw+" -h "+ da.IpAddress + " port -list");

                            // deps from 'port -list' feeds AnalyzeSGData. Storage groups are
                            // analyzed here before pools and LUNs, the reverse of CollectStorage's
                            // order, and the returned WWNs in list go to DeleteDiskController.
                            deps = AnalyzeSPData(rets);

                            // Get Storage Group 
                            rets = ExecuteCmd(adof, adr+" -h "+ da.IpAddress + " getall -sg", logPw+" -h "+ da.IpAddress + " getall -sg");
                            // Port information is analyzed。
                            list.AddRange(AnalyzeSGData(rets, da, deps, transaction));

                            // collectpools stays null when pool collection throws; that failure is
                            // only logged at TRACE and the refresh continues.
                            List<StoragePool> collectpools = null;

                            try
                            {
                                CollectStoragePool(MethodBase.GetCurrentMethod().ReflectedType.Name, storagePoolDao, da, adof, adr, logPw);
                                collectpools = new List<StoragePool>(storagePoolDao.Enumerate(da));
                            }
                            catch (Exception ex)
                            {
                                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, "StoragePool collect failed [" + da.Name + "].", ex);
                            }

                            List<StorageProfile> thinluns = null;

                            // GetThinLUNList runs at most once, and only when some pool is of type
                            // Thin. It checks the freshly collected pools, or the stored pools
                            // when collection failed, in which case collectpools is passed as
                            // null. A failure leaves thinluns null.
                            try
                            {
                                if (collectpools != null)
                                {
                                    foreach (var sp in collectpools)
                                    {
                                        if (sp.Type == StoragePoolType.Thin)
                                        {
                                            thinluns = GetThinLUNList(da, adof, adr, logPw, collectpools);
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (var sp in storagePoolDao.Enumerate(da))
                                    {
                                        if (sp.Type == StoragePoolType.Thin)
                                        {
                                            thinluns = GetThinLUNList(da, adof, adr, logPw, collectpools);
                                            break;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, "ThinLUN collect failed [" + da.Name + "].", ex);
                            }

                            // Information about LUN is analyzed。
                            rets = ExecuteCmd(adof, adr + " -h " + da.IpAddress + " getall -lun", logPw + " -h " + da.IpAddress + " getall -lun");
                            // list2 holds the LUN IDs handed to DeleteDiskVolume; collectpools and
                            // thinluns may each be null at this point.
                            list2.AddRange(AnalyzeLUNData(rets, da, transaction, collectpools, thinluns));

                            // Delete DiskControllers whose types are FC and iSCSI
                            DeleteDiskController(da, list, transaction);

                            // Delete DiskVolumes which do not belong to RAID Group
                            DeleteDiskVolume(da, list2, transaction);

                            // Delete DevicePorts whose types are FC and iSCSI
                            DeleteDevicePort(da, list3, transaction);

                            //Commit of CMDB is performed。
                            transaction.Commit();    
                        }
                    }catch (CliErrorException ex){
                        // State changes and error reporting need a manager. When none was found,
                        // this catch does nothing: the transaction is disposed without Commit and
                        // execution continues with the HBA warning check.
                        if (myManager != null){
                            // ErrId 0 marks the manager TerminateAbnormally and reports the
                            // exception message. Otherwise the formatted error ID is reported, and
                            // the state changes only when the CLI output shows the agent is not
                            // running.
                            if (ex.ErrId == 0){
                                ManagerStateUpdate(myManager, ConnectionStatus.TerminateAbnormally);
                                rets = ex.Message;
                            }else{
                                if (ex.Output != null){
                                    bool chkAgent = CheckAgentNotRunnning(ex.Output);

                                    if(chkAgent)
                                    {
                                        ManagerStateUpdate(myManager, ConnectionStatus.TerminateAbnormally);

                                    }
                                }

                                rets = string.Format(Resources.ErrorID, ex.ErrId);
                            }

                            ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN,
                                string.Format(Resources.ErrorNavicliOperationFailedTraceEnd, Resources.End, rets));
                            // Notify an error event.
                            NotifyMessage(Resources.ErrorNavicliOperationFailed, rets);
                            // The OperationException leaves the lock, which skips the HBA warning
                            // check, and the outer catch rethrows it through ParseException.
                            throw new OperationException(string.Format(Resources.ErrorNavicliOperationFailed, rets));
                        }
                    }
                    // Whether the collection of WWN information from HBA failed is checked.
                    int val = StorageUtility.GetNumberFromRegistry("hbacheckincollect", 1);

                    // The registry value hbacheckincollect defaults to 1 and only 0 disables the
                    // check. The warning text is built for this array and sent only when it is
                    // non-empty.
                    if (val != 0)
                    {
                        // If an error occurred when obtaining WWN, a WARNING message is notified.
                        var message = StorageUtility.CreateWarningSettingMessage(da);
                        if (!string.IsNullOrEmpty(message))
                        {
                            NotifyMessage(EventHistoryLevel.WARNING, Resources.WarningUnabletoAccessControl, message);
                        }
                    }
                }
                // End of processing messages output
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE,
                    string.Format(Resources.TraceRefreshHardware, Resources.End));
            }catch (ThreadAbortException){
                ClarixProviderLog.DebugLog(Name, DLevel.TRACE, string.Format(Resources.TraceOperationCanceled, Name));
                // A thread abort is reported as a canceled completion with no exception; a normal
                // finish reports no completion from this worker.
                this.OperationCompleted(true, null);
            }catch (Exception ex){
                // Every other exception, including the OperationException above, is rethrown as
                // the result of ParseException for this operation name.
                throw ParseException(Name, ex);
            }
        }
    }
}

/*
 * Collects storage configuration into the CMDB for every manager of type NAVIAGENTCLI by running
 * the array CLI (naviseccli.exe or navicli.exe) against each of its disk arrays and analyzing the
 * output. The worker first reads the manager list in its own short transaction. Then, for each
 * manager and under the shared ClarixProviderMutex.collect lock, it opens a second transaction and
 * queries each array for array, port, storage pool, thin LUN, LUN and storage group data. It
 * passes the collected identifiers to the delete helpers and commits. A CLI failure updates the
 * manager state, notifies an error event and ends the whole run without committing that manager's
 * transaction. The HBA warning check runs only after every manager has been collected.
 */
using System;
using System.Collections.Generic;

using System.Reflection;
using System.Threading;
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
    /// Class that defines the collect for a CollectStorage operation.
    /// </summary>
    public class CollectStorage : ClarixProviderBase, ICollectStorage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CollectStorage()
            : base(null,true)
        {
        }

        /// <summary>
        /// Worker method for CollectStorage.
        /// </summary>
        protected override void Worker()
        {
            try{
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE,
                    string.Format(Resources.TraceCollectStorage, Resources.Start));
                // Collection is started.

                // Cleaning up the variables.
                string adr = null;
                // arrays2 is declared outside the manager loop, so it keeps the arrays of every
                // manager processed so far; DeleteDiskArray for the second manager receives the
                // first manager's arrays as well.
                List<DiskArray> arrays2 = new List<DiskArray>();
                List<Manager> list;
                // The managers are copied into a List inside this transaction, so the list stays
                // usable after the transaction is disposed and its Count can be checked.
                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    var mgrDao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();
                    list = new List<Manager>(mgrDao.Enumerate(ManagerType.NAVIAGENTCLI));
                }
                // With no NAVIAGENTCLI manager registered, only the end trace is written: no CMDB
                // transaction for collection is opened and the HBA warning check is skipped.
                if (list.Count == 0){
                    ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceCollectStorage, Resources.End));
                    return;
                }
                foreach (var item in list)
                {
                    // The lock is shared with RefreshHardware's worker, so a single-array refresh
                    // and this per-manager collection do not rewrite the CMDB at the same time.
                    lock (ClarixProviderMutex.collect)
                    {
                        ConvertedStorage(item);
                        using (var transaction = Cmdb.Default.GetTransaction()){
                            var arrayDao = transaction.GetDao<ConfigurationManagement.Dao.DiskArray>();
                            var storagePoolDao = transaction.GetDao<ConfigurationManagement.Dao.StoragePool>();
                            
                            // All writes for this manager go through one transaction; a
                            // CliErrorException from any ExecuteCmd call jumps past Commit, so
                            // none of this manager's analyzed changes are committed.
                            try{
                                //Acquire storage information
                                foreach (var da in arrayDao.Enumerate(item)){
                                    string adof = null;
                                    string targetPw = null;
                                    string logPw = null;
                                    List<string> list3 = new List<string>();
                                    List<string> wwns = new List<string>();
                                    List<int> lunIDs = new List<int>();
                                    var deps = new Dictionary<string, List<string>>();

                                    // IsNaviseccli chooses the executable per array:
                                    // naviseccli.exe gets user, decoded password and scope as
                                    // quoted arguments, while navicli.exe gets none. targetPw is
                                    // the real argument prefix and logPw the same text with the
                                    // password masked, and every ExecuteCmd call receives both
                                    // forms side by side.
                                    if (IsNaviseccli(da))
                                    {
                                        adof = "naviseccli.exe";
                                        targetPw = "-User " + ClarixProviderBase.QuoteArgument(da.UserId) + " -Password " + ClarixProviderBase.QuoteArgument(Encoding.Decode(da.Password)) + " -Scope " + ClarixProviderBase.QuoteArgument(Convert.ToString(da.Scope));
                                        logPw = "-User " + da.UserId + " -Password ******** -Scope " + da.Scope;
                                    }
                                    else
                                    {
                                        adof = "navicli.exe";
                                        targetPw = "";
                                        logPw = "";
                                    }
                                    

                                    // Acquire information on the storage.
                                    adr = ExecuteCmd(adof, targetPw +" -h "+ da.IpAddress + " getall -array", logPw +" -h "+ da.IpAddress + " getall -array");

                                    // Update a manager state.
                                    ManagerStateUpdate(item, ConnectionStatus.Activate);

                                    // The data obtained is analyzed.
                                    arrays2.Add(AnalyzeArrayData(adr, da, transaction));

                                    // By this point the first command for the array has succeeded
                                    // and the manager has been marked Activate; this repeats for
                                    // each array of the manager.
                                    ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG,
                                        string.Format("//// Array of collection target. [Name:{0}, SerialNumber:{1}, ManagedStatus:{2}]",
                                        da.Name, da.SerialNumber, da.ManagedStatus));

                                    // Acquire SG information.
                                    adr = ExecuteCmd(adof, targetPw + " -h "+ da.IpAddress+" port -list -sp", logPw + " -h "+ da.IpAddress+" port -list -sp");

                                    // Only the keys of the SP port analysis are kept; list3
                                    // becomes the set of port identifiers handed to
                                    // DeleteDevicePort for this array.
                                    list3.AddRange(AnalyzeSPPortData(adr, da, transaction).Keys);

                                    adr = ExecuteCmd(adof, targetPw+" -h " + da.IpAddress + " port -list", logPw + " -h " + da.IpAddress + " port -list");

                                    // deps, built from the 'port -list' output, is not stored here
                                    // but handed to AnalyzeSGData, so the storage group analysis
                                    // can use the port data.
                                    deps = AnalyzeSPData(adr);

                                    // collectpools stays null when pool collection throws; that
                                    // failure is only logged at TRACE and the collection goes on
                                    // with thin LUN and LUN data.
                                    List<StoragePool> collectpools = null;

                                    try
                                    {
                                        CollectStoragePool(MethodBase.GetCurrentMethod().ReflectedType.Name, storagePoolDao, da, adof, targetPw, logPw);
                                        collectpools = new List<StoragePool>(storagePoolDao.Enumerate(da));
                                    }
                                    catch (Exception ex)
                                    {
                                        ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, "StoragePool collect failed [" + da.Name + "].", ex);
                                    }

                                    // GetThinLUNList runs at most once per array, and only if some
                                    // pool is of type Thin. When fresh pool collection failed, the
                                    // pools already stored in the DAO for this array decide
                                    // whether it runs, yet collectpools is still passed as null.
                                    // Any failure leaves thinluns null and is only logged.
                                    List<StorageProfile> thinluns = null;

                                    try
                                    {
                                        if (collectpools != null)
                                        {
                                            foreach (var sp in collectpools)
                                            {
                                                if (sp.Type == StoragePoolType.Thin)
                                                {
                                                    thinluns = GetThinLUNList(da, adof, targetPw, logPw, collectpools);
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
                                                    thinluns = GetThinLUNList(da, adof, targetPw, logPw, collectpools);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, "ThinLUN collect failed [" + da.Name + "].", ex);
                                    }

                                    // Get LUN information
                                    adr = ExecuteCmd(adof, targetPw+" -h "+ da.IpAddress+ " getall -lun", logPw+" -h "+ da.IpAddress + " getall -lun");

                                    // AnalyzeLUNData receives the pool and thin LUN lists, either
                                    // of which may be null after the failures above; the LUN IDs
                                    // it returns are what DeleteDiskVolume is given below.
                                    lunIDs.AddRange(AnalyzeLUNData(adr, da, transaction, collectpools, thinluns));

                                    // Get Storage Group
                                    adr = ExecuteCmd(adof, targetPw+" -h "+ da.IpAddress + " getall -sg", logPw+" -h "+ da.IpAddress + " getall -sg");

                                    // Analyze an output of "naviseccli getall -Sg".
                                    wwns.AddRange(AnalyzeSGData(adr, da, deps, transaction));

                                    //Delete controllers
                                    DeleteDiskController(da, wwns, transaction);

                                    //Delete UnitIDs。
                                    DeleteDiskVolume(da, lunIDs, transaction);

                                    // Delete DevicePorts whose types are FC and iSCSI
                                    DeleteDevicePort(da, list3, transaction);
                                }
                                //Delete Arrays.
                                DeleteDiskArray(item, arrays2, transaction);

                                // DeleteHBA runs once per manager, after all of that manager's
                                // arrays and inside the same transaction; the lambda forwards each
                                // level and message to the provider log under this class name.
                                StorageUtility.DeleteHBA(transaction, (DLevel lvl, string msg) => { ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, lvl, msg); });
                                //Commit CMDB.Commit CMDB.
                                transaction.Commit();
                            }catch (CliErrorException ex){
                                // ErrId 0 marks the manager TerminateAbnormally and reports the
                                // exception message. Any other ErrId reports the formatted error
                                // ID and changes the manager state only when the CLI output shows
                                // the agent is not running; otherwise the Activate state set
                                // earlier stays.
                                if (ex.ErrId == 0){
                                    ManagerStateUpdate(item, ConnectionStatus.TerminateAbnormally);
                                    adr = ex.Message;
                                }else{
                                    if (ex.Output != null){
                                        bool chkAgent = CheckAgentNotRunnning(ex.Output);

                                        if(chkAgent)
                                        {
                                            ManagerStateUpdate(item, ConnectionStatus.TerminateAbnormally);

                                        }
                                    }

                                    adr = string.Format(Resources.ErrorID, ex.ErrId);
                                }

                                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.WARN,
                                    string.Format(Resources.ErrorNavicliOperationFailedTraceEnd, Resources.End, adr));
                                // Notify an error event.
                                NotifyMessage(Resources.ErrorNavicliOperationFailed, adr);
                                // The OperationException leaves both loops, so managers after this
                                // one are not collected in this run; the outer catch rethrows it
                                // through ParseException.
                                throw new OperationException(string.Format(Resources.ErrorNavicliOperationFailed, adr));
                            }
                        }
                    }
                }
                // Whether the collection of WWN information from HBA failed is checked.
                int val = StorageUtility.GetNumberFromRegistry("hbacheckincollect", 1);

                // The registry value hbacheckincollect defaults to 1 and only 0 turns the check
                // off. The warning text is built for the NAVIAGENTCLI manager type and sent only
                // when it is non-empty.
                if (val != 0)
                {
                    // If an error occurred when obtaining WWN, a WARNING message is notified.
                    var message = StorageUtility.CreateWarningSettingMessage(ManagerType.NAVIAGENTCLI);
                    if (!string.IsNullOrEmpty(message))
                    {
                        NotifyMessage(EventHistoryLevel.WARNING, Resources.WarningUnabletoAccessControl, message);
                    }
                }
                //It is notified that a whole end of operation has occurred.
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE,
                    string.Format(Resources.TraceCollectStorage, Resources.End));
            }catch (ThreadAbortException){
                ClarixProviderLog.DebugLog(Name, DLevel.TRACE, string.Format(Resources.TraceOperationCanceled, Name));
                // This is the only OperationCompleted call in this worker; on normal completion a
                // caller such as CollectAll reports completion from Canceled and Exception after
                // Invoke returns.
                this.OperationCompleted(true, null);
            }catch (Exception ex){
                // Every other exception, including the OperationException raised above, is
                // rethrown as the result of ParseException for this operation name.
                throw ParseException(Name, ex);
            }
        }
    }
}

/*
 * Refreshes storage data by running a full CollectStorage for each NAVIAGENTCLI manager flagged as
 * a RefreshAll target, stopping at the first failure or cancellation. The manager enumeration
 * stays inside one open transaction while each nested collection opens its own transactions.
 */
using System;
using System.Reflection;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Clarix
{

    /// <summary>
    /// Class that defines the collect for a RefreshAll operation.
    /// </summary>
    internal class RefreshAll : ClarixProviderBase, IRefreshAll
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RefreshAll()
            : base(null, true)
        {
        }

        /// <summary>
        /// Worker method for RefreshAll.
        /// </summary>
        protected override void Worker()
        {
            try{
                // Start of processing messages output
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE,
                    string.Format(Resources.TraceRefreshAll, Resources.Start));

                // Perform collection of storage status.Perform collection of storage status.
                using (var transaction = Cmdb.Default.GetTransaction())
                {
                    var managerDao = transaction.GetDao<ConfigurationManagement.Dao.Manager>();
                    foreach (var manager in managerDao.Enumerate(ManagerType.NAVIAGENTCLI))
                    {
                        // CollectStorage takes no manager argument, so each run collects every
                        // NAVIAGENTCLI manager; the flag only decides how many runs happen, for
                        // example two flagged managers give two full collections.
                        if (manager.RefreshAllTarget)
                        {
                            var level0 = new CollectStorage();
                            level0.CopyNotifiedEvents(this);
                            level0.Invoke();
                            // An exception from the nested run is rethrown here and reaches the
                            // outer catch, which wraps it through ParseException.
                            if (level0.Exception != null)
                            {
                                throw level0.Exception;
                            }
                            // On cancel the completion is reported and no further managers are
                            // processed; a normal finish reports no completion from this worker.
                            if (level0.Canceled)
                            {
                                // Notify the completion of operation.
                                this.OperationCompleted(level0.Canceled, level0.Exception);
                                break;
                            }
                        }
                    }
                }
                // Processing end messages output
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE,
                    string.Format(Resources.TraceRefreshAll, Resources.End));
            }catch (ThreadAbortException){
                ClarixProviderLog.DebugLog(Name, DLevel.TRACE, string.Format(Resources.TraceOperationCanceled, Name));
                this.OperationCompleted(true, null);
            }catch (Exception ex){
                throw ParseException(Name, ex);
            }
        }
    }
}

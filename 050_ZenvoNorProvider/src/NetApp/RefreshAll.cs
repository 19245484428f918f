/*
 * Runs a storage collection for each NetApp manager flagged for refresh-all, one after another.
 * Worker lists the NETAPP managers from the configuration database in a short transaction. For
 * each flagged manager it then invokes a CollectStorage operation that shares this operation's
 * notified events. A child failure is rethrown, and a child cancellation is reported and ends the
 * loop.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;

namespace ZenvoNor.Provider.NetApp
{
    /// <summary>
    /// Refresh to fetch disk array resources by NetApp.
    /// </summary>
    internal class RefreshAll : NetAppOperationBase, IRefreshAll
    {

        #region Constructors

        /// <summary>
        /// Create a new RefreshAll object
        /// </summary>
        public RefreshAll()
            : base(null, true)
        {
        }

        #endregion


        #region Implementation of abstract members of OperationBase class

        /// <summary>
        /// Invokes CollectStorage operation.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                List<Manager> targetManager = null;

                // Var init
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceRefreshAll, Resources.Start));

                try
                {
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ManagerDao dao = transaction.GetDao<ManagerDao>();
                        // Copied into a list so the transaction is closed before any collection
                        // starts.
                        targetManager = new List<Manager>(dao.Enumerate(ManagerType.NETAPP));
                    }
                }
                catch (Exception e)
                {
                    throw ParseException(Name, e);
                }

                if (targetManager != null)
                {
                    // loop
                    foreach (Manager manager in targetManager)
                    {
                        // Managers without RefreshAllTarget are skipped. CollectStorage here is
                        // built without arguments, so the manager only decides whether a run
                        // happens.
                        if (manager.RefreshAllTarget)
                        {
                            CollectStorage target = new CollectStorage();
                            target.CopyNotifiedEvents(this);
                            target.Invoke();

                            // Exception is checked before Canceled, so a child that both failed
                            // and was canceled is rethrown rather than reported as canceled.
                            if (target.Exception != null)
                            {
                                throw target.Exception;
                            }

                            if (target.Canceled)
                            {
                                // The cancellation is forwarded to this operation, and the
                                // remaining managers are not processed.
                                OperationCompleted(target.Canceled, target.Exception);
                                break;
                            }
                        }
                    }
                }

                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceRefreshAll, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                NetAppProviderLog.DebugLog(Name, DLevel.FLOW, string.Format(Resources.TraceOperationCanceled, Name));

                // A thread abort is reported as a cancellation through OperationCompleted rather
                // than as a failure.
                OperationCompleted(true, null);
            }
            catch (Exception e)
            {
                throw ParseException(Name, e);
            }
        }

        #endregion
    }
}

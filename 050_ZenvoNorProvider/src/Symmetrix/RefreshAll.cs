/*
 * Refreshes every Symmetrix manager that is flagged for a full refresh by running a storage
 * collection for each of them in turn. Managers are listed inside one database transaction. Each
 * flagged manager gets a nested CollectStorage run whose notifications go through this operation.
 * The first nested failure stops the walk and is rethrown, and a nested cancel ends it early. A
 * thread abort is logged and reported as a canceled completion rather than as an error.
 */
using System;
using System.Reflection;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.Symmetrix
{
    /// <summary>
    /// Main operation of RefreshAll
    /// 
    /// <list>
    /// <item>Call the operation of CollectStorage</item>
    /// </list>
    /// </summary>
    internal class RefreshAll : SymmetrixProviderBase, IRefreshAll
    {

        /// <summary>
        /// Passes no manager to the base; the manager list is read from the database inside Worker.
        /// </summary>
        public RefreshAll()
            : base(null, true)
        {
        }

        /// <summary>
        /// It is a main operation of RefreshAll
        /// 
        /// <list>
        /// <item>CollectStorage() : Collect the information of the device which uses SYMCLI command.</item>
        /// </list>
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceRefreshAll, Resources.Start));

                //After the thread abort,it's unable to access to transaction. Therefore,it's like below.
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    var managerDao = t.GetDao<Dao.Manager>();
                    // Only managers of type SYMMETRIX are enumerated, and the transaction stays
                    // open for the whole walk.
                    foreach (Manager m in managerDao.Enumerate(ManagerType.SYMMETRIX))
                    {
                        // Managers not marked as refresh targets are skipped without any command
                        // being run.
                        if (m.RefreshAllTarget)
                        {
                            // A fresh CollectStorage is created for each flagged manager and
                            // receives no manager argument.
                            CollectStorage op = new CollectStorage();
                            // Copies the notified events from this operation so the nested
                            // collection's messages reach the same listeners.
                            op.CopyNotifiedEvents(this);
                            op.Invoke();
                            if (op.Exception != null)
                            {
                                // Rethrowing ends the loop, so later managers are not collected;
                                // the generic catch below wraps the exception.
                                throw op.Exception;
                            }

                            if (op.Canceled)
                            {
                                // A canceled nested run completes this operation as canceled and
                                // stops the walk, so the remaining managers are left alone.
                                OperationCompleted(op.Canceled, op.Exception);
                                break;
                            }
                        }
                    }
                }
                SymmetrixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceRefreshAll, Resources.End));
            }
            catch (ThreadAbortException e)
            {
                SymmetrixProviderLog.DebugLog(Name, DLevel.TRACE, String.Format(Resources.TraceOperationCanceled,Name));
                // A thread abort is treated as cancellation: completion is reported as canceled
                // with no exception.
                OperationCompleted(true, null);
            }
            catch (Exception ee)
            {
                // Any other failure is rethrown after ParseException converts it, using this
                // operation's name.
                throw ParseException(Name, ee);
            }
        }
    }
}

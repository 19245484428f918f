/*
 * Collects manager information by creating a CollectStorage operation, running it through Invoke
 * and reporting its outcome as this operation's own. The child receives this object's notification
 * subscribers, so its events reach the same listeners. Its cancel flag and recorded exception are
 * handed to OperationCompleted rather than thrown.
 */
using System;
using System.Reflection;
using System.Threading;

namespace ZenvoNor.Provider.Symmetrix
{
    /// <summary>
    /// Collect information of the manager.
    /// </summary>
    class CollectManager : SymmetrixProviderBase, ICollectManager
    {
        #region Constructor
        /// <summary>
        /// Reference information of the <c>CollectManager</c> class constructor.
        /// </summary>
        /// <param name="manager">Manager object</param>
        public CollectManager(Model.Manager manager) : base(manager, true)
        {
        }
        #endregion Constructor

        #region Worker
        /// <summary>
        /// Executes the gather manager information.
        /// </summary>
        protected override void Worker()
        {
            try
            {
                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.Informational, string.Format(Resources.TraceCollectManager, Resources.Start));

                //Create operation
                CollectStorage operation = new CollectStorage();
                
                //Inherit notification event
                operation.CopyNotifiedEvents(this);
                
                //Execute operation
                operation.Invoke();

                // An exception recorded on the child is passed on here, not rethrown, so the end
                // trace below still runs once Invoke has returned.
                OperationCompleted(operation.Canceled, operation.Exception);

                SymmetrixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name,
                    DLevel.Informational, string.Format(Resources.TraceCollectManager, Resources.End));
            }
            catch (ThreadAbortException)
            {
                // An aborted thread counts as a cancellation: the abort is logged and completion
                // is reported as canceled with no exception.
                SymmetrixProviderLog.DebugLog(base.Name, DLevel.Informational, string.Format(Resources.TraceOperationCanceled, base.Name));
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(Name, ex);
            }
        }
        #endregion Worker
    }
}

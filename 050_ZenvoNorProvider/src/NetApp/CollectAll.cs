/*
 * Runs a full collection by starting a CollectStorage operation on the same thread and reporting
 * its outcome as its own. The base receives a null manager and true.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.Provider.NetApp
{
    internal class CollectAll : NetAppOperationBase, ICollectAll
    {
        public CollectAll()
            : base(null, true)
        {
        }

        protected override void Worker()
        {
            try
            {
                NetAppProviderLog.DebugLog(
                    this.Name,
                    DLevel.Informational,
                    String.Format(Resources.TraceCollectAll, Resources.Start)
                );
                CollectStorage operation = new CollectStorage();
                // CopyNotifiedEvents(this) is called before Invoke so that it takes effect for the
                // run.
                operation.CopyNotifiedEvents(this);
                operation.Invoke();
                // The inner operation's Canceled flag and Exception are passed on. A failed
                // collection is therefore reported through OperationCompleted instead of being
                // thrown here.
                this.OperationCompleted(operation.Canceled, operation.Exception);

                NetAppProviderLog.DebugLog(
                    this.Name,
                    DLevel.Informational,
                    String.Format(Resources.TraceCollectAll, Resources.End)
                );
            }
            catch (System.Threading.ThreadAbortException)
            {
                NetAppProviderLog.DebugLog(
                    this.Name,
                    DLevel.Informational,
                    String.Format(Resources.TraceOperationCanceled, this.Name)
                );
                // If this thread is aborted, the run is logged and reported as canceled.
                this.OperationCompleted(true);
            }
            catch (Exception e)
            {
                throw ParseException(this.Name, e);
            }
        }
    }
}

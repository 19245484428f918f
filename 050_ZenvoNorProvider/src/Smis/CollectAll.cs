using System;
using System.Threading;

using ZenvoNor;


namespace ZenvoNor.Provider.Smis
{

    /// <summary>
    /// Collect All Operation Class
    /// </summary>
    public class CollectAll : SmisOperationBase, ICollectAll
    {

        /// <summary>
        /// Initializes a new instance of the CollectAll Class
        /// </summary>
        public CollectAll()
            : base(null, true)
        {
        }

        /// <summary>
        /// Implements the operation processing.
        /// Give information to storage and setting cmdb, then get storage information.
        /// </summary>
		protected override void Worker()
		{
            try
            {
                SmisProviderLog.DebugLog(this.Name, DLevel.Trace, string.Format(Resources.TraceCollectAll, Resources.Start));

                // execute collect.storage
                var operation = new CollectStorage();
                // The nested storage collection is given this operation's notified events before
                // it runs.
                operation.CopyNotifiedEvents(this);
                // Invoke runs the collection to completion on this thread. This operation's
                // outcome is then taken from it.
                operation.Invoke();

                // completion of operation
                base.OperationCompleted(operation.Canceled, operation.Exception);
                
                // completion of log data
                SmisProviderLog.DebugLog(this.Name, DLevel.Trace, string.Format(Resources.TraceCollectAll, Resources.End));

            }
            catch (ThreadAbortException)
            {
                SmisProviderLog.DebugLog(this.Name, DLevel.Trace, string.Format(Resources.TraceOperationCanceled, this.Name));
                // A thread abort is reported as a cancel. The runtime re-raises
                // ThreadAbortException after this block.
                this.OperationCompleted(true, null);
            }
			catch (Exception e)
			{
				throw ParseException(this.Name, e);
			}
		}
	}
}

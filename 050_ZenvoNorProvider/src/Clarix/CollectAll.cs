using System;
using System.Reflection;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;


namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// Class that defines the collect for a CollectAll operation.
    /// </summary>
    internal class CollectAll : ClarixProviderBase, ICollectAll
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CollectAll()
            : base(null,true)
        {
        }

        /// <summary>
        /// Worker method for CollectAll.
        /// </summary>
        protected override void Worker()
        {
            try{
                // Start of processing messages output
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE,
                    string.Format(Resources.TraceCollectAll, Resources.Start));

                // Perform collection of storage status information.
                var level0 = new CollectStorage();
                // Events are copied before Invoke so the inner collection reports through this
                // operation's subscribers for its whole run.
                level0.CopyNotifiedEvents(this);
                // Invoke runs the inner collection; its outcome is read afterwards from Canceled
                // and Exception rather than caught here.
                level0.Invoke();

                // Notify the completion of operation.
                this.OperationCompleted(level0.Canceled, level0.Exception);

                // Processing end messages output
                ClarixProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE,
                    string.Format(Resources.TraceCollectAll, Resources.End));
            }catch (ThreadAbortException){
                ClarixProviderLog.DebugLog(Name, DLevel.TRACE, string.Format(Resources.TraceOperationCanceled, Name));
                // The runtime re-raises a thread abort when this block ends, so completion is
                // reported here as a cancellation with no exception.
                this.OperationCompleted(true, null);
            }catch (Exception ex){
                // Any other failure is wrapped by ParseException and rethrown.
                throw ParseException(Name, ex);
            }
        }
    }
}

/*
 * Runs a full storage collection as one CollectStorage operation that shares this operation's
 * notification events, and completes with that operation's canceled state and exception.
 */
using System;
using System.Reflection;
using ZenvoNor.Provider.Properties;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.SeldaTor
{
    class CollectAll : SeldaTorProviderBase, ICollectAll
    {
        public CollectAll()
            :base(null,true)
        {
        }

        protected override void Worker()
        {
            try
            {
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, String.Format(Resources.TraceCollectAll, Resources.Start));

                CollectStorage op = new CollectStorage();
                op.CopyNotifiedEvents(this);
                op.Invoke();

                this.OperationCompleted(op.Canceled, op.Exception);

                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, String.Format(Resources.TraceCollectAll, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort is reported as a canceled completion with no exception instead of
                // being rethrown.
                SeldaTorProviderLog.DebugLog(Name, DLevel.TRACE_IF, string.Format(Resources.TraceOperationCanceled, Name));
                OperationCompleted(true, null);
            }
            catch (Exception e)
            {
                throw ParseException(Name, e);
            }
        }
    }
}

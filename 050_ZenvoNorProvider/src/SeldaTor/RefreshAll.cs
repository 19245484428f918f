/*
 * Repeats storage collection once for each Hs or Nas manager marked RefreshAllTarget, running a
 * fresh CollectStorage each time with this operation's notification events. A failure from any run
 * is rethrown and stops the remaining runs. A canceled run completes this operation as canceled
 * and ends the loop.
 */
using System;
using System.Reflection;
using ZenvoNor.Provider.Properties;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.SeldaTor
{
    class RefreshAll : SeldaTorProviderBase, IRefreshAll
    {
        public RefreshAll()
            : base(null,true)
        {
        }

        protected override void Worker()
        {
            try
            {
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, String.Format(Resources.TraceRefreshAll, Resources.Start));

                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    Manager hsdao = tran.GetDao<Manager>();
                    // The Hs and Nas flags are combined into one filter value, and managers
                    // without RefreshAllTarget are passed over.
                    foreach (Model.Manager hsinfo in hsdao.Enumerate((ManagerType)(ManagerType.Hs | ManagerType.Nas)))
                    {
                        if (true == hsinfo.RefreshAllTarget)
                        {
                            // CollectStorage takes no manager argument, so every run is set up the
                            // same way, and the manager only decides whether another run happens.
                            CollectStorage op = new CollectStorage();
                            op.CopyNotifiedEvents(this);
                            op.Invoke();

                            if (null != op.Exception)
                            {
                                throw op.Exception;
                            }
                            else if (true == op.Canceled)
                            {
                                OperationCompleted(op.Canceled, op.Exception);
                                break;
                            }
                        }
                    }
                }

                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE_IF, String.Format(Resources.TraceRefreshAll, Resources.End));
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort ends with a canceled completion instead of an exception.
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

using System;
using System.Reflection;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.SeldaTor
{
    /// <summary>
    /// CollectManager class. <br/>
    /// This class collect storage box object in the storage box. <br/>
    /// </summary>
    ///
    internal class CollectManager : SeldaTorProviderBase, ICollectManager
    {
        #region "Constructor"
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="manager">request</param>
        /// <exception cref="ArgumentNullException">request is null</exception>
        /// 
        public CollectManager(Manager manager)
            : base(manager, true)
        {
        }
        #endregion

        #region "Worker method"
        /// <summary>
        /// Worker method. <br/>
        /// This method collect all storage box. <br/>
        /// </summary>
        /// <exception cref="PluginOperationException">Error occurred in this operation.</exception>
        /// 
        protected override void Worker()
        {
            try
            {
                //Set trace log
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceCollectManager, Resources.Start));

                CollectStorage collectStorage = new CollectStorage();
                // Called before Invoke so the events are already copied while the collection runs.
                collectStorage.CopyNotifiedEvents(this);
                // The collection's outcome is passed on through Canceled and Exception below
                // rather than caught here.
                collectStorage.Invoke();
                // Sets the next operation.
                OperationCompleted(collectStorage.Canceled, collectStorage.Exception);

                //Set trace log
                SeldaTorProviderLog.DebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO, string.Format(Resources.TraceCollectManager, Resources.End));
            }
            catch (ThreadAbortException)
            {
                // The runtime raises a thread abort again after this block ends. Until then, the
                // abort is reported as a cancelled completion with no exception.
                SeldaTorProviderLog.DebugLog(Name, DLevel.INFO, string.Format(Resources.TraceOperationCanceled, Name));
                // Sets the next operation.
                OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                // Any other failure, including one from OperationCompleted, leaves through
                // ParseException with this operation's Name.
                throw ParseException(Name, ex);
            }
        }
        #endregion
    }
}

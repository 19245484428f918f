using System.Globalization;
using System.Linq;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.PFCProvider.Operation.SubSystem
{
    /// <summary>
    /// operation to remove pf controller sub system.
    /// </summary>
    public class RemoveManager : PFCOperationBase, IRemoveManager
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the RemoveManager class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        public RemoveManager(Manager manager)
            : base(manager, true, Resources.OperationRemoveManager)
        {
        }
        
        #endregion

        #region Override Methods

        /// <summary>
        /// Start the log about the beginning of the remove manager operation.
        /// </summary>
        protected override void LoggingStart()
        {
            // log for start of operation
            Logger.StartLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceStartOperation, Resources.OperationRemoveManager, ModelStringBuilder.GetManager(Manager)));

            // log parameter
            base.LoggingStart();
        }

        /// <summary>
        /// End the log about the end of the remove manager operation.
        /// </summary>
        protected override void LoggingEnd()
        {
            // log parameter
            base.LoggingEnd();

            // log for end of operation
            Logger.EndLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceEndOperation, Resources.OperationRemoveManager), stopwatch.Elapsed);
        }

        /// <summary>
        /// The main process of removing manager.
        /// </summary>
        protected override void MainOperation()
        {
            // complete progress percentage
            SetProgressPercentage(ProviderUtility.GetMethodName(), 50);
           
            // remove manager
            DeleteManager();

            // complete progress precentage
            SetProgressPercentage(ProviderUtility.GetMethodName(), 75);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// delete manager from the DB.
        /// </summary>
        private void DeleteManager()
        {
            // No controller call is made here, so removal works even when the controller cannot be
            // reached.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The row is deleted only when Commit runs.
                CmdbUtility.DeleteManager(transaction, Manager);
                transaction.Commit();
            }
            // The deletion is traced only after the commit has succeeded.
            Logger.DebugLog(
                ProviderUtility.GetMethodName(),
                DLevel.TRACE,
                string.Format(Resources.TraceDataDeleteDB, ModelStringBuilder.GetManager(Manager)));
        }

        #endregion
    }
}

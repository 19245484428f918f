using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Collections.Generic;
using System.Globalization;

namespace ZenvoNor.Provider.PFCProvider.Operation.Collect
{
    /// <summary>
    /// Class to collect the all of PF designation (before renamed PFC as the same period of SPPFC develeopment).
    /// </summary>
    public class CollectAll : PFCOperationBase, ICollectAll
    {
        #region Constructor

        /// <summary>
        /// Constructor of CollectAll class.
        /// </summary>
        public CollectAll()
            : base(null, false, Resources.OperationCollectAll)
        {
        }

        #endregion

        #region Override BaseClass Methods

        /// <summary>
        /// Start the log about the beginning of the collect all operation.
        /// </summary>
        protected override void LoggingStart()
        {
            // log for start of operation
            Logger.StartLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceStartOperation, Resources.OperationCollectAll, ManagerType.PFC));

            // log parameter
            base.LoggingStart();
        }

        /// <summary>
        /// End the log about the end of the collect all operation.
        /// </summary>
        protected override void LoggingEnd()
        {
            // log parameter
            base.LoggingEnd();

            // log for end of operation
            Logger.EndLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceEndOperation, Resources.OperationCollectAll, ManagerType.PFC), stopwatch.Elapsed);
        }

        /// <summary>
        /// Validate the parameter of the collect all operation.
        /// </summary>
        protected override void ValidateParameter()
        {
            // no validation
        }

        /// <summary>
        /// The main process of collecting manager informations.
        /// </summary>
        protected override void MainOperation()
        {
            // Starts as null and is set inside the transaction scope; the count check below
            // assumes the utility returns a list rather than null.
            List<Manager> managerList = null;

            ////--- collect all managers ---

            // get PF manager list
            using (Transaction transaction = Cmdb.Default.GetTransaction()) 
            {
                // The list is read inside a transaction that is disposed without a commit, because
                // nothing is written here.
                managerList = CmdbUtility.GetManagerList(transaction);
            }

            // With no managers there is nothing to collect, and returning early also avoids
            // dividing by zero in the progress step below.
            if (0 >= managerList.Count)
            {
                return;
            }

            // collect manager informations
            int addProgressValue = 75 / managerList.Count;
            // Each manager adds 75 / count percent, and integer division drops the remainder. For
            // example, 4 managers give 18 each, so the bar ends at 72 rather than 75.
            foreach (Manager manager in managerList)
            {
                // Each manager runs as its own CollectManager operation, which brings its own
                // logging and progress reporting.
                var collectManager = new CollectManager(manager);
                collectManager.Invoke();
                // Progress grows from the current value, so the steps add up across managers
                // instead of being set to fixed points.
                SetProgressPercentage(ProviderUtility.GetMethodName(), base.ProgressPercentage + addProgressValue);
            }
        }

        #endregion
    }
}

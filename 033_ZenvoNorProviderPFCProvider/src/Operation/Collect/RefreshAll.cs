using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Collections.Generic;
using System.Globalization;

namespace ZenvoNor.Provider.PFCProvider.Operation.Collect
{
    /// <summary>
    /// Class to refresh collect the all of PF designation (before renamed PFC as the same period of SPPFC develeopment).
    /// </summary>
    public class RefreshAll : PFCOperationBase, IRefreshAll
    {
        #region Constructor

        /// <summary>
        /// Constructor of RefreshAll class.
        /// </summary>
        public RefreshAll()
            : base(null, false, Resources.OperationRefreshAll)
        {
        }

        #endregion

        #region Override BaseClass Methods

        /// <summary>
        /// Start the log about the beginning of the refresh all operation.
        /// </summary>
        protected override void LoggingStart()
        {
            // log for start of operation
            Logger.StartLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceStartOperation, Resources.OperationRefreshAll, ManagerType.PFC));

            // log parameter
            base.LoggingStart();
        }

        /// <summary>
        /// End the log about the end of the refresh all operation.
        /// </summary>
        protected override void LoggingEnd()
        {
            // log parameter
            base.LoggingEnd();

            // log for end of operation
            Logger.EndLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceEndOperation, Resources.OperationRefreshAll, ManagerType.PFC), stopwatch.Elapsed);
        }

        /// <summary>
        /// Validate the parameter of the refresh all operation.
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
            List<Manager> managerList = null;

            ////--- collect all managers ---

            // get PF manager list
            using (Transaction transaction = Cmdb.Default.GetTransaction()) 
            {
                managerList = CmdbUtility.GetManagerList(transaction);
            }

            if (0 >= managerList.Count)
            {
                return;
            }

            // collect manager informations
            int addProgressValue = 75 / managerList.Count;
            foreach (Manager manager in managerList)
            {
                // Managers excluded from refresh-all are skipped, with a warning written to the
                // log and sent to the user.
                if (manager.RefreshAllTarget)
                {
                    var collectManager = new CollectManager(manager);
                    collectManager.Invoke();
                }
                else
                {
                    // The log gets the full manager description, while the user message below
                    // carries only the host name.
                    Logger.DebugLog(
                        ProviderUtility.GetMethodName(),
                        DLevel.WARN,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.WarningSkipRefresh,
                            ModelStringBuilder.GetManager(manager)));
                    NotifyMessage(string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.WarningSkipRefresh,
                            manager.HostName));
                }
                // Progress advances for skipped managers too, so the total stays at count times
                // the per-manager step. For example, 3 managers give 25 each, reaching 75.
                SetProgressPercentage(ProviderUtility.GetMethodName(), base.ProgressPercentage + addProgressValue);
            }
        }

        #endregion
    }
}

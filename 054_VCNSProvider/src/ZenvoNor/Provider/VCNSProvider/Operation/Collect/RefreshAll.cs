using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VCNSProvider.Operation.Collect
{
    /// <summary>
    /// Implements RefreshAll operation
    /// </summary>
    public class RefreshAll : VCNSOperationBase, IRefreshAll
    {
        /// <summary>
        /// Creates a new instance of the RefreshAll class.
        /// </summary>
        public RefreshAll() : base(null, false, Resources.OperationRefreshAll, false) { }

        /// <summary>
        /// The operation tracing start.
        /// </summary>
        protected override void LoggingStart()
        {
            Logger.StartLog( ProviderUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture, Resources.TraceStartOperation, OperationName, ManagerType.VCenter) );
            base.LoggingStart();
        }

        /// <summary>
        /// The operation tracing end.
        /// </summary>
        protected override void LoggingEnd()
        {
            base.LoggingEnd();
            Logger.EndLog( ProviderUtility.GetMethodName(), string.Format( CultureInfo.CurrentCulture, Resources.TraceEndOperation, OperationName, ManagerType.VCenter) , Stopwatch.Elapsed );
        }

        /// <summary>
        /// Validates the operation parameters.
        /// </summary>
        protected override void ValidateParameter() { }

        /// <summary>
        /// The main operation of RefreshAll
        /// </summary>
        /// <remarks>
        /// Get all managers from Cmdb.
        /// And execute CollectManager operation to each of managers.
        /// The progress is computed in proportion to the number of managers.
        /// </remarks>
        protected override void MainOperation()
        {
            List<Manager> managerList = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                managerList = CmdbUtility.EnumerateManager(session);
            }

            // With no managers the method returns before the division, which would otherwise
            // divide by zero.
            if (managerList.Count <= 0)
            {
                return;
            }

            // Integer division spreads 75 percent over the managers, so 4 managers add 18 each and
            // reach 72; with more than 75 managers each step adds 0.
            int progress = (75 / managerList.Count);
            foreach( Manager manager in managerList )
            {
                if (manager.RefreshAllTarget)
                {
                    // Each manager runs its own locked CollectManager with switch collection
                    // turned off.
                    CollectManager collect = new CollectManager(manager,true,false);
                    collect.Invoke();
                }
                else
                {
                    Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.Warning, string.Format(CultureInfo.CurrentCulture, Resources.WarningSkipRefresh, ModelStringBuilder.GetManager(manager)));
                    NotifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.WarningSkipRefresh, manager.HostName));
                }
                // Progress advances for skipped managers as well, so the total stays in proportion
                // to the list.
                SetProgressPercentage(ProviderUtility.GetMethodName(), base.ProgressPercentage + progress);
            }
        }
    }
}

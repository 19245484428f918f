/*
 * Collects every manager registered in the CMDB by running a CollectManager operation for each in
 * turn, raising the progress after each one. It has no manager of its own and takes no shared
 * lock, so the base Worker supplies the start and end progress values and the exception handling
 * around MainOperation.
 */
namespace ZenvoNor.Provider.VCNSProvider.Operation.Collect
{
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using System.Collections.Generic;
    using System.Globalization;

    public class CollectAll : VCNSOperationBase, ICollectAll
    {
        /// <summary>
        /// A null manager also means the base ChangeConnectionStatus returns early, so no
        /// connection status is written.
        /// </summary>
        public CollectAll():base(null, false, Resources.OperationCollectAll)
        { 
        }

        protected override void LoggingStart()
        {
            //Information log output
            Logger.StartLog(ProviderUtility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, OperationName, ManagerType.VirtualElement));

            base.LoggingStart();
        }

        protected override void LoggingEnd()
        {
            base.LoggingEnd();

            //The output of the log
            Logger.EndLog(ProviderUtility.GetMethodName(),
                string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, OperationName, ManagerType.VirtualElement),
                Stopwatch.Elapsed);
        }

        /// <summary>
        /// Left empty because the base check would throw on the null manager passed in the
        /// constructor.
        /// </summary>
        protected override void ValidateParameter()
        {
        }

        protected override void MainOperation()
        {
            List<Manager> managers = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                managers = CmdbUtility.EnumerateManager(transaction);
            }
            // With no managers there is nothing to collect; Worker still sets the progress to 100
            // afterwards.
            if (managers.Count <= 0)
            {
                return;
            }

            // Worker has already reported 25, so the other 75 is split evenly. With 3 managers
            // each adds 25 and the total reaches 100. With 7 managers, integer division gives 10
            // each, reaching 95 before Worker sets 100.
            int percentup = 75 / managers.Count;

            foreach (Manager mgr in managers)
            {
                CollectManager createcollect = new CollectManager(mgr, true, false);
                createcollect.Invoke();

                SetProgressPercentage(ProviderUtility.GetMethodName(), ProgressPercentage + percentup);
            }
        }
    }
}

using System.Globalization;

namespace ZenvoNor.Provider.PFCProvider.Operation.Collect
{
    /// <summary>
    /// Collect the PF-Controller levels manager. 
    /// </summary>
    public class CollectManager : PFCOperationBase, ICollectManager
    {
        #region Constructor

        /// <summary>
        /// Constructor of CollectManager class.
        /// </summary>
        /// <param name="manager">The managet which collect informations about</param>
        public CollectManager(Model.Manager manager)
            : base(manager, true, Resources.OperationCollectManager)
        {
        }

        #endregion

        #region Override BaseClass Methods

        /// <summary>
        /// Start the log about the beginning of the collect manager operation.
        /// </summary>
        protected override void LoggingStart()
        {
            // log for start of operation
            Logger.StartLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceStartOperation, Resources.OperationCollectManager, 
                    ModelStringBuilder.GetManager(Manager)));

            // log parameter
            base.LoggingStart();
        }

        /// <summary>
        /// End the log about the end of the collect manager operation.
        /// </summary>
        protected override void LoggingEnd()
        {
            // log parameter
            base.LoggingEnd();

            // log for end of operation
            Logger.EndLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceEndOperation, Resources.OperationCollectManager,
                    ModelStringBuilder.GetManager(Manager)), stopwatch.Elapsed);
        }

        /// <summary>
        /// The main process of collecting manager informations.
        /// </summary>
        protected override void MainOperation()
        {
            // PFC Network 
            CollectPFCNetwork();

            // virtual tenant network
            SetProgressPercentage(ProviderUtility.GetMethodName(), 50);
            // The controller network is collected before the virtual tenant network, and progress
            // is set to 50 between the two.
            CollectVTN();

            // complete progress precentage
            SetProgressPercentage(ProviderUtility.GetMethodName(), 75);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Colllect PFC Network from a PF-Controller.
        /// </summary>
        private void CollectPFCNetwork()
        {
            // InvokeProcess is called directly, which skips this operation's own MainOperation
            // wrapper and runs only the reserve, collect and unreserve steps.
            var collectPFC = new CollectPFlowController(base.Manager);
            collectPFC.InvokeProcess();
        }

        /// <summary>
        /// Colllect virtual tenant network from a PF-Controller.
        /// </summary>
        private void CollectVTN()
        {
            // This runs against the same manager after the controller collection has finished.
            CollectVirtualTenantNetwork cvTN = 
                new CollectVirtualTenantNetwork(base.Manager);
            cvTN.InvokeProcess();
        }
        
        #endregion
    }
}

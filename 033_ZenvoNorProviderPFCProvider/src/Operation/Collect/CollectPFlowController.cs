using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.PFCProvider.Operation.Collect
{
    /// <summary>
    /// Class to collect the PFlowController manager. 
    /// </summary>
    public class CollectPFlowController : PFCOperationBase
    {
        #region Private Fields

        /// <summary>
        /// Reserved PFlowController identifier list for refresh collect.
        /// </summary>
        private List<Guid> reserveController;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of CollectPFlowController class.
        /// </summary>
        /// <param name="manager">The managet which collect informations about</param>
        public CollectPFlowController(Manager manager) 
            : base(manager, false, Resources.OperationCollectSwitch)
        {
        }

        #endregion

        #region Override BaseClass Methods

        /// <summary>
        /// The main process of collecting switch informations.
        /// </summary>
        protected override void MainOperation()
        {
            // collect PFlowController
            InvokeProcess();
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///  invoke the collect process of switch.
        /// </summary>
        public void InvokeProcess()
        {
            // reserve target managers for refresh collect
            reserveController = GetReserveData(new List<ModelBase> { base.Manager } );            
            // An empty reservation means the manager is reserved elsewhere or no longer exists, so
            // nothing is collected and nothing needs unreserving.
            if (0 >= this.reserveController.Count)
            {
                // no target the PFlow manager
                return;
            }

            // Unreserving happens in finally, so a failed version query or database write still
            // releases every reserved identifier.
            try
            {
                // version
                ProductVersion = GetPfcVersion();

                // update manager
                UpdateManager();
            }
            finally
            {
                // unreserve target managers for refresh collect
                this.reserveController.ForEach(controllerId => UnreserveModel(controllerId));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Update PF manager informations to RDB.
        /// </summary>
        private void UpdateManager()
        {
            // set information
            base.Manager.Version = ProductVersion;
            // Reaching this line means the version query succeeded, so the connection is marked
            // Normal.
            base.Manager.ConnectionStatus = ConnectionStatus.Normal;

            // update manager
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The false argument leaves the stored password unchanged during a refresh.
                CmdbUtility.UpdateManager(transaction, base.Manager, false);
                transaction.Commit();
            }
            // This trace entry is written only after the commit has succeeded.
            Logger.DebugLog(
                ProviderUtility.GetMethodName(),
                DLevel.TRACE,
                string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceDataUpdateDB,
                    ModelStringBuilder.GetManager(base.Manager)));
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.PFCProvider.Operation.SubSystem
{
    /// <summary>
    /// operation to modify pf controller sub system.
    /// </summary>
    public class ModifyManager : PFCOperationBase, IModifyManager
    {
        #region Public Property

        /// <summary>
        /// Whether the password data is update.
        /// </summary>
        public bool UpdatePassword { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of the ModifyManager class.
        /// </summary>
        /// <param name="manager">The manager to operate</param>
        /// <param name="updatePassword">Whether the password data is update</param>
        public ModifyManager(Manager manager, bool updatePassword)
            : base(manager, true, Resources.OperationModifyManager)
        {
            // This flag is passed through to the database update and decides whether the stored
            // password is overwritten.
            UpdatePassword = updatePassword;
        }
        
        #endregion

        #region Override Methods

        /// <summary>
        /// Start the log about the beginning of the modify manager operation.
        /// </summary>
        protected override void LoggingStart()
        {
            // log for start of operation
            Logger.StartLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceStartOperation, Resources.OperationModifyManager, ModelStringBuilder.GetManager(Manager)));

            // log parameter
            base.LoggingStart();
        }

        /// <summary>
        /// End the log about the end of the modify manager operation.
        /// </summary>
        protected override void LoggingEnd()
        {
            // log parameter
            base.LoggingEnd();

            // log for end of operation
            Logger.EndLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceEndOperation, Resources.OperationModifyManager), stopwatch.Elapsed);
        }

        /// <summary>
        /// Validate the parameter of the modify manager operation.
        /// </summary>
        protected override void ValidateParameter()
        {
            // Ordering: base checks, then supplementing, then the duplicate check against the
            // other managers.
            base.ValidateParameter();

            // Supplement parameter
            SupplementParameter();

            //--- check the same data on the db ---
            CheckSameData();
        }
        
        /// <summary>
        /// The main process of modifying manager.
        /// </summary>
        protected override void MainOperation()
        {
            // version
            ProductVersion = GetPfcVersion();

            // complete progress percentage
            SetProgressPercentage(ProviderUtility.GetMethodName(), 50);

            // update manager
            UpdateManager();

            // complete progress precentage
            SetProgressPercentage(ProviderUtility.GetMethodName(), 75);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Supplement parameter.
        /// </summary>
        private void SupplementParameter()
        {
            // supplement name and IPAddress
            SupplementNameAndIp();

            // supplement port number
            SupplementPortNumber();

            // The Manager is logged after supplementing, so the trace shows the values that will
            // be stored.
            Logger.DebugLog(
                ProviderUtility.GetMethodName(), DLevel.TRACE, ModelStringBuilder.GetManager(Manager));
        }

        /// <summary>
        /// Supplement Name and IPAddress.
        /// </summary>
        private void SupplementNameAndIp()
        {
            // An empty host name takes the IP as the name, and a null IP throws here.
            if (string.IsNullOrEmpty(Manager.HostName))
            {
                Manager.HostName = Manager.IpAddress.ToString();
            }
            else
            {
                // A given host name replaces the stored IP with its resolved IPv4 address, or
                // fails if it cannot be resolved.
                Manager.IpAddress = ProviderUtility.GetHostIPAddress(Manager.HostName);
                if (null == Manager.IpAddress)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resources.ErrorNameResolution));
                }
            }
        }

        /// <summary>
        /// Supplement Port Number.
        /// </summary>
        private void SupplementPortNumber()
        {
            // A port of 0 defaults to 8080, as it does for AddManager.
            if (0 == Manager.PortNo)
            {
                Manager.PortNo = 8080;
            }
        }

        /// <summary>
        /// Check the same data in managers on the DB.
        /// </summary>
        private void CheckSameData()
        {
            // The list is replaced inside the using block below.
            var managerList = new List<Manager>();

            // The manager being modified is removed from the list, so its own stored record does
            // not count as a duplicate.
            using (Transaction transaction = Cmdb.Default.GetTransaction()) 
            {
                // get manager list
                managerList = CmdbUtility.GetManagerList(transaction);

                // remove modifying manager
                managerList.RemoveAll(manager => manager.Identifier.Equals(Manager.Identifier));
            }

            // Only a clash with another manager's host, address and port rejects the change.
            if (CmdbUtility.ContainsManager(Manager.HostName, Manager.IpAddress, Manager.PortNo, managerList))
            {
                ThrowOperationException(ProviderUtility.GetMethodName(), string.Format(
                    CultureInfo.CurrentCulture, Resources.ErrorDoubleData,
                        ModelStringBuilder.GetManager(Manager)));
            }
        }

        /// <summary>
        /// Update PF manager informations to RDB.
        /// </summary>
        private void UpdateManager()
        {
            // set information
            Manager.ProductName = ProductName;         
            // The version comes from the call in MainOperation, so an unreachable controller fails
            // before the update.
            Manager.Version = ProductVersion;
            // Modifying a manager puts it back into refresh-all.
            Manager.RefreshAllTarget = true;
            Manager.ConnectionStatus = ConnectionStatus.Normal;

            // update manager
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The password column is written only when UpdatePassword is true.
                CmdbUtility.UpdateManager(transaction, Manager, UpdatePassword);
                transaction.Commit();
            }
            // This entry is written only after the commit has succeeded.
            Logger.DebugLog(
                ProviderUtility.GetMethodName(),
                DLevel.TRACE,
                string.Format(
                    Resources.TraceDataUpdateDB,
                    ModelStringBuilder.GetManager(Manager)));
        }

        #endregion
    }
}

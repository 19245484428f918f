using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.PFCProvider.Operation.SubSystem
{
    /// <summary>
    /// operation to add pf controller sub system.
    /// </summary>
    public class AddManager : PFCOperationBase, IAddManager
    {
        #region Constructor
        
        /// <summary>
        /// Constructor of the AddManager class.
        /// </summary>
        /// <param name="manager">The manager to operate</param>
        public AddManager(Manager manager)
            : base(manager, true, Resources.OperationAddManager)
        {
        }
        
        #endregion

        #region Override Base Class Methods
        
        /// <summary>
        /// Start the log about the beginning of the add manager operation.
        /// </summary>
        protected override void LoggingStart()
        {
            // log for start of operation
            Logger.StartLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceStartOperation, Resources.OperationAddManager, ModelStringBuilder.GetManager(Manager)));

            // log parameter
            base.LoggingStart();
        }

        /// <summary>
        /// End the log about the end of the add manager operation.
        /// </summary>
        protected override void LoggingEnd()
        {
            // log parameter
            base.LoggingEnd();

            // log for end of operation
            Logger.EndLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture,
                Resources.TraceEndOperation, Resources.OperationAddManager), stopwatch.Elapsed);
        }

        /// <summary>
        /// Validate the parameter of the add manager operation.
        /// </summary>
        protected override void ValidateParameter()
        {
            // Base validation runs first, so the checks that follow can rely on its result.
            base.ValidateParameter();
            
            // Supplement parameter
            SupplementParameter();

            //--- check the same data on the db ---
            CheckSameData();
        }
        
        /// <summary>
        /// The main process of adding manager.
        /// </summary>
        protected override void MainOperation()
        {
            // version
            ProductVersion = GetPfcVersion();

            // complete progress percentage
            SetProgressPercentage(ProviderUtility.GetMethodName(), 50);

            // register manager
            RegisterManager();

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

            // The Manager is logged after its host name, address and port have been filled in.
            Logger.DebugLog(
                ProviderUtility.GetMethodName(), DLevel.TRACE, ModelStringBuilder.GetManager(Manager));
        }

        /// <summary>
        /// Supplement Name and IPAddress.
        /// </summary>
        private void SupplementNameAndIp()
        {
            // When no host name is given, the IP address is required and becomes the name; a null
            // address here throws NullReferenceException.
            if (string.IsNullOrEmpty(Manager.HostName))
            {
                Manager.HostName = Manager.IpAddress.ToString();
            }
            else
            {
                // When a host name is given, it overrides any supplied IP with the first IPv4
                // address it resolves to.
                Manager.IpAddress = ProviderUtility.GetHostIPAddress(Manager.HostName);
                // A name that cannot be resolved fails validation before anything is written.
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
            // A port of 0 means unspecified and defaults to 8080.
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
            // The duplicate check must run after the supplement step, so it compares the resolved
            // host, address and port.
            List<Manager> managerList = new List<Manager>();

            // get manager list
            using (Transaction transaction = Cmdb.Default.GetTransaction()) 
            {
                managerList = CmdbUtility.GetManagerList(transaction);
            }

            // A match on host, address and port with any registered manager aborts the add.
            if (CmdbUtility.ContainsManager(Manager.HostName, Manager.IpAddress, Manager.PortNo, managerList))
            {
                ThrowOperationException(ProviderUtility.GetMethodName(), string.Format(
                    CultureInfo.CurrentCulture, Resources.ErrorDoubleData,
                        ModelStringBuilder.GetManager(Manager)));
            }
        }

        /// <summary>
        /// register manager to the DB.
        /// </summary>
        private void RegisterManager()
        {
            // --- Set Version and Connect Status to Manager Mode ---
            Manager.ProductName = ProductName;
            // ProductVersion comes from the GetPfcVersion call in MainOperation, so registration
            // needs the controller to be reachable.
            Manager.Version = ProductVersion;
            // Newly added managers are always included in refresh-all.
            Manager.RefreshAllTarget = true;
            Manager.ConnectionStatus = ConnectionStatus.Normal;

            // create manager
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The manager is persisted only if Commit is reached; disposing without a commit
                // leaves nothing written.
                CmdbUtility.CreateManager(transaction, Manager);
                transaction.Commit();
            }
            Logger.DebugLog(
                ProviderUtility.GetMethodName(),
                DLevel.TRACE,
                string.Format(Resources.TraceDataRegisterDB, ModelStringBuilder.GetManager(Manager)));
        }

        #endregion
    }
}

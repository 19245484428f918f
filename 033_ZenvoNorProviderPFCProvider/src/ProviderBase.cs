using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.PFCProvider
{
    /// <summary>
    /// class to WebApi exception.
    /// </summary>
    public class WebApiException : Exception
    {
        #region Public Property

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public string ErrorCode { get; private set; }

        #endregion
        
        #region Constructor
        
        /// <summary>
        /// Initializes a new instance of the WebApiException class.
        /// </summary>
        /// <param name="code">The error code.</param>
        /// <param name="innerException">The inner exception.</param>
        public WebApiException(int code, Exception innerException)
            : base(innerException.Message ?? string.Empty, innerException)
        {
            // The numeric code is kept as its decimal string, for example 404 becomes "404".
            ErrorCode = code.ToString();
        }
        #endregion
    }

    /// <summary>
    /// factory class of operation of pf controller sub system.
    /// </summary>
    [Module("PFCProvider", RequiredLicenses = OptionLicenses.SP_PFC)]
    public class PFCProvider :
        ProviderBase,
        IAddManagerFactory,
        IModifyManagerFactory,
        IRemoveManagerFactory,
        ICollectAllFactory,
        ICollectManagerFactory,
        IRefreshAllFactory,
        IRefreshHardwareFactory,
        IConfigureNetworkFactory,
        IOperationFactory
    {
        /// <summary>
        /// Determines whether this instance is responsible for the specified manager.
        /// The instance may have been persisted previously.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <returns>
        /// 	<c>true</c> if this instance is responsible for the specified manager; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsResponsible(Manager manager)
        {
            // A null manager is reported as not handled rather than raising an error.
            if (manager == null)
            {
                return false;
            }

            // Only managers of type PFC are routed to this provider.
            return manager.Type == ManagerType.PFC;
        }

        /// <summary>
        /// Creates the add manager operation.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <returns>
        /// IManager instance.
        /// </returns>
        public IAddManager AddManager(Manager manager)
        {
            return new Operation.SubSystem.AddManager(manager);
        }

        /// <summary>
        /// Creates the modify manager operation.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="updatePassword">Whether the password data is update</param>
        /// <returns>
        /// IManager instance.
        /// </returns>
        public IModifyManager ModifyManager(Manager manager, bool updatePassword)
        {
            return new Operation.SubSystem.ModifyManager(manager, updatePassword);
        }

        /// <summary>
        /// Creates the remove manager operation.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <returns>
        /// IManager instance.
        /// </returns>
        public IRemoveManager RemoveManager(Manager manager)
        {
            return new Operation.SubSystem.RemoveManager(manager);
        }

        /// <summary>
        /// Creates the collect all operation.
        /// </summary>
        /// <returns>
        /// IManager instance.
        /// </returns>
        public ICollectAll CollectAll()
        {
            return new Operation.Collect.CollectAll();
        }

        /// <summary>
        /// Creates the collect manager operation.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <returns>
        /// IManager instance.
        /// </returns>
        public ICollectManager CollectManager(Manager manager)
        {
            return new Operation.Collect.CollectManager(manager);
        }

        /// <summary>
        /// Creates the refresh all operation.
        /// </summary>
        /// <returns>
        /// IManager instance.
        /// </returns>
        public IRefreshAll RefreshAll()
        {
            return new Operation.Collect.RefreshAll();
        }

        /// <summary>
        /// Creates the refresh hardware operation.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        /// IManager instance.
        /// </returns>
        public IRefreshHardware RefreshHardware(ModelBase device)
        {
            // The returned operation has no-op Worker and MainOperation bodies.
            return new Operation.Collect.RefreshHardware(device);
        }

        /// <summary>
        /// Creates the configure network operation.
        /// </summary>
        /// <param name="manager">The manager which is executing this operation.</param>
        /// <param name="machine">The machine this operation for. </param>
        /// <param name="device">The device this operation for.</param>
        /// <param name="datacenter">the datacenter this operation for.</param>
        /// <param name="profiles">The profiles this operation for.</param>
        /// <returns>A configure network operation.</returns>
        public IConfigureNetwork ConfigureNetwork(
            Manager manager,
            Machine machine,
            NetworkDevice device,
            PhysicalGroup datacenter,
            IList<NetworkProfile> profiles)
        {
            // The machine and datacenter arguments are not passed on; only the manager, device and
            // profiles reach the operation.
            return new Operation.VTN.ConfigureNetwork(manager, null, device, null, profiles);
        }
   }
}

namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.ConfigurationManagement;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;

    /// <summary>
    /// OperationProcess of Enumerate VTN by controller id.
    /// </summary>
    internal class EnumerateVirtualTenantNetworkByControllerId : OperationContract<IEnumerable<VirtualTenantNetwork>>
    {
        /// <summary>
        /// Controller ID ParameterKey.
        /// </summary>
        private const string KEY_CONTROLLER = "controllerId";

        /// <summary>
        /// Gets controller manager.
        /// </summary>
        private Manager manager;

        /// <summary>
        /// Initializes a new instance of the EnumerateVirtualTenantNetworkByControllerId class.
        /// </summary>
        /// <param name="controllerId">Controller ID.</param>
        public EnumerateVirtualTenantNetworkByControllerId(Guid controllerId)
        {
            // The controller ID is stored as a parameter and resolved during ValidateParameter.
            this.ParameterList[KEY_CONTROLLER] = controllerId;
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadOnlyUser; }
        }
        
        /// <summary>
        /// Validate the connect partner.
        /// </summary>
        protected override void ValidateParameter()
        {
            // The base validation runs first, before the controller lookup hits the database.
            base.ValidateParameter();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                // The manager is cached for InvokeImpl, which enumerates the VTNs belonging to it.
                this.manager = managerDao.Read((Guid)this.ParameterList[KEY_CONTROLLER]);
            }

            // An unknown controller ID is an argument error, not an empty result.
            if (this.manager == null)
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "controller"));
            }
        }

        /// <summary>
        /// Implement the detailed info obtains.
        /// </summary>
        /// <returns>VTN list.</returns>
        protected override IEnumerable<VirtualTenantNetwork> InvokeImpl()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.VirtualTenantNetwork virtualTenantNetworkDao = session.GetDao<Dao.VirtualTenantNetwork>();
                // The enumeration is copied into a List while the transaction is open, so the
                // caller never iterates after disposal.
                return new List<VirtualTenantNetwork>(virtualTenantNetworkDao.Enumerate(this.manager));
            }
        }
    }
}

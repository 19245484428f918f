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
    internal class EnumerateVirtualTenantNetworkInfoByControllerId : OperationContract<IEnumerable<VirtualTenantNetworkInfo>>
    {
        /// <summary>
        /// Controller ID ParameterKey.
        /// </summary>
        private const string KEY_CONTROLLER = "controllerId";

        /// <summary>
        /// Controller manager.
        /// </summary>
        private Manager Manager;

        /// <summary>
        /// Initializes a new instance of the EnumerateVirtualTenantNetworkInfoByControllerId class.
        /// </summary>
        /// <param name="controllerId">Controller ID.</param>
        public EnumerateVirtualTenantNetworkInfoByControllerId(Guid controllerId)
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
                // The controller is cached for InvokeImpl, which opens a separate transaction to
                // read it.
                this.Manager = managerDao.Read((Guid)this.ParameterList[KEY_CONTROLLER]);
            }

            // An unknown controller ID is an argument error, not an empty result.
            if (this.Manager == null)
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "controller"));
            }
        }

        /// <summary>
        /// Implement the detailed info obtains.
        /// </summary>
        /// <returns>VTN info list.</returns>
        protected override IEnumerable<VirtualTenantNetworkInfo> InvokeImpl()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.BatchCollector batchCollector = session.GetDao<Dao.BatchCollector>();
                // The DAO result is returned from inside the using block, so the transaction
                // closes when this method returns.
                return batchCollector.EnumerateVirtualTenantNetworkInfo(this.Manager);
            }
        }
    }
}

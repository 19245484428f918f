namespace ZenvoNor.UniversalConnector
{
    using System;
    using ZenvoNor.ConfigurationManagement;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;

    /// <summary>
    /// OperationProcess of Get VTN info.
    /// </summary>
    internal class GetVirtualTenantNetworkInfo : OperationContract<VirtualTenantNetworkInfo>
    {
        /// <summary>
        /// VTN ID ParameterKey.
        /// </summary>
        private const string KEY_VTN = "vtnId";

        /// <summary>
        /// Target VTN.
        /// </summary>
        private VirtualTenantNetwork Vtn;

        /// <summary>
        /// Initializes a new instance of the GetVirtualTenantNetworkInfo class.
        /// </summary>
        /// <param name="vtnId">VTN ID.</param>
        public GetVirtualTenantNetworkInfo(Guid vtnId)
        {
            // The VTN ID is stored as a parameter and resolved during ValidateParameter.
            this.ParameterList[KEY_VTN] = vtnId;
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
            // The base validation runs first, before the VTN lookup hits the database.
            base.ValidateParameter();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.VirtualTenantNetwork vtnDao = session.GetDao<Dao.VirtualTenantNetwork>();
                // The VTN is cached on the instance, so InvokeImpl reuses it instead of reading it
                // again.
                this.Vtn = vtnDao.Read((Guid)this.ParameterList[KEY_VTN]);
            }

            // An unknown VTN ID is reported as an argument error before any info is collected.
            if (this.Vtn == null)
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "VTN"));
            }
        }

        /// <summary>
        /// Implement the detailed info obtains.
        /// </summary>
        /// <returns>VTN info.</returns>
        protected override VirtualTenantNetworkInfo InvokeImpl()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.BatchCollector batchCollector = session.GetDao<Dao.BatchCollector>();
                // The info is built from the VTN loaded during validation, inside a separate
                // transaction.
                return batchCollector.GetVirtualTenantNetworkInfo(this.Vtn);
            }
        }
    }
}

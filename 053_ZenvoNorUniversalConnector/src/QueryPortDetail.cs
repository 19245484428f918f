namespace ZenvoNor.UniversalConnector
{
    using System;
    using ZenvoNor.ConfigurationManagement;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;

    /// <summary>
    /// Contract operation for query device port detail.
    /// </summary>
    internal class QueryPortDetail : OperationContract<PortDetail>
    {
        /// <summary>
        /// Constant of parameter name of port.
        /// </summary>
        private const string portIdParamKey = "portId";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadOnlyUser; }
        }

        /// <summary>
        /// Initializes a new instance of the QueryPortDetail class.
        /// </summary>
        /// <param name="devicePortId">Device port ID.</param>
        public QueryPortDetail(Guid devicePortId)
        {
            // The device port ID is stored as a parameter and read again when InvokeImpl runs.
            this.ParameterList[portIdParamKey] = devicePortId;
        }

        /// <summary>
        /// Execute operation.
        /// </summary>
        /// <returns>operation return.</returns>
        protected override PortDetail InvokeImpl()
        {
            // This default is always replaced or an exception is thrown, so an empty PortDetail is
            // never returned.
            PortDetail ret = new PortDetail();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();
                Model.DevicePort port = portDao.Read((Guid)this.ParameterList[portIdParamKey]);
                // An unknown port ID is an argument error, raised before any conversion.
                if (port == null)
                {
                    throw new ArgumentException(
                        string.Format(
                            this.Culture, 
                            Resource.ArgumentExceptionMessageSpecifyNotFound, 
                            "port"));
                }

                // The conversion gets the open session, so it runs before the transaction is
                // disposed.
                ret = NetworkUtility.ConvertPortDetail(session, port);
            }

            return ret;
        }
    }
}

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Operation contract for SP365 class query ipaddress information at ObjectDiagram ipaddress.
    /// </summary>
    class QueryIpAddressDetailById : OperationContract<IpAddressDetail>
    {
        private const string KEY_IPADDRESSPOOL = "ipAddressPoolId";

        private IpAddressPool ipaddressPool;

        /// <summary>
        /// Operation priviledge to execute
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.TenantAdministrator; }
        }

        /// <summary>
        /// Constructs the instance.
        /// </summary>
        /// <param name="ipAddressPoolId">ipaddressPool id.</param>
        public QueryIpAddressDetailById(Guid ipAddressPoolId)
        {
            ParameterList[KEY_IPADDRESSPOOL] = ipAddressPoolId;
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        private void GetParameter()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.IpAddressPool ipaddressPooDao = session.GetDao<ConfigurationManagement.Dao.IpAddressPool>();
                ipaddressPool = ipaddressPooDao.Read((Guid)ParameterList[KEY_IPADDRESSPOOL]);
            }

            if (ipaddressPool == null)
            {
                throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                                                                   "ipAddressPool"));
            }
        }

        /// <summary>
        /// Gets the ip address detail information of the specified ip address info and network info.
        /// </summary>
        /// <returns>the ip address detail information.</returns>
        protected override IpAddressDetail InvokeImpl()
        {
            GetParameter();
            Network network = GetNetwork();
            // Returns null when the pool's network no longer exists, while a missing pool throws
            // in GetParameter.
            if (network == null)
            {
                return null;
            }
            IpAddressDetail ipDetail = GetIpAddressDetail(network);
            return ipDetail;
        }

        /// <summary>
        /// Gets the network detail information of the specified ip address info.
        /// </summary>
        /// <returns>the network information.</returns>
        private Network GetNetwork()
        {
            Network network = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Network networkDao = session.GetDao<ConfigurationManagement.Dao.Network>();
                network = networkDao.Read(ipaddressPool.NetworkId);
            }
            return network;
        }

        /// <summary>
        /// Gets the ipaddress detail information of the specified network.
        /// </summary>
        /// <param name="network">the network information.</param>
        /// <returns>The ipaddress detail information.</returns>
        private IpAddressDetail GetIpAddressDetail(Network network)
        {
            IpAddressDetail ipDetail = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.BatchCollector batchCollectorDao = session.GetDao<ConfigurationManagement.Dao.BatchCollector>();

                List<IpAddressDetail> ipaddressDetailList = batchCollectorDao.GetIpAddressDetail(network, false);
                // Only the detail whose pool id matches the requested pool is taken from the
                // network's details, queried without assigned addresses.
                ipDetail = ipaddressDetailList.Find(delegate(IpAddressDetail detail)
                {
                    return detail.IpAddressPool.Identifier == ipaddressPool.Identifier;
                });
            }
            // When there is no matching detail, a bare detail holding just the pool is returned,
            // so the result is never null once the network exists.
            if (ipDetail == null)
            {
                ipDetail = new IpAddressDetail();
                ipDetail.IpAddressPool = ipaddressPool;
            }
            return ipDetail;
        }
    }
}

/*
 * Looks up the setting of one network, fills each IP address pool's assignment from
 * batch-collected detail, and flags whether the network's tenant no longer exists. InvokeImpl
 * reads the network and scans all network settings for those whose network identifier matches. For
 * each match it calls SetResourceAssignment and writes an isDeletedGroup extended parameter. The
 * isQueryAssignedIp field, fixed by the constructor, is passed through to the IP detail query.
 * Everything runs in one transaction, and the returned setting is used after it closes.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.ConfigurationManagement;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;

    /// <summary>
    /// Contract operation for query network setting.
    /// </summary>
    internal class QueryNetworkSetting : OperationContract<NetworkSetting>
    {
        /// <summary>
        /// Key for the network ID parameter list.
        /// </summary>
        private const string networkIdParamKey = "networkId";

        /// <summary>
        /// Query assigned IP address.
        /// </summary>
        private bool isQueryAssignedIp;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadOnlyUser; }
        }

        /// <summary>
        /// Define new instance of query network setting with default IsQueryAssignedIP false.
        /// </summary>
        /// <param name="networkId">Network identifier to query.</param>
        public QueryNetworkSetting(Guid networkId)
        {
            this.ParameterList[networkIdParamKey] = networkId;
            this.isQueryAssignedIp = false;
        }

        /// <summary>
        /// The second argument, named isSync, is stored as isQueryAssignedIp and is passed to
        /// GetIpAddressDetail.
        /// </summary>
        public QueryNetworkSetting(Guid networkId, bool isSync)
        {
            this.ParameterList[networkIdParamKey] = networkId;
            this.isQueryAssignedIp = isSync;
        }

        /// <summary>
        /// This method implements the main process of QueryNetworkSetting operation.
        /// </summary>
        /// <returns>Network setting.</returns>
        protected override NetworkSetting InvokeImpl()
        {
            Guid networkId = (Guid)this.ParameterList[networkIdParamKey];

            // If no setting matches, this fresh setting is returned holding only the network, with
            // no isDeletedGroup entry.
            NetworkSetting ret = new NetworkSetting();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Network networkDao = session.GetDao<Dao.Network>();
                Dao.NetworkSetting networkSettingDao = session.GetDao<Dao.NetworkSetting>();

                Model.Network network = networkDao.Read(networkId);
                if (network == null)
                {
                    throw new ArgumentException(
                        string.Format(
                            this.Culture, 
                            Resource.ArgumentExceptionMessageSpecifyNotFound, 
                            "network"));
                }

                ret.Network = network;
                IEnumerable<NetworkSetting> networkSettings = networkSettingDao.Enumerate();
                // Every setting is scanned with no break, so if two match the network, the later
                // one in enumeration order is returned.
                foreach (NetworkSetting networkSetting in networkSettings)
                {
                    if (networkSetting.Network.Identifier != network.Identifier)
                    {
                        continue;
                    }

                    ret = networkSetting;
                    this.SetResourceAssignment(session, ret);

                    // Set Deleted Group Flag.
                    if (!string.IsNullOrEmpty(networkSetting.Network.TenantId) && ProfileUtility.GetTenant(session, networkSetting.Network.TenantId) == null)
                    {
                        // This is set to the string "true" only when the network has a non-empty
                        // TenantId that ProfileUtility cannot resolve. A null or empty TenantId
                        // gives "false".
                        ret.Network.ExtendedParameters["isDeletedGroup"] = "true";
                    }
                    else
                    {
                        ret.Network.ExtendedParameters["isDeletedGroup"] = "false";
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// set self ip address and floating ip address set in network setting.
        /// </summary>
        /// <param name="session">Transaction session</param>
        /// <param name="networkSetting">Network setting, to assing / refer ip address.</param>
        private void SetResourceAssignment(Transaction session, NetworkSetting networkSetting)
        {
            // A setting with no pools skips the IP detail query entirely.
            if (networkSetting == null || networkSetting.IpAddressPools.Count <= 0)
            {
                return;
            }

            Dao.BatchCollector batchDao = session.GetDao<Dao.BatchCollector>();
            List<IpAddressDetail> ipAddressDetailList = batchDao.GetIpAddressDetail(networkSetting.Network, this.isQueryAssignedIp);
            // An empty detail list leaves every pool's Assignment as it was read from the
            // database.
            if (ipAddressDetailList.Count <= 0)
            {
                return;
            }
            
            foreach (var ipAddressPool in networkSetting.IpAddressPools)
            {
                // Pools are matched by identifier. For example, with pools P1 and P2 and detail
                // only for P2, P1's Assignment is left unchanged and P2's is copied from its
                // detail.
                var ipAddressDetail = ipAddressDetailList.Find(detail => detail.IpAddressPool.Identifier == ipAddressPool.Identifier);
                if (ipAddressDetail != null)
                {
                    ipAddressPool.Assignment = ipAddressDetail.IpAddressPool.Assignment;                            
                }
            }
        }
    }
}

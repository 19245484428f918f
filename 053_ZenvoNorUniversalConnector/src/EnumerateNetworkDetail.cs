using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Operation contract for SP365 class enumerates network detail information.
    /// </summary>
    class EnumerateNetworkDetail : OperationContract<IEnumerable<NetworkDetail>>
    {
        private const string KEY_SERVERGROUP = "groupId";
        private const string KEY_EXTENDEDPRAM_GROUPNAME = "GroupName";
        private const string KEY_EXTENDEDPRAM_GROUPID = "GroupId";

        private ServerGroup serverGroup;
        private bool isQueryAssignedIp;

        /// <summary>
        /// Constructs the instance.
        /// </summary>
        /// <param name="groupId">ServerGroup id.</param>
        /// <param name="isSync">True if query assigned Ip Address</param>
        public EnumerateNetworkDetail(Guid groupId, bool isSync)
        {
            // The group id is resolved later, inside InvokeImpl, by GetParameter.
            ParameterList[KEY_SERVERGROUP] = groupId;
            // isSync is passed to the IP address query as the flag for including assigned
            // addresses.
            isQueryAssignedIp = isSync;
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        private void GetParameter()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.ServerGroup serverGroupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                serverGroup = serverGroupDao.Read((Guid)ParameterList[KEY_SERVERGROUP]);
            }

            if (serverGroup == null)
            {
                throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageGroupNotFound));
            }
        }

        /// <summary>
        /// Operation priviledge to execute
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.TenantAdministrator; }
        }

        /// <summary>
        /// Gets the network detail information list of a specified group.
        /// </summary>
        /// <returns>the network detail information.</returns>
        protected override IEnumerable<NetworkDetail> InvokeImpl()
        {
            // Throws when the group does not exist; an existing group with no network pools yields
            // an empty list rather than null.
            GetParameter();
            List<VlanDetail> vlanDetailList = GetVlanDetail();

            if (vlanDetailList.Count == 0)
            {
                return new List<NetworkDetail>();
            }
            return GetNetworkDetail(vlanDetailList);
        }

        /// <summary>
        /// Gets network detail information.
        /// </summary>
        /// <param name="vlanDetailList">vlan detail information.</param>
        /// <returns>network detail information.</returns>
        private IEnumerable<NetworkDetail> GetNetworkDetail(List<VlanDetail> vlanDetailList)
        {
            List<NetworkDetail> networkDetailList = new List<NetworkDetail>();
            vlanDetailList.ForEach(delegate(VlanDetail vlanDetail)
            {
                networkDetailList.Add(ConstructNetworkDetail(vlanDetail));
            });
            return networkDetailList;
        }
       
        /// <summary>
        /// Gets network pool information of specified group.
        /// </summary>
        /// <returns>The vlan detail information list.</returns>
        private List<VlanDetail> GetVlanDetail()
        {
            EnumerateNetworkPool eNetwork = new EnumerateNetworkPool(serverGroup.Identifier);
            return new List<VlanDetail>(eNetwork.Invoke());
        }
        
        /// <summary>
        /// Creates each network detail information from the specified vlan infomation and IP address information.
        /// </summary>
        /// <param name="vlanDetail">vlan detail information.</param>
        /// <returns>network detail information.</returns>
        private NetworkDetail ConstructNetworkDetail(VlanDetail vlanDetail)
        {
            NetworkDetail networkDetail = new NetworkDetail();
            networkDetail.VlanDetail = vlanDetail;
            // Each VLAN opens its own transaction, one per network returned from the pool query.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.BatchCollector batchCollectorDao = session.GetDao<ConfigurationManagement.Dao.BatchCollector>();
                List<IpAddressDetail> ipAddressdetailList = batchCollectorDao.GetIpAddressDetail(vlanDetail.Network, isQueryAssignedIp);
                foreach (IpAddressDetail ipaddressDetail in ipAddressdetailList)
                {
                    // Only one IPv4 and one IPv6 assignment are kept; if a network has several
                    // pools of one version, the last one enumerated wins.
                    if (ipaddressDetail.IpAddressPool.IpVersion == IpVersionType.V6)
                    {
                        networkDetail.AssignmentIpv6 = ipaddressDetail.IpAddressPool.Assignment;
                    }
                    else
                    {
                        networkDetail.Assignment = ipaddressDetail.IpAddressPool.Assignment;
                    }
                }
            }
            return networkDetail;
        }
    }
}

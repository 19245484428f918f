/*
 * Gathers VTN info for every controller of type NetworkManager into one flat list, using a single
 * transaction for the manager enumeration and all batch collector calls.
 */
namespace ZenvoNor.UniversalConnector
{
    using System.Collections.Generic;
    using ZenvoNor.ConfigurationManagement;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;

    /// <summary>
    /// OperationProcess of enumeration VTN info.
    /// </summary>
    internal class EnumerateVirtualTenantNetworkInfo : OperationContract<IEnumerable<VirtualTenantNetworkInfo>>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadOnlyUser; }
        }

        /// <summary>
        /// Implement the detailed info obtains.
        /// </summary>
        /// <returns>VTN info list.</returns>
        protected override IEnumerable<VirtualTenantNetworkInfo> InvokeImpl()
        {
            List<VirtualTenantNetworkInfo> results = new List<VirtualTenantNetworkInfo>();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                Dao.BatchCollector batchCollector = session.GetDao<Dao.BatchCollector>();

                // Results are appended controller by controller, in the order the manager DAO
                // enumerates them. With no network managers the result is an empty list.
                foreach (Manager controller in managerDao.Enumerate(ManagerType.NetworkManager))
                {
                    results.AddRange(batchCollector.EnumerateVirtualTenantNetworkInfo(controller));
                }
            }

            // The list is filled completely inside the using block, so callers do not enumerate
            // through the disposed session.
            return results;
        }
    }
}

/*
 * Returns every stored virtual tenant network, each filled with data about its destination manager
 * by NetworkUtility. Both reads share one transaction, and the filled list is returned after that
 * transaction is disposed.
 */
namespace ZenvoNor.UniversalConnector
{
    using System.Collections.Generic;
    using ZenvoNor.ConfigurationManagement;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;

    /// <summary>
    /// Contract operation for get network details.
    /// </summary>
    internal class EnumerateVirtualTenantNetwork : OperationContract<IEnumerable<VirtualTenantNetwork>>
    {
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadOnlyUser; }
        }

        /// <summary>
        /// Operation main process.
        /// </summary>
        /// <returns>VirtualTenantNetwork's detail list.</returns>
        protected override IEnumerable<VirtualTenantNetwork> InvokeImpl()
        {
            // This initial list is replaced at once by the enumeration result.
            List<VirtualTenantNetwork> details = new List<VirtualTenantNetwork>();

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.VirtualTenantNetwork vtnDao = session.GetDao<Dao.VirtualTenantNetwork>();

                // Get all vtn.
                details = new List<VirtualTenantNetwork>(vtnDao.Enumerate());

                // Set Destination Manager Name.
                Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                // Each VTN is changed in place through the same manager DAO, and an empty
                // enumeration yields an empty list.
                details.ForEach(vtn => NetworkUtility.SetDestinationManagerData(managerDao, vtn));                
            }           

            return details;
        }
    }
}

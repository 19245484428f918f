using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Operation contract for SP365 class enumerates used vlan information.
    /// </summary>
    class EnumerateUsedVlanInfo : OperationContract<IEnumerable<VlanSetting>>
    {
        /// <summary>
        /// Operation priviledge to execute
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.TenantAdministrator; }
        }

        /// <summary>
        /// Gets the used vlan information list.
        /// </summary>
        /// <returns>the used vlan information list.</returns>
        protected override IEnumerable<VlanSetting> InvokeImpl()
        {
            IEnumerable< VlanSetting> usedVlanList = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.BatchCollector batchCollectorDao = session.GetDao<ConfigurationManagement.Dao.BatchCollector>();
                // The result is copied into a list before the transaction is disposed, so the
                // caller never enumerates against a closed session.
                usedVlanList = new List<VlanSetting>(batchCollectorDao.EnumerateVlanSetting());
            }
            return usedVlanList;
        }
    }
}

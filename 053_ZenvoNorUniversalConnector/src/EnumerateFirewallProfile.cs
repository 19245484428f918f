using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Operation contract for SP365 class enumerates firewall profiles.
    /// </summary>
    class EnumerateFirewallProfile : OperationContract<IEnumerable<FirewallProfile>>
    {
        /// <summary>
        /// Operation priviledge to execute
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.TenantAdministrator; }
        }

        /// <summary>
        /// Gets the firewall profile list.
        /// </summary>
        /// <returns>the firewall profile list.</returns>
        protected override IEnumerable<FirewallProfile> InvokeImpl()
        {
            List<FirewallProfile> profileList = new List<FirewallProfile>();
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.FirewallProfile profileDao = session.GetDao<ConfigurationManagement.Dao.FirewallProfile>();
                profileList = new List<FirewallProfile>(profileDao.Enumerate());
            }
            // Profiles with DirectFlag set are never returned; the filtering happens after the
            // transaction is closed.
            return profileList.FindAll(delegate(FirewallProfile profile)
                {
                    return !profile.DirectFlag;
                });
        }

    }  
}

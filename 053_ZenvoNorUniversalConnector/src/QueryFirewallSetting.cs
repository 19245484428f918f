using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Operation contract for SP365 class  gets the firewall setting informations.
    /// </summary>
    class QueryFirewallSetting : OperationContract<FirewallSetting>
    {
        private const string KEY_FIREWALLSETTING = "firewallSettingId";

        private FirewallSetting firewallSetting;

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
        /// <param name="firewallSettingId">An id param of the FirewallSetting information.</param>
        public QueryFirewallSetting(Guid firewallSettingId)
        {
            ParameterList[KEY_FIREWALLSETTING] = firewallSettingId;
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        private void GetParameter()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.FirewallSetting firewallSettingDao = session.GetDao<ConfigurationManagement.Dao.FirewallSetting>();
                // The cast assumes the constructor stored a Guid under this key.
                firewallSetting = firewallSettingDao.Read((Guid)ParameterList[KEY_FIREWALLSETTING]);
            }

            if (firewallSetting == null)
            {
                throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound,
                                                                   "firewallSetting"));
            }
        }

        /// <summary>
        /// Implementation order to query the information of specified FirewallSetting.
        /// </summary>
        /// <returns>The FirewallSetting information</returns>
        protected override FirewallSetting InvokeImpl()
        {
            // Throws ArgumentException when the id matches no setting, so the result is never
            // null.
            GetParameter();
            return firewallSetting;
        }
    }
}

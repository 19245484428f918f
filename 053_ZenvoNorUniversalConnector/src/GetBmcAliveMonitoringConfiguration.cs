/*
 * Reads the BMC alive monitoring settings from the general-parameter store inside one CMDB
 * transaction and returns them as a single configuration object. Each typed setting is fetched
 * with its own fallback literal, and the policy text is read as a raw record. The constructor
 * takes no arguments, and no state is kept between calls.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// [API-058] Get BMC alive monitoring configuration
    /// </summary>
    internal class GetBmcAliveMonitoringConfiguration : OperationContract<BmcAliveMonitoringConfiguration>
    {
        /// <summary>
        /// Performer authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetBmcAliveMonitoringConfiguration()
        {
        }

        /// <summary>
        /// Executes implementation of the derived class. It is called inside a transaction.
        /// </summary>
        /// <returns>Return value</returns>
        protected override BmcAliveMonitoringConfiguration InvokeImpl()
        {
            BmcAliveMonitoringConfiguration ret = new BmcAliveMonitoringConfiguration();

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.GeneralParameter cmDao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();
                // The parameter key is whatever BmcAliveMonitoringConfiguration.GetName returns
                // for the property expression. ret appears inside the lambdas only to name the
                // property, and its current value is not used as the fallback.
                ret.BmcEnableAliveMonitor = cmDao.GetParameter(ZenvoNor.Model.BmcAliveMonitoringConfiguration.GetName(() => ret.BmcEnableAliveMonitor), true);
                ret.BmcDefaultEnableMonitor = cmDao.GetParameter(ZenvoNor.Model.BmcAliveMonitoringConfiguration.GetName(() => ret.BmcDefaultEnableMonitor), true);
                // The second argument is the value GetParameter falls back to; the two flags fall
                // back to true and the numeric settings to the literals shown here.
                ret.BmcMonitoringInterval = cmDao.GetParameter(ZenvoNor.Model.BmcAliveMonitoringConfiguration.GetName(() => ret.BmcMonitoringInterval), 30);
                ret.BmcMonitoringRetry = cmDao.GetParameter(ZenvoNor.Model.BmcAliveMonitoringConfiguration.GetName(() => ret.BmcMonitoringRetry), 3);
                ret.BmcMonitoringRetryInterval = cmDao.GetParameter(ZenvoNor.Model.BmcAliveMonitoringConfiguration.GetName(() => ret.BmcMonitoringRetryInterval), 50);
                ret.BmcMonitoringSkipInterval = cmDao.GetParameter(ZenvoNor.Model.BmcAliveMonitoringConfiguration.GetName(() => ret.BmcMonitoringSkipInterval), 15);
                ret.BmcMonitoringThreads = cmDao.GetParameter(ZenvoNor.Model.BmcAliveMonitoringConfiguration.GetName(() => ret.BmcMonitoringThreads), 3);
                ret.BmcCommandTimeout = cmDao.GetParameter(ZenvoNor.Model.BmcAliveMonitoringConfiguration.GetName(() => ret.BmcCommandTimeout), 5);
                // The policy is read as a whole record rather than through GetParameter, so a
                // missing record and a record with a null Value both become an empty string.
                ZenvoNor.Model.GeneralParameter policy = cmDao.Read(ZenvoNor.Model.BmcAliveMonitoringConfiguration.GetName(() => ret.BmcMonitoringPolicy));
                ret.BmcMonitoringPolicy = policy == null || policy.Value == null ? "" : policy.Value;
            }

            return ret;
        }
    }
}

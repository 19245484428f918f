/*
 * Loads the monitoring profile named in the resource-pool registry settings and stamps it with the
 * system monitoring server's address and port. Returns null when the feature is disabled, when the
 * name is empty, or when no profile has that name.
 */
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ModelDao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// リソースプールモニタリング監視プロファイルを取得する処理
    /// </summary>
    internal class GetResourcePoolMonitoringProfile : ResourcePoolMonitoringOperation<MonitoringProfile>
    {
        /// <summary>
        /// 実際の処理
        /// </summary>
        /// <returns>リソースプールモニタリング監視プロファイル</returns>
        protected override MonitoringProfile InvokeImpl()
        {
            if(!RegistrySysmonPerf.ResourcePool.Enable
                || string.IsNullOrEmpty(RegistrySysmonPerf.ResourcePool.MonitoringProfileName))
            {
                Logger.DebugLogging(DLevel.WARNING, "Resource pool monitoring disable.");
                return null;
            }

            // Only the lookup needs the transaction, so the transaction is scoped to that one
            // call.
            MonitoringProfile profile;
            using(var transaction = Cmdb.Default.GetTransaction())
            {
                var dao = transaction.GetDao<ModelDao.MonitoringProfile>();
                profile = dao.FindByName(RegistrySysmonPerf.ResourcePool.MonitoringProfileName);
            }

            if (profile == null)
            {
                Logger.DebugLogging(DLevel.INFORMATION, string.Format("Not found monitoring profile. name={0}"
                    , RegistrySysmonPerf.ResourcePool.MonitoringProfileName));
            }
            else
            {
                profile.ExtendedParameters[EXPARAM_KEY_MANAGER_NAME]
                    = RegistrySysmonPerf.ResourcePool.SysmonServerIP.ToString();

                profile.ExtendedParameters[EXPARAM_KEY_PORT_NO]
                    = RegistrySysmonPerf.ResourcePool.SysmonServerPort.ToString();
            }
            
            return profile;
        }
    }  // end of class
}

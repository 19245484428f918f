using System.Web;
using WebConsole.Web.Util;
using System.ServiceModel;
using Caltetix.SystemMonitor.Performance;
using ZenvoNor.UniversalConnector;

namespace WebConsole.Business
{
    /// <summary>
    /// Thin wrapper over the WCF client for performance data and graph settings; every method turns
    /// a FaultException into an TALTANORException so callers see one error type.
    /// </summary>
    public class SysmonPfmManager : AbstractManager, ISysmonPfmManager
    {
        /* ********************************************
         * Performance Manager -SladeSetting-
         * *******************************************/
        /// <summary>
        /// SLADE 通信用ログオン
        /// </summary>
        /// <param name="sysmonService">通信先IP</param>
        /// <param name="account">SLADEのログオンユーザ名</param>
        /// <param name="password">SLADEのログオンパスワード</param>
        /// <param name="port">SLADEの通信ポート</param>
        public void LogOnSysmonPfm(string sysmonService, string account, string password, int port)
        {
            // Only FaultException is wrapped; communication or timeout errors from WCF pass
            // through unchanged.
            try
            {
                WcfClient.LogOnSysmonPfm(sysmonService, account, password, port);
            }
            catch (FaultException ex)
            {
                // Wrapping keeps the fault as the inner cause while hiding WCF types from the web
                // layer.
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// SLADE Performance　指定しているデータを取得
        /// </summary>
        /// <param name="querySpec">クエリプロパティ</param>
        /// <returns>時系列の戻り値</returns>
        public PerformanceDataSeries[] GetDataFromSysmonPfm(QuerySpec[] querySpec)
        {
            try
            {
                // The result is returned as the service sends it; this wrapper adds no null or
                // empty checks.
                return WcfClient.GetDataFromSysmonPfm(querySpec);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// グラフに関する設定値を取得
        /// </summary>
        /// <param name="settingConditionList">クエリ条件</param>
        /// <returns>戻り値</returns>
        public GraphSetting GetGraphSetting(SettingCondition[] settingConditionList)
        {
            try
            {
                return WcfClient.GetGraphSetting(settingConditionList);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// グラフに関する設定値を保存
        /// </summary>
        /// <param name="graphSettingList">定義値</param>
        public void SaveGraphSetting(GraphSetting[] graphSettingList)
        {
            try
            {
                // Sends the whole array in one call; whether it is applied partially on failure
                // depends on the service.
                WcfClient.SaveGraphSetting(graphSettingList);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// グラフに関する設定値を削除
        /// </summary>
        /// <param name="settingConditionList">クエリ条件</param>
        public void DeleteGraphSetting(SettingCondition[] settingConditionList)
        {
            try
            {
                // Deletion targets are chosen by the conditions, in the same form GetGraphSetting
                // takes.
                WcfClient.DeleteGraphSetting(settingConditionList);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }
    }
}

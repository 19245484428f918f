/*
 * Validates a regular alive-monitoring configuration and writes it as values under a fixed subkey
 * of HKEY_LOCAL_MACHINE rather than to the database. ValidateParameter checks each number against
 * inclusive bounds and requires the minimum port thread count not to exceed the maximum.
 * InvokeImpl then opens or creates the subkey, writes flags as 1 or 0 and numbers as integer
 * values, two of them scaled, and logs an environment-settings event.
 */
using System;
using System.Globalization;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 定期死活監視設定の更新
    /// </summary>
    internal class UpdateRegularAliveMonitoringConfiguration : OperationContract<object>
    {
        const string REG_ALIVE_MON_CONF = "RegularAliveMonitorigConfiguration";

        const string ARGUMENT_EXCEPTION_MESSAGE_INPUT_DATA_IS_INVALID_KEY =  "ArgumentExceptionMessageInputDataIsInvalid";

        /// <summary>
        /// Inclusive bounds. MAX_MONITORING_INTERVAL, which is 60, is also the multiplier
        /// InvokeImpl applies to two values before storing them.
        /// </summary>
        const Int32 MIN_MONITORING_INTERVAL = 5;
        const Int32 MAX_MONITORING_INTERVAL = 60;
        const Int32 MIN_PING_TIMEOUT = 1;
        const Int32 MAX_PING_TIMEOUT = 10;
        const Int32 MIN_PING_RETRY = 0;
        const Int32 MAX_PING_RETRY = 10;
        const Int32 MIN_PING_SEND_INTERVAL = 1;
        const Int32 MAX_PING_SEND_INTERVAL = 10;
        const Int32 MIN_MIN_THREADS = 1;
        const Int32 MAX_MIN_THREADS = 50;
        const Int32 MIN_MAX_THREADS = 1;
        const Int32 MAX_MAX_THREADS = 64;
        const Int32 MIN_PORT_RETRY = 0;
        /// <summary>
        /// The port retry upper bound is Int32.MaxValue, so only negative retry counts are
        /// rejected.
        /// </summary>
        const Int32 MAX_PORT_RETRY = 2147483647;
        const Int32 MIN_PORT_CONNECT_TIMEOUT = 3;
        const Int32 MAX_PORT_CONNECT_TIMEOUT = 55;
        

        /// <summary>
        /// 認証
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// イベント利用をtrue
        /// </summary>
        protected sealed override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="conf"></param>
        public UpdateRegularAliveMonitoringConfiguration(RegularAliveMonitoringConfiguration conf)
        {
            ParameterList[REG_ALIVE_MON_CONF] = conf;
        }

        /// <summary>
        /// プロパティ入力チェック用
        /// </summary>
        /// <param name="param">入力値</param>
        /// <param name="min">下限値</param>
        /// <param name="max">上限値</param>
        private void validateConfProperty(Int32 param, Int32 min, Int32 max)
        {
            // The message quotes only the rejected number, not the property it came from.
            if ( param < min || max < param){
                throw new ArgumentException(
                    string.Format(
                        GetLocalizedMessage(ARGUMENT_EXCEPTION_MESSAGE_INPUT_DATA_IS_INVALID_KEY),
                        param));
            }
        }
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            var model = (RegularAliveMonitoringConfiguration)ParameterList[REG_ALIVE_MON_CONF];
            validateConfProperty(model.MonitoringInterval, MIN_MONITORING_INTERVAL, MAX_MONITORING_INTERVAL);
            validateConfProperty(model.PingTimeout, MIN_PING_TIMEOUT, MAX_PING_TIMEOUT);
            validateConfProperty(model.PingRetry, MIN_PING_RETRY, MAX_PING_RETRY);
            validateConfProperty(model.PingSendInterval, MIN_PING_SEND_INTERVAL, MAX_PING_SEND_INTERVAL);
            validateConfProperty(model.PortMinThreads, MIN_MIN_THREADS, MAX_MIN_THREADS);
            validateConfProperty(model.PortMaxThreads, MIN_MAX_THREADS, MAX_MAX_THREADS);
            validateConfProperty(model.PortConnectRetry, MIN_PORT_RETRY, MAX_PORT_RETRY);
            validateConfProperty(model.PortConnectTimeout, MIN_PORT_CONNECT_TIMEOUT, MAX_PORT_CONNECT_TIMEOUT);

            // Both counts can be in range while the pair still fails: a minimum of 10 with a
            // maximum of 8 throws, and the message quotes the maximum, 8.
            if(model.PortMinThreads  > model.PortMaxThreads)
            {
                throw new ArgumentException(
                    string.Format(
                        GetLocalizedMessage(ARGUMENT_EXCEPTION_MESSAGE_INPUT_DATA_IS_INVALID_KEY),
                        model.PortMaxThreads));
            }
        }

        protected override object InvokeImpl()
        {
            var regAliveMonitoringConfiguration = (RegularAliveMonitoringConfiguration)ParameterList[REG_ALIVE_MON_CONF];

            // CreateSubKey opens the subkey when it exists and creates it otherwise; the using
            // block closes it after the writes.
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software\\CALTETIX\\PVM\\AliveMonitor"))
            {
                // Booleans are stored as the integers 1 and 0.
                key.SetValue("EnableRegularAliveMonitor" , regAliveMonitoringConfiguration.EnableAliveMonitor ? 1 :0);
                key.SetValue("EnablePingMonitor" , regAliveMonitoringConfiguration.EnablePingMonitor ? 1 :0);
                key.SetValue("EnablePortMonitor" , regAliveMonitoringConfiguration.EnablePortMonitor ? 1 :0);
                key.SetValue("EnableVmsMonitor" , regAliveMonitoringConfiguration.EnableVmsMonitor ? 1 :0);
                key.SetValue("MonitoringPhysical" , regAliveMonitoringConfiguration.MonitoringPhysical ? 1 :0);
                key.SetValue("MonitoringVMServer" , regAliveMonitoringConfiguration.MonitoringVMServer ? 1 :0);
                key.SetValue("MonitoringVM" , regAliveMonitoringConfiguration.MonitoringVM ? 1 :0);
                // Stored as the interval times 60: 5 becomes 300 and 60 becomes 3600.
                key.SetValue("MonitorInterval" , regAliveMonitoringConfiguration.MonitoringInterval * MAX_MONITORING_INTERVAL);
                key.SetValue("PingTimeout" , regAliveMonitoringConfiguration.PingTimeout);
                key.SetValue("PingRetry" , regAliveMonitoringConfiguration.PingRetry);
                key.SetValue("PingSendInterval" , regAliveMonitoringConfiguration.PingSendInterval);
                key.SetValue("MinThreads" , regAliveMonitoringConfiguration.PortMinThreads);
                key.SetValue("MaxThreads" , regAliveMonitoringConfiguration.PortMaxThreads);
                key.SetValue("PortConnectRetry" , regAliveMonitoringConfiguration.PortConnectRetry);
                // Also multiplied by 60, so the accepted range of 3 to 55 is stored as 180 to
                // 3300.
                key.SetValue("PortConnectTimeout" , regAliveMonitoringConfiguration.PortConnectTimeout * MAX_MONITORING_INTERVAL);
            }

            // Logged after the key is closed, with the event history's target text or an empty
            // string.
            InformationLog(
                    EventHistoryLevel.Verbose,
                    string.Format(
                             System.Globalization.CultureInfo.CurrentCulture,
                             Resource.UpdateEnvironmentSettings,
                             (EventData.EventHistory != null) ? EventData.EventHistory.TargetInformation : ""));
            // Nothing is returned; success is the absence of an exception.
            return null;
        }
    }
}

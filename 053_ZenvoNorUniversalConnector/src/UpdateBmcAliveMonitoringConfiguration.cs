/*
 * Validates a BMC alive-monitoring configuration against fixed inclusive ranges and stores each of
 * its values as a general parameter row in the configuration database. The constructor keeps the
 * input in ParameterList, and ValidateParameter reads it back and stops at the first value out of
 * range. InvokeImpl writes every entry of the model's ToDictionary in one transaction, then logs
 * an environment-settings event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// BMC死活監視設定の更新
    /// </summary>
    internal class UpdateBmcAliveMonitoringConfiguration : OperationContract<object>
    {
        const string BMC_ALIVE_MON_CONF = "BmcAliveMonitoringConfiguration";

        const string ARGUMENT_EXCEPTION_MESSAGE_INPUT_DATA_IS_INVALID_KEY =  "ArgumentExceptionMessageInputDataIsInvalid";

        /// <summary>
        /// Inclusive bounds checked by validateConfProperty; e.g. a monitoring interval of 10 or
        /// 1440 passes, while 9 fails.
        /// </summary>
        const Int32 MIN_MONITORING_INTERVAL = 10;
        const Int32 MAX_MONITORING_INTERVAL = 1440;
        const Int32 MIN_MONITORING_RETRY = 1;
        const Int32 MAX_MONITORING_RETRY = 15;
        const Int32 MIN_MONITORING_RETRY_INTERVAL = 10;
        const Int32 MAX_MONITORING_RETRY_INTERVAL = 60;
        const Int32 MIN_MONITORING_THREADS = 1;
        const Int32 MAX_MONITORING_THREADS = 30;
        const Int32 MIN_COMMAND_TIMEOUT = 1;
        const Int32 MAX_COMMAND_TIMEOUT = 30;
        const Int32 MIN_MONITORING_SKIP_INTERVAL = 1;
        const Int32 MAX_MONITORING_SKIP_INTERVAL = 30;
        

        /// <summary>
        /// 認証
        /// </summary>
        protected override UserAccountType Authority
        {
            // Only Administrators accounts pass this required role in Authority.CheckPermission.
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// DB の更新を行うならば、このプロパティを true にする。
        /// </summary>
        protected sealed override bool UseEvent
        {
            get { return true; } // DBの更新を行うならば、このプロパティを true にする。
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="conf"></param>
        public UpdateBmcAliveMonitoringConfiguration(BmcAliveMonitoringConfiguration conf)
        {
            ParameterList[BMC_ALIVE_MON_CONF] = conf;
        }

        /// <summary>
        /// プロパティ入力チェック用
        /// </summary>
        /// <param name="param">入力値</param>
        /// <param name="min">下限値</param>
        /// <param name="max">上限値</param>
        private void validateConfProperty(Int32 param, Int32 min, Int32 max)
        {
            // The message quotes only the rejected number, not the property it came from; e.g. a
            // retry count of 0 yields the invalid-input text with 0.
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

            var model = (BmcAliveMonitoringConfiguration)ParameterList[BMC_ALIVE_MON_CONF];
            // Checked in this order, so when several values are bad only the first one listed here
            // is reported.
            validateConfProperty(model.BmcMonitoringInterval, MIN_MONITORING_INTERVAL, MAX_MONITORING_INTERVAL);
            validateConfProperty(model.BmcMonitoringRetry, MIN_MONITORING_RETRY, MAX_MONITORING_RETRY);
            validateConfProperty(model.BmcMonitoringRetryInterval, MIN_MONITORING_RETRY_INTERVAL, MAX_MONITORING_RETRY_INTERVAL);
            validateConfProperty(model.BmcMonitoringSkipInterval, MIN_MONITORING_SKIP_INTERVAL, MAX_MONITORING_SKIP_INTERVAL);
            validateConfProperty(model.BmcMonitoringThreads, MIN_MONITORING_THREADS, MAX_MONITORING_THREADS);
            validateConfProperty(model.BmcCommandTimeout, MIN_COMMAND_TIMEOUT, MAX_COMMAND_TIMEOUT);
        }

        protected override object InvokeImpl()
        {
            var bmcAliveMonitoringConfiguration = (BmcAliveMonitoringConfiguration)ParameterList[BMC_ALIVE_MON_CONF];

            using (var trn = Cmdb.Default.GetTransaction())
            {
                var generalParameterDao = trn.GetDao<ConfigurationManagement.Dao.GeneralParameter>();

                // Each dictionary entry becomes one row keyed by the entry key: an existing row is
                // updated and a missing one created, with the value stored as its ToString text.
                foreach(var model in bmcAliveMonitoringConfiguration.ToDictionary() ){
                    var generalParameter = generalParameterDao.Read(model.Key);
                    if ( generalParameter == null )
                    {
                        generalParameter = new GeneralParameter();
                        generalParameter.ParameterKey = model.Key;
                        generalParameter.Value = model.Value.ToString();
                        generalParameterDao.Create(generalParameter);
                    }
                    else
                    {
                        generalParameter.Value = model.Value.ToString();
                        generalParameterDao.Update(generalParameter);
                    }                  
                }
                // Commit runs only after every entry has been written.
                trn.Commit();
            }

            // The current event history's TargetInformation is inserted when one exists, and an
            // empty string otherwise.
            InformationLog(
                    EventHistoryLevel.Verbose,
                    string.Format(
                             System.Globalization.CultureInfo.CurrentCulture,
                             Resource.UpdateEnvironmentSettings,
                             (EventData.EventHistory != null) ? EventData.EventHistory.TargetInformation : ""));
            
            // The object result is always null; callers learn only success or an exception.
            return null;
        }
    }
}

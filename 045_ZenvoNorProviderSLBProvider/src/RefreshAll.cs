/*
 * Refreshes load balancer group data for each software load balancer manager whose
 * RefreshAllTarget flag is set, while holding OperationLockObject. Managers without the flag are
 * logged as warnings, reported through NotifyMessage and skipped. Each remaining manager runs a
 * CollectLoadBalancerGroupBase operation via Invoke, any exception it recorded is reported, and
 * progress advances. Start and end are logged with ProcessTime.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// Refresh All class.
    /// </summary>
    public class RefreshAll : SLBOperationBase, IRefreshAll
    {
        #region Constructor

        /// <summary>
        /// Refresh Allインスタンスを初期化します。
        /// </summary>
        public RefreshAll()
            : base(null)
        {
        }

        #endregion

        #region Operator

        /// <summary>
        /// 各ロードバランサで実行されるワーカースレッドメソッドです。
        /// </summary>
        protected override void Worker()
        {
            // Holding OperationLockObject keeps this refresh from running alongside any other code
            // that locks the same object.
            lock (OperationLockObject)
            {
                // ネットワーク情報を取得
                RefreshSLBNetwork();
            }
        }

        #endregion

        #region Private Method

        #region CollectSoftwareLoadBalancer

        /// <summary>
        /// ロードバランサを取得し、機器情報の取得を実行します
        /// </summary>
        private void RefreshSLBNetwork()
        {
            // 開始ログ出力
            Logger.StartLog(Utility.GetMethodName(),
                string.Format(
                CultureInfo.CurrentCulture,
                Resources.TraceStartOperation,
                Resources.OperationRefreshAll,
                ManagerType.SoftwareLoadBalancer),
                out ProcessTime);

            // 機器情報を取得
            List<Manager> manager = null;
            // The transaction only covers reading the manager list; each manager's collection
            // opens its own transactions.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                // マネージャ取得
                manager = GetManagers(tran, ManagerType.SoftwareLoadBalancer);
            }

            // 処理進捗率共有
            int change = manager.Count > 0 ? 100 / (manager.Count + 1) : 100;

            // 処理進捗率共有
            foreach (Manager mgr in manager)
            {
                // 処理対象かどうかチェック
                if (!mgr.RefreshAllTarget)
                {
                    // 警告ログ出力
                    Logger.DebugLog(Utility.GetMethodName(), DLevel.WARN,
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.WarningSkipRefresh,
                            GetParameterString(mgr)));

                    // メッセージ送信
                    NotifyMessage(string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.WarningSkipRefresh,
                            GetParameterString(mgr)));

                    // A skipped manager does not advance progress. With 4 managers the step is 20,
                    // so one skipped manager means the loop adds 60 before progress is set to 100.
                    continue;
                }

                // LBG情報収集
                CollectLoadBalancerGroupBase collectLbg = new CollectLoadBalancerGroupBase(mgr);
                // Any failure recorded in collectLbg.Exception is reported below, and the loop
                // continues with the next manager.
                collectLbg.Invoke();

                // 運用経過通知をチェック
                CheckOperationException(collectLbg.Exception);

                // 進捗状況再計算
                SetProgressPercentage(Utility.GetMethodName(), ProgressPercentage + change);
            }

            // 進捗状況設定
            SetProgressPercentage(Utility.GetMethodName(), 100);

            // 終了ログ出力
            Logger.EndLog(Utility.GetMethodName(),
                string.Format(
                CultureInfo.CurrentCulture,
                Resources.TraceEndOperation,
                Resources.OperationRefreshAll,
                ManagerType.SoftwareLoadBalancer),
                ProcessTime);
        }
        #endregion
        #region CheckOperationException

        /// <summary>
        /// 運用経過通知チェック
        /// </summary>
        /// <param name="ex">発生した例外</param>
        private void CheckOperationException(Exception ex)
        {
            // Nothing is reported when the operation recorded no exception.
            if (ex == null) return;

            // 運用経過通知
            string message = string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.ErrorOperation,
                    Resources.OperationCollectLB,
                    ManagerType.SoftwareLoadBalancer,
                    ex.Message);
            // The message goes to the debug log, the full exception to the exception log, and the
            // message to event history at error level; nothing is thrown.
            Logger.DebugLog(Utility.GetMethodName(), DLevel.ERROR, message);
            Logger.ExceptionLog(Utility.GetMethodName(), DLevel.ERROR, ex);
            NotifyMessage(EventHistoryLevel.Error, message);
        }

        #endregion

        #endregion
    }
}

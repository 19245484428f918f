/*
 * Runs load balancer group collection for each software load balancer manager in the CMDB, one
 * manager after another, while holding OperationLockObject. For each manager it runs a
 * CollectLoadBalancerGroupBase operation through Invoke, then reports any exception that operation
 * recorded and advances the shared progress value. Start and end are logged with ProcessTime.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.SLBProvider
{
    /// <summary>
    /// Load balancer collect class.
    /// </summary>
    public class CollectLoadBalancer : SLBOperationBase, ICollectLoadBalancer
    {
        #region Constructor

        /// <summary>
        /// CollectLoadBalancerインスタンスを初期化します。
        /// </summary>
        public CollectLoadBalancer()
            : base(null)
        {
        }

        #endregion

        #region Operator

        /// <summary>
        /// 各スレッドで実行されるワーカースレッドメソッドです。
        /// </summary>
        protected override void Worker()
        {
            // Holding OperationLockObject keeps this collection from running alongside any other
            // code that locks the same object.
            lock (OperationLockObject)
            {
                // 機器情報収集
                CollectSoftwareLoadBalancer();
            }
        }

        #endregion

        #region Private Method

        #region CollectSoftwareLoadBalancer

        /// <summary>
        /// Confige情報から、ソフトウェアロードバランサの情報を収集し、
        /// 機器テーブルに情報を保存します。
        /// </summary>
        private void CollectSoftwareLoadBalancer()
        {
            // 開始ログ出力
            Logger.StartLog(Utility.GetMethodName(),
                string.Format(
                CultureInfo.CurrentCulture,
                Resources.TraceStartOperation,
                Resources.OperationCollectLB,
                ManagerType.SoftwareLoadBalancer
                ),
                out ProcessTime);

            // 機器情報を取得
            List<Manager> manager = null;
            // The transaction only covers reading the manager list; each manager's own work opens
            // its own transactions.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                // マネージャ取得
                manager = GetManagers(tran, ManagerType.SoftwareLoadBalancer);
            }

            // 処理進捗率共有
            int change = manager.Count > 0 ? 100 / (manager.Count + 1) : 100;

            // 機器情報収集
            foreach (Manager mgr in manager)
            {
                // LBG情報収集
                CollectLoadBalancerGroupBase collectLbg = new CollectLoadBalancerGroupBase(mgr);
                // Progress grows by 100/(count+1) with integer division. With 3 managers each one
                // adds 25, and the value is then set to 100 after the loop. With 0 managers the
                // loop is skipped and progress goes straight to 100.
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
                Resources.OperationCollectLB,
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
            // message to event history at error level. No exception is thrown, so the caller's
            // loop goes on with the next manager.
            Logger.DebugLog(Utility.GetMethodName(), DLevel.ERROR, message);
            Logger.ExceptionLog(Utility.GetMethodName(), DLevel.ERROR, ex);
            NotifyMessage(EventHistoryLevel.Error, message);
        }

        #endregion

        #endregion
    }
}

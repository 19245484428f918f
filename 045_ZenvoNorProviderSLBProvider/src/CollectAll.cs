/*
 * Runs a full collection pass over every load balancer manager of type SlbSsh. The manager list is
 * read from the configuration database inside a transaction, and then each manager is handed to
 * its own CollectManager, which is invoked in turn. A failure in one manager is only reported as a
 * notification, so the loop moves on to the next manager. Progress rises by an equal step per
 * manager and is set to 100 at the end. The start and end trace logs share ProcessTime.
 */
namespace ZenvoNor.Provider.SLBProvider
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;

    /// <summary>
    /// 情報取集（全体）を実行するクラス。
    /// </summary>
    public class CollectAll : SLBOperationBase, ICollectAll
    {
        /// <summary>
        /// CollectAllオブジェクトを初期化する
        /// </summary>
        public CollectAll()
            : base(null)
        {
        }

        /// <summary>
        /// 内部オペレーションクラスのワーカー情報
        /// </summary>
        protected override void Worker()
        {
            // 開始ログを出力
            Logger.StartLog(
                Utility.GetMethodName(),
                string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceStartOperation,
                    Resources.OperationCollectAll,
                    ManagerType.SlbSsh),
                out ProcessTime);

            // ロードバランサマネージャのリストを取得
            List<Manager> managers = null;
            // The transaction only covers reading the manager list. It is disposed before any
            // collection starts.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                managers = this.GetManagers(tran, ManagerType.SlbSsh);
            }

            // 情報取集対象数 0 の場合を考慮
            int increaseValue = managers.Count > 0 ? 100 / (managers.Count + 1) : 100;

            // ロードバランサマネージャ単位の情報取集を実行
            foreach (Manager managerItem in managers)
            {
                // ロードバランサマネージャの情報取集を実行
                CollectManager collectCollectManager =
                    new CollectManager(managerItem);
                // Invoke runs the child operation to completion. Its failure is then read from the
                // Exception property rather than caught here.
                collectCollectManager.Invoke();
                // Unlike CollectManager, which escalates a child failure, this level only reports
                // it, so one failing manager does not stop the others.
                this.CheckOperationException(collectCollectManager.Exception);

                // The step is 100 / (count + 1) with integer division. With 3 managers it is 25,
                // so progress starting from 0 reads 25, 50 and 75, and the final call sets 100.
                // With 0 managers the step is 100, but the loop body never runs.
                this.SetProgressPercentage(Utility.GetMethodName(), this.ProgressPercentage + increaseValue);
            }

            // 進捗率は100%に設定、終了ログ出力
            SetProgressPercentage(Utility.GetMethodName(), 100);
            Logger.EndLog(
                Utility.GetMethodName(),
                string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceEndOperation,
                    Resources.OperationCollectAll,
                    ManagerType.SlbSsh),
                ProcessTime);
        }

        /// <summary>
        /// CollectManager実行結果の例外チェック処理
        /// 例外がある場合はそのメッセージを通知する。
        /// </summary>
        /// <param name="ex">CollectManager実行結果</param>
        private void CheckOperationException(Exception ex)
        {
            if (null == ex)
            {
                return;
            }

            // Only the exception's message is notified, at level ALL. The exception itself is not
            // rethrown.
            this.NotifyMessage(EventHistoryLevel.ALL, ex.Message);
        }
    }
}

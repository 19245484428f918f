/*
 * Collects the data of one load balancer manager. Worker takes OperationLockObject and runs
 * CollectSLBNetwork, which logs the start, sets progress, delegates the collection to
 * CollectLoadBalancerGroupBase for the same manager, and logs the end. A failure captured by that
 * child operation is passed to ThrowOperationException with a message carrying the manager's
 * parameter string and the child's message. CollectAll reads the outcome of this object from its
 * Exception property after Invoke.
 */
namespace ZenvoNor.Provider.SLBProvider
{
    using System;
    using System.Globalization;
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// 情報取集（ロードバランサマネージャ単位）を実行するクラス。
    /// </summary>
    public class CollectManager : SLBOperationBase, ICollectManager
    {
        /// <summary>
        /// CollectManagerオブジェクトを初期化する
        /// </summary>
        /// <param name="manager">取集対象ロードバランサマネージャ</param>
        public CollectManager(Manager manager)
            : base(manager)
        {
        }

        /// <summary>
        /// 操作者から見た情報取集対象ロードバランサマネージャを取得する
        /// </summary>
        public Manager TargetManager
        {
            get
            {
                // Exposes the Manager given to the constructor, which passes it on to the base
                // class.
                return this.Manager;
            }
        }

        /// <summary>
        /// 内部オペレーションクラスのワーカー情報
        /// </summary>
        protected override void Worker()
        {
            // The whole collection runs under OperationLockObject, so it is serialized with any
            // other code that locks the same object.
            lock (OperationLockObject)
            {
                CollectSLBNetwork();
            }
        }

        /// <summary>
        /// ロードバランサ取集
        /// </summary>
        private void CollectSLBNetwork()
        {
            // 開始ログを出力
            Logger.StartLog(
               Utility.GetMethodName(),
               string.Format(
                   CultureInfo.CurrentCulture,
                   Resources.TraceStartOperation,
                   Resources.OperationCollectManager,
                   this.GetParameterString(this.Manager)),
               out ProcessTime);
            
            // Progress goes from 25 straight to 50 with no work in between. Only the child
            // invocation below spans 50 to 100.
            SetProgressPercentage(Utility.GetMethodName(), 25);
            
            SetProgressPercentage(Utility.GetMethodName(), 50);
            CollectLoadBalancerGroupBase slb = new CollectLoadBalancerGroupBase(this.Manager);
            // The child works on the same Manager instance. Its failure is not caught here but
            // read from slb.Exception afterwards.
            slb.Invoke();
            // A null exception returns at once, so the 100% update and end log follow normally.
            this.CheckOperationException(slb.Exception);
            
            // 進捗率は100%に設定、終了ログ出力
            SetProgressPercentage(Utility.GetMethodName(), 100);
            Logger.EndLog(
                Utility.GetMethodName(),
                string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.TraceEndOperation,
                    Resources.OperationCollectManager,
                    this.GetParameterString(this.Manager)),
                ProcessTime);
        }

        /// <summary>
        /// キャプチャされた例外チェック処理
        /// nullでない場合、OperationExceptionをスローする。
        /// </summary>
        /// <param name="ex">キャプチャされた例外</param>
        private void CheckOperationException(Exception ex)
        {
            if (null == ex)
            {
                return;
            }

            // The message combines the operation name, the manager's parameter string and the
            // child's message. The original exception is passed along as the inner cause.
            this.ThrowOperationException(
                string.Format(
                CultureInfo.CurrentCulture,
                Resources.ErrorOperation,
                Resources.OperationCollectManager,
                this.GetParameterString(this.Manager),
                ex.Message),
                ex);
        }
    }
}

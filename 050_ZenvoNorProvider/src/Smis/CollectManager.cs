/*
 * Runs a storage collection as a child operation and makes its outcome this operation's outcome.
 * Worker builds a CollectStorage on the same Manager, calls CopyNotifiedEvents with this
 * operation, invokes it, then completes with the child's Canceled flag and Exception. A thread
 * abort counts as a cancellation, and other exceptions are rethrown through ParseException.
 */
using System;
using System.Threading;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.Smis
{
    /// <summary>ストレージからリソース正規化データを収集する操作です。</summary>
    public class CollectManager : SmisOperationBase, ICollectManager
    {
        /// <summary>インスタンスを初期化します</summary>
        /// <param name="manager">操作対象のリソースデータです</param>
        public CollectManager(Manager manager)
            : base(manager, true)
        {
        }

        /// <summary>操作の本体を実装します</summary>
        protected override void Worker()
        {
            try
            {
                SmisProviderLog.DebugLog(Name, DLevel.DEBUG, String.Format(Resources.TraceCollectManager, Resources.Start));

                // ストレージ収集操作を実行します。
                var oper = new CollectStorage(this.Manager);
                oper.CopyNotifiedEvents(this);
                oper.Invoke();

                // ここまでの処理に失敗していたら、そのまま失敗
                this.OperationCompleted(oper.Canceled, oper.Exception);

                SmisProviderLog.DebugLog(Name, DLevel.DEBUG, String.Format(Resources.TraceCollectManager, Resources.End));
            }
            catch (ThreadAbortException)
            {
                SmisProviderLog.DebugLog(Name, DLevel.DEBUG, String.Format(Resources.TraceOperationCanceled, this.Name));
                // An abort is reported as a cancellation with no exception, not as a failure.
                this.OperationCompleted(true, null);
            }
            catch (Exception ex)
            {
                throw ParseException(this.Name, ex);
            }
        }
    }
}

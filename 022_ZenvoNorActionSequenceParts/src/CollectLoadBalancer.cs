/*
 * Collects information on every load balancer through a collector object owned by this part, with
 * no parameters and no lock. Invoke hooks the collector's progress and message events, starts the
 * collection and turns a cancel flag into a cancel exception. Cancel passes the request on to the
 * collector so a running collection can stop, and Dispose releases the collector.
 */
using System;
using System.Globalization;
using ZenvoNor.InformationCollect;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// ロードバランサ情報収集用の制御クラスです。
    /// </summary>
    [Serializable, Accessible]
    public class CollectLoadBalancer : PartBase, IDisposable
    {
        /// <summary>
        /// Created together with the part and released only by Dispose(true); Cancel and the
        /// progress handler both read it.
        /// </summary>
        InformationCollectors collectObj = new InformationCollectors();

        /// <summary>
        /// 新しく作られたCollectLoadBalancerを初期化します。
        /// </summary>
        public CollectLoadBalancer()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.CollectLoadBalancer_PartsDescription;

            // 各ターゲットのイベントの遷移を検討する
            EventStart = 3032;
            // IDs 3032 to 3035 follow directly after the block used by the group collection part.
            EventEnd = 3033;
            EventCancel = 3034;
            EventError = 3035;
        }

        /// <summary>
        /// Disposeメソッド (IDisposable)
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
               {
                   this.collectObj.Dispose();

                   GC.SuppressFinalize(this);
               }
        }
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 処理を実行します。
        /// </summary>
        public override void Invoke()
        {
            try
            {
                collectObj.ProgressChanged += new System.EventHandler(ProgressChanged);
                collectObj.MessageNotified += new EventHandler<MessageEventArgs>(MessageNotified);
                // IsCanceled is read only after this call returns, so a cancel requested during
                // the run is reported as a cancel exception at that point.
                collectObj.CollectAllLoadBalancer();

                if (collectObj.IsCanceled)
                {
                    //キャンセルが検出された場合、キャンセル例外発生
                    ThrowCancelException();
                }
            }
            catch (Exception e)
            {
                // Errors, a cancel included, are logged and then rethrown unchanged to the
                // sequence.
                Logger(DLevel.Error, string.Format(CultureInfo.InvariantCulture, "Failed to collect load balancer information. Detail : {0}", e.Message)); 
                throw;
            }

        }
        /// <summary>
        /// PartBase.Cancelをオーバーライド
        /// </summary>
        public override void Cancel()
        {
            // The base cancel runs first, then the collector is told to stop its own work.
            base.Cancel();

            if (collectObj != null)
            {
                collectObj.Cancel();
            }
        }

        private void ProgressChanged(object source, System.EventArgs args)
        {
            // Copies the collector's overall progress into this part's Progress each time the
            // collector raises its event.
            Logger(DLevel.Trace, "ProgressChanged[{0}]", collectObj.TotalProgress);
            this.Progress = collectObj.TotalProgress;
        }

    }
}

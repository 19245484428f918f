/*
 * Collects information on all switches through a collector object owned by this part, with no
 * parameters and no lock. Invoke hooks the collector's progress and message events, runs the
 * collection and turns a cancel flag into a cancel exception. Cancel forwards to the collector so
 * a running collection can stop, and Dispose releases it.
 */
using System;
using System.Globalization;

using ZenvoNor.InformationCollect;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// スイッチ情報収集用の制御クラスです。
    /// </summary>
    [Serializable, Accessible]
    public class CollectSwitch : PartBase, IDisposable
    {
        /// <summary>
        /// Created with the part and released only through Dispose(true).
        /// </summary>
        InformationCollectors collectObj = new InformationCollectors();

        /// <summary>
        /// 新しく作られたCollectSwitchを初期化します。
        /// </summary>
        public CollectSwitch()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.CollectSwitch_PartsDescription;

            // 各ターゲットのイベントの遷移を検討する
            EventStart = 3048;
            // This part uses IDs 3048 to 3051, the last block of the collection parts here.
            EventEnd = 3049;
            EventCancel = 3050;
            EventError = 3051;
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
                // IsCanceled is checked only after this returns, so a cancel requested during the
                // run surfaces at that point as a cancel exception.
                collectObj.CollectAllSwitch();

                if (collectObj.IsCanceled)
                {
                    //キャンセルが検出された場合、キャンセル例外発生
                    ThrowCancelException();
                }
            }
            catch (Exception e)
            {
                // Logs every failure from the try block at Error level, then rethrows with throw;,
                // keeping the stack trace.
                Logger(DLevel.Error, string.Format(CultureInfo.InvariantCulture, "Failed to collect switch information. Detail : {0}", e.Message)); 
                throw;
            }

        }
        /// <summary>
        /// PartBase.Cancelをオーバーライド
        /// </summary>
        public override void Cancel()
        {
            // Runs the base cancel before telling the collector to stop.
            base.Cancel();

            if (collectObj != null)
            {
                collectObj.Cancel();
            }
        }

        private void ProgressChanged(object source, System.EventArgs args)
        {
            // Copies the collector's total progress into this part each time it changes.
            Logger(DLevel.Trace, "ProgressChanged[{0}]", collectObj.TotalProgress);
            this.Progress = collectObj.TotalProgress;
        }
    }
}

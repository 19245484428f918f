/*
 * Collects software information for one scenario type given as the only parameter. Invoke reads
 * that value, hooks the progress and message events of a collector owned by the part and runs the
 * software collection. It reports a cancel flag as a cancel exception and logs and rethrows any
 * failure. Nothing is read from the database, no return value is set and no lock is requested.
 * Cancel forwards to the collector and Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.InformationCollect;
using ZenvoNor.Model;


namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// シナリオ情報収集用の制御クラスです。
    /// </summary>
    [Serializable, Accessible]
    public class CollectScenario : PartBase, IDisposable
    {
        /// <summary>
        /// Key for the scenario type parameter in the description table and the key list.
        /// </summary>
        private const string SCENARIO_TYPE = "scenarioType";

        /// <summary>
        /// Owned by the part from construction until Dispose(true).
        /// </summary>
        InformationCollectors collectObj = new InformationCollectors();

        /// <summary>
        /// 新しく作られたCollectScenarioを初期化します。
        /// </summary>
        public CollectScenario()
        {
            PartsDescription =  ZenvoNor.ActionSequence.Resource.CollectScenario_PartsDescription;

            PartsParamsDescription.Add(SCENARIO_TYPE, new ParamsDescription(ZenvoNor.ActionSequence.Resource.CollectScenario_ParamDescription_ScenarioType));

            ParamKeyList.Add(new KeyValuePair<string, Type>(SCENARIO_TYPE, typeof(ScenarioType)));

            // 各ターゲットのイベントの遷移を検討する
            EventStart = 3040;
            // This part uses IDs 3040 to 3043.
            EventEnd = 3041;
            EventCancel = 3042;
            EventError = 3043;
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
        /// <summary>
        /// Dispose (IDisposable)
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// 処理を実行します。
        /// </summary>
        public override void Invoke()
        {
            // A direct cast rather than an as-cast: a null entry makes this unboxing throw,
            // outside the try block, so the error log below does not record it.
            ScenarioType scenario = (ScenarioType)PartsParams[SCENARIO_TYPE];


            try
            {
                collectObj.ProgressChanged += new System.EventHandler(ProgressChanged);
                collectObj.MessageNotified += new EventHandler<MessageEventArgs>(MessageNotified);
                // The scenario type goes straight to the software collection without being checked
                // here.
                collectObj.CollectSoftware(scenario);

                if (collectObj.IsCanceled)
                {
                    //キャンセルが検出された場合、キャンセル例外発生
                    ThrowCancelException();
                }
            }
            catch (Exception e)
            {
                // Every exception from the try block, cancel included, is logged and rethrown
                // unchanged.
                Logger(DLevel.Error, string.Format(CultureInfo.InvariantCulture, "Failed to collect software information. Detail : {0}", e.Message));
                throw;
            }

        }
        /// <summary>
        /// PartBase.Cancelをオーバーライド
        /// </summary>
        public override void Cancel()
        {
            // Base state is cancelled first, then the running collection.
            base.Cancel();

            if (collectObj != null)
            {
                collectObj.Cancel();
            }
        }
        private void ProgressChanged(object source, System.EventArgs args)
        {
            // Keeps this part's Progress equal to the collector's total progress.
            Logger(DLevel.Trace, "ProgressChanged[{0}]", collectObj.TotalProgress);
            this.Progress = collectObj.TotalProgress;
        }
    }
}

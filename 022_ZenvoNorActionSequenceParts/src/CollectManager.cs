/*
 * Collects information about one management server. The constructor declares a single Manager
 * parameter and a write lock on it. Invoke requires that parameter and rereads the manager from
 * the database by its identifier. It publishes that record as the return value and passes it to a
 * collector owned by the part, whose progress and message events are forwarded. A cancel flag left
 * on the collector becomes a cancel exception; Cancel forwards to the collector and Dispose
 * releases it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.InformationCollect;

using static ZenvoNor.ActionSequence.ASLockManager;
namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 管理サーバ情報収集用の制御クラスです。
    /// </summary>
    [Serializable, Accessible]
    public class CollectManager : PartBase, IDisposable
    {
        /// <summary>
        /// One key for the parameter, its description, the key list, the lock and the return value.
        /// </summary>
        private const string MANAGER = "Manager";

        /// <summary>
        /// One collector per part instance, built with the part and released through Dispose(true).
        /// </summary>
        InformationCollectors collectObj = new InformationCollectors();

        /// <summary>
        /// 新しく作られたCollectManagerを初期化します。
        /// </summary>
        public CollectManager()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.CollectManager_PartsDescription;

            PartsParamsDescription.Add(MANAGER, new ParamsDescription(ZenvoNor.ActionSequence.Resource.CollectManager_ParamDescription_Manager));

            ParamKeyList.Add(new KeyValuePair<string, Type>(MANAGER, typeof(Manager)));

            // 各ターゲットのイベントの遷移を検討する
            EventStart = 3036;
            // This part uses IDs 3036 to 3039, the block after the load balancer part.
            EventEnd = 3037;
            EventCancel = 3038;
            EventError = 3039;

            // Write lock on the manager passed as the parameter, held while the part runs.
            this.LockTarget.AddLockTargetKey(MANAGER, ASLockManager.LockAction.Write, false);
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
            //必要なパラメータが渡されていなければ、不正な引数の例外
            Manager managerParam = PartsParams[MANAGER] as Manager;
            // A value of another type also ends up here, since the as-cast then yields null.
            if (null == managerParam)
            {
                ThrowArgumentNullException(MANAGER);
            }

            //Database上から読み込んでくる
            Manager manager = ZenvoNor.DataAccess.Manager.Read(managerParam.Identifier);
            // Only the identifier of the parameter is used; the stored record may differ from it
            // and is what gets collected.
            if (manager == null)
            {
                ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, MANAGER);
            }

            //戻り値に格納。
            SetReturnValue(MANAGER, manager);

            try
            {
                collectObj.ProgressChanged += new System.EventHandler(ProgressChanged);
                collectObj.MessageNotified += new EventHandler<MessageEventArgs>(MessageNotified);
                // Unlike the group part, the collector here gets the record read from the
                // database, not the parameter object.
                collectObj.CollectManager(manager);

                if (collectObj.IsCanceled)
                {
                    //キャンセルが検出された場合、キャンセル例外発生
                    ThrowCancelException();
                }
            }
            catch (Exception e)
            {
                // Logs at Error level and rethrows with throw;, keeping the stack trace for the
                // sequence.
                Logger(DLevel.Error, string.Format(CultureInfo.InvariantCulture, "Failed to collect manager information. Detail : {0}", e.Message));
                throw;
            }

        }
        /// <summary>
        /// PartBase.Cancelをオーバーライド
        /// </summary>
        public override void Cancel()
        {
            // Base cancel first, then the collector, which is checked for null before use.
            base.Cancel();

            if (collectObj != null)
            {
                collectObj.Cancel();
            }
        }
        private void ProgressChanged(object source, System.EventArgs args)
        {
            // Forwards the collector's total progress to this part on every progress event.
            Logger(DLevel.Trace, "ProgressChanged[{0}]", collectObj.TotalProgress);
            this.Progress = collectObj.TotalProgress;
        }

    }
}

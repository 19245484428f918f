/*
 * Collects information for one physical group as a step in an action sequence. The constructor
 * declares three parameters (the group, the target request and the priority) with their expected
 * types, and a write lock on the group key. Invoke binds the base collector to the job and checks
 * the async job state. It then rereads the group from the database, publishes it as the return
 * value and runs the collection, turning a cancel flag left on the collector into a cancel
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.Model;
using static ZenvoNor.ActionSequence.ASLockManager;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// グループ情報収集用の制御クラスです。
    /// </summary>
    [Serializable, Accessible]
    public class CollectGroup : InformationCollectPartsBase
    {
        /// <summary>
        /// One key string shared by the parameter lookup, the description, the key list, the lock
        /// target and the return value, so all of them must use the same text.
        /// </summary>
        private const string GROUP = "Group";
        /// <summary>
        /// パーツパラメータのGroupを返します。
        /// </summary>
        protected PhysicalGroup ParamOfGroup
        {
            // The as-cast gives null when the stored value is not a PhysicalGroup, and Invoke
            // reads Identifier from the result directly.
            get { return PartsParams[GROUP] as PhysicalGroup; }
        }

        /// <summary>
        /// 新しく作られたCollectGroupを初期化します。
        /// </summary>
        public CollectGroup()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.CollectGroup_PartsDescription;

            PartsParamsDescription.Add(GROUP, new ParamsDescription(ZenvoNor.ActionSequence.Resource.CollectGroup_ParamDescription_Group));
            PartsParamsDescription.Add(COLLECTTARGETREQUEST, new ParamsDescription(ZenvoNor.ActionSequence.Resource.CollectCommon_ParamDescription_CollectTargetRequest));
            PartsParamsDescription.Add(COLLECTPRIORITY, new ParamsDescription(ZenvoNor.ActionSequence.Resource.CollectCommon_ParamDescription_Priority));

            ParamKeyList.Add(new KeyValuePair<string, Type>(GROUP, typeof(PhysicalGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(COLLECTTARGETREQUEST, typeof(CollectTargetMap)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(COLLECTPRIORITY, typeof(CollectPriority)));

            // Requests a write lock on whatever object is passed under the group key while the
            // part runs.
            this.LockTarget.AddLockTargetKey(GROUP, ASLockManager.LockAction.Write, false);

            // Start, end, cancel and error use four consecutive IDs, 3028 to 3031; the other
            // collection parts here take the following blocks of four, so the ranges do not
            // overlap.
            EventStart = 3028;
            EventEnd = 3029;
            EventCancel = 3030;
            EventError = 3031;
        }

        /// <summary>
        /// 処理を実行します。
        /// </summary>
        public override void Invoke()
        {
            Logger(DLevel.Debug, string.Format(CultureInfo.InvariantCulture, "Start CollectGroup.Invoke()!"));

            //JOＢオブジェクトを指定して情報収集の初期化を行います。
            CollectObj.JobId = JobId;

            //非同期処理の制御情報をチェックする
            CheckAsyncJob();

            //Database上から読み込んでくる
            PhysicalGroup group = ZenvoNor.DataAccess.PhysicalGroup.Read(this.ParamOfGroup.Identifier);
            if (group == null)
            {
                ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, GROUP);
            }

            //戻り値に格納。
            SetReturnValue(GROUP, group);

            //情報取得処理をCall
            try
            {
                Logger(DLevel.Debug, "Collectgroup target's name = {0}", group.Name);
                // The collector receives the parameter object together with the target request and
                // priority from the base class; the database copy read above is used only for the
                // return value and the log line.
                CollectObj.CollectGroup(
                    this.ParamOfGroup,
                    this.ParamOfCollectTargetRequest,
                    this.ParamOfPriority
                    );

                if (true == CollectObj.IsCanceled)
                {
                    //キャンセルが検出された場合、キャンセル例外発生
                    ThrowCancelException();
                }

            }
            catch (Exception e)
            {
                // Every exception from the try block, the cancel path included, is logged at Error
                // level and rethrown with throw;, which keeps the original stack trace.
                Logger(DLevel.Error, "Failed to collect group information. Detail : {0}", e.Message);
                throw;
            }


            Logger(DLevel.Debug, string.Format(CultureInfo.InvariantCulture, "End CollectGroup.Invoke()!"));

            return;
        }

    
    }
}

/*
 * Runs another registered action sequence as a part of the current job, passing it a list of
 * parameters and returning their values afterwards. Lock checks the name and parameter count,
 * builds an ActionOrder, and creates a child Job that shares the parent job's id and resource
 * events, with the parent read from the call context. It then runs the child job to its
 * first-stage result. Invoke continues that same child job, copies the frame's parameter values
 * back as the "paramlist" return value, and rethrows any exception the frame recorded. The child
 * frame's progress and description events are forwarded into this part's own Progress and status
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;

using ZenvoNor.Core;

namespace ZenvoNor.ActionSequence.Parts
{
    internal class CallActionSequence : PartBase
    {
        /// <summary>
        /// Child job created by Lock and reused by Invoke and Cancel; it stays null until Lock
        /// reaches job creation.
        /// </summary>
        private Job job;
        /// <summary>
        /// Job read from the call context slot "Job" during Lock; the child job takes its id and
        /// resource events.
        /// </summary>
        private Job parentJob;

        #region ActionSequence クラスの新しいインスタンスを初期化します。
        /// <summary>
        /// ActionSequence クラスの新しいインスタンスを初期化するします。
        /// </summary>
        public CallActionSequence()
        {
            // Parts説明文
            PartsDescription = Resource.CallActionSequence_PartsDescription;
            // パラメータの説明を追加.
            PartsParamsDescription.Add("asname", new ParamsDescription(Resource.CallActionSequence_ParamDescription_AsName));
            PartsParamsDescription.Add("paramlist", new ParamsDescription(Resource.CallActionSequence_ParamDescription_ParamList));
            ParamKeyList.Add(new KeyValuePair<string, Type>("asname", typeof(string)));
            // Both keys are registered here, and Lock reads them from PartsParams under the same
            // names.
            ParamKeyList.Add(new KeyValuePair<string, Type>("paramlist", typeof(object[])));
        }
        #endregion

        public override void Lock()
        {
            // 基本クラスのLockを呼ぶ
            base.Lock();

            // A missing or empty name fails here, before the name lookup.
            string methodNamae = PartsParams["asname"] as string;
            if (string.IsNullOrEmpty(methodNamae))
            {
                ThrowArgumentNullException("asname");
            }

            // メソッド名の存在確認
            List<string> methodList = new List<string>();
            methodList.AddRange(ActionOrder.MethodList);

            // Only names listed in ActionOrder.MethodList can be called; any other name throws
            // with that name.
            if (!methodList.Contains(methodNamae))
            {
                ThrowArgumentException("asname", methodNamae);
            }

            // メソッドパラメータの存在確認
            object[] parameters = PartsParams["paramlist"] as object[];
            if (parameters == null)
            {
                ThrowArgumentNullException("paramlist");
            }

            // パラメータ要素数確認
            DescriptionAttribute attribute = ActionOrder.GetMethodAttribute(methodNamae);
            // The count must match the target's declared parameter names exactly, e.g. a target
            // with two names needs a two-element paramlist.
            if (parameters.Length != attribute.ParameterNameList.Count)
            {
                ThrowArgumentException("paramlist");
            }

            // アクションパラメータリストの作成
            List<ActionParameter> actionParametersList = new List<ActionParameter>();
            int index = 0;
            foreach (var param in parameters)
            {
                // Each value gets its position and the name at the same position, so paramlist[0]
                // pairs with ParameterNameList[0]; all values are typed as Object.
                actionParametersList.Add(new ActionParameter(index, attribute.ParameterNameList[index], ActionParameterType.Object, param));
                index++;
            }

            // アクションオーダーの作成
            ActionOrder ao = new ActionOrder(Guid.Empty, 0,
                                                methodNamae,
                                                PolicyActionType.ActionSequence,
                                                PolicyActionCondition.None.ToString(),

                                                actionParametersList.ToArray()
                                                );

            // ジョブ作成
            List<EventBase> eventlist = new List<EventBase>();

            // 親ジョブ、イベントリストを取得する
            parentJob = CallContext.GetData("Job") as Job;
            // The child job gets a copy of the parent's resource events list.
            eventlist.AddRange(parentJob.ResourceEvents);

            job = new Job(eventlist.ToArray(), ao);
            // The child reuses the parent's job id and is flagged as called from a part.
            job.JobId = parentJob.JobId;
            job.IsCalledParts = true;
            ActionFrame frame = job.GetActionFrame()[0];
            // Only the first frame is used here and in Invoke and Cancel; it takes this part's
            // JobId.
            frame.JobId = this.JobId;

            // 進捗イベント登録
            frame.UpdateProgressFromCallActionSequence += UpdateProgress;
            // 状態説明文イベント登録(単一レベル)
            frame.DescriptionChangedFromCallActionSequence += DescriptionChanged;
            // 状態説明文イベント登録(レベル付き)
            frame.DescriptionWithLevelChangedFromCallActionSequence += DescriptionWithLevelChanged;

            // パーツ内でjobを開始する
            job.DoJob(Job.ExecutionMode.Return1stStageResult);

            // 指定された動作が例外だった場合
            if (frame.HappenedException != null)
            {
                // Only the exact CancelActionException type is logged as a cancel, while every
                // other exception is logged as a failure; both are rethrown.
                if (frame.HappenedException.GetType() == typeof(CancelActionException))
                {
                    Logger(DLevel.INFO, "{0}.Lock() is Canceled.", frame.Action.Description);
                }
                else
                {
                    Logger(DLevel.INFO, "{0}.Lock() is Failed.", frame.Action.Description);
                }
                throw frame.HappenedException;
            }
            Logger(DLevel.INFO, "{0}.Lock() is Success.", frame.Action.Description);
        }

        public override void Invoke()
        {
            // 親パーツ以下の処理が完了するまで待つ
            try
            {
                // job開始
                job.Continue(true);

                // After Continue returns, the first frame's parameters hold the values left by the
                // called sequence.
                ActionFrame frame = job.GetActionFrame()[0];

                // 戻り値をセット
                int i = 0;
                // Values are copied in the frame's parameter order, so the returned array lines up
                // with the paramlist given to Lock.
                object[] retParam = new object[frame.Parameters.Count];
                foreach (var param in frame.Parameters)
                {
                    retParam[i++] = param.Value;
                }
                // The return value is set before the exception check, so it is stored even when
                // Invoke throws.
                SetReturnValue("paramlist", retParam);

                // 状態結果が例外だった場合
                if (frame.HappenedException != null)
                {
                    if (frame.HappenedException.GetType() == typeof(CancelActionException))
                    {
                        Logger(DLevel.INFO, "{0}.Invoke() is Canceled.", frame.Action.Description);
                    }
                    else
                    {
                        Logger(DLevel.INFO, "{0}.Invoke() is Failed.", frame.Action.Description);
                    }
                    throw frame.HappenedException;
                }
                Logger(DLevel.INFO, "{0}.Invoke() is Success.", frame.Action.Description);
            }
            finally
            {
                // This runs even when Invoke throws; a frame progress of 100 is reported as 99,
                // while a value such as 40 stays 40.
                Progress = job.GetActionFrame()[0].Progress == 100 ? 99 : job.GetActionFrame()[0].Progress;
            }
        }


        public override void Cancel()
        {
            base.Cancel();

            // キャンセルを試みます。
            if (job == null)
            {
                // Lock was not run, or stopped before creating the job, so there is nothing to
                // cancel.
                return;
            }
            ActionFrame frame = job.GetActionFrame()[0];
            if (frame == null)
            {
                return;
            }
            // job.Cancel()ではなく、
            // frame.CancelAction()を呼びます。

            if (frame.Started && !frame.Resulted && !frame.Canceled)
            {
                // Cancels only a frame that has started and has neither a result nor a cancel yet.
                frame.CancelAction();
            }


            // アクションがロックされている場合で予約のキャンセルがある場合のみ処理を実行
            if (frame.IsLocked && job.SuspendTime != DateTime.MinValue)
            {
                // Unlocks only a locked frame whose job has a suspend time other than
                // DateTime.MinValue.
                frame.Unlock();
            }
        }

        #region event function

        /// <summary>
        /// 進捗イベント
        /// </summary>
        private void UpdateProgress(object sender, EventArgs args)
        {
            ActionSequenceExecution execution = sender as ActionSequenceExecution;
            if (execution != null)
            {
                // Senders that are not an ActionSequenceExecution are ignored.
                Progress = execution.TotalProgress;
            }
        }
        /// <summary>
        /// 状態説明文更新イベント(パーツ説明備考:単一レベル)
        /// </summary>
        private void DescriptionChanged(object sender, EventArgs args)
        {
            ActionSequenceExecution execution = sender as ActionSequenceExecution;
            if (execution != null)
            {
                this.StatusDescription = execution.Description;
            }
        }

        /// <summary>
        /// 状態説明文更新
        /// </summary>
        private void DescriptionWithLevelChanged(object sender, EventArgs args)
        {
            MessageEventArgs msgArgs = args as MessageEventArgs;
            if (msgArgs != null)
            {
                // Only MessageEventArgs are forwarded, together with the original sender.
                StatusDescriptionWithLevel(sender, msgArgs);
            }
        }
        #endregion
    }
}

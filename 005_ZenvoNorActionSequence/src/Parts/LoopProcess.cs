/*
 * Runs a named action sequence several times in parallel as a child job of the job in the call
 * context, then waits for every run and reports how many failed or were canceled. Lock checks the
 * parameters, builds one ActionOrder per loop pass, creates the child job and runs its lock stage.
 * That stage runs either by hand for a Provision request or through DoJob, and it records failed
 * runs in errorList and canceled runs in skipList. Invoke then resumes the job, polls its frames
 * once a second until all are classified, and returns or throws the totals. Cancel stops started
 * frames, and SetStatus marks a failed run's machine InstallFailed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.Remoting.Messaging;

using ZenvoNor.Core;

using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

namespace ZenvoNor.ActionSequence.Parts
{
	internal class LoopProcess : PartBase
	{
		/// <summary>
		/// Child job built by Lock; stays null when Lock returns early for a zero count, which
		/// Invoke and Cancel check for.
		/// </summary>
		private Job job;
		/// <summary>
		/// Job taken from the call context in Lock; it supplies resource events, the job id and
		/// child job ids, and is put back into the context after DoJob.
		/// </summary>
		private Job parentJob;
		/// <summary>
		/// Number of loop passes, used as the denominator of Progress in Invoke.
		/// </summary>
		private int actionCount;
		/// <summary>
		/// Child job ids of frames canceled during Lock; Invoke counts them as cancels and skips
		/// them when polling.
		/// </summary>
		private List<String> skipList = new List<String>();
		/// <summary>
		/// Child job ids of frames that failed during Lock; Invoke counts them as errors and skips
		/// them when polling.
		/// </summary>
		private List<String> errorList = new List<string>();

		/// <summary>
		/// Registers parameter descriptions and the expected key types; ReplaceParameterName is
		/// accepted as a key but gets no description entry.
		/// </summary>
		public LoopProcess() : base()
		{
			this.PartsDescription = Resource.CallActionSequence_PartsDescription;

            this.PartsParamsDescription.Add("asname", new ParamsDescription(Resource.CallActionSequence_ParamDescription_AsName));
            this.PartsParamsDescription.Add("paramlist", new ParamsDescription(Resource.CallActionSequence_ParamDescription_ParamList));
			this.PartsParamsDescription.Add("loopcondition", new ParamsDescription(Resource.LoopProcess_LoopCondition));
            this.PartsParamsDescription.Add("threadCountLimit", new ParamsDescription(Resource.LoopProcess_ThreadCountLimit));
            this.PartsParamsDescription.Add("isThrowException", new ParamsDescription(Resource.LoopProcess_IsThrowException));
            this.PartsParamsDescription.Add("ErrorCount", new ParamsDescription(Resource.LoopProcess_ErrorCount));
            this.PartsParamsDescription.Add("CancelCount", new ParamsDescription(Resource.LoopProcess_CancelCount));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>("asname", typeof(string)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("paramlist", typeof(object[])));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>("loopcondition", typeof(object)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("threadCountLimit", typeof(int)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("ReplaceParameterName", typeof(string)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("isThrowException", typeof(bool)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("ErrorCount", typeof(int))); 
            this.ParamKeyList.Add(new KeyValuePair<string, Type>("CancelCount", typeof(int))); 
		}

		/// <summary>
		/// Validates parameters, expands the loop into one action order per pass and performs the
		/// child job's lock stage; on return, job is either null, locked, or the method has thrown.
		/// </summary>
		public override void Lock()
		{
            base.Lock();

            string asname = this.PartsParams["asname"] as string;
            if (String.IsNullOrEmpty(asname))
            {
                base.ThrowArgumentNullException("asname");
            }

            List<string> actionList = new List<string>();
            // asname must be one of the methods ActionOrder knows, or an ArgumentException is
            // raised.
            actionList.AddRange(ActionOrder.MethodList);
            if (actionList.Contains(asname) == false)
            {
                base.ThrowArgumentException("asname", asname);
            }

            object[] paramlist = this.PartsParams["paramlist"] as object[];
            if (paramlist == null)
            {
                base.ThrowArgumentNullException("paramlist");
            }

            object loopcondition = this.PartsParams["loopcondition"];

            int threadCountLimit = 0;
            if (this.PartsParams.ContainsKey("threadCountLimit") == true)
            {
                threadCountLimit = (int)this.PartsParams["threadCountLimit"];
            }

            string ReplaceParameterName = string.Empty;
            if (this.PartsParams.ContainsKey("ReplaceParameterName") == true)
            {
                ReplaceParameterName = this.PartsParams["ReplaceParameterName"] as string;
            }

            this.parentJob = CallContext.GetData("Job") as Job;
            DescriptionAttribute param = ActionOrder.GetMethodAttribute(asname);

            // Values are matched to the target sequence's parameter names by position, so the
            // counts must agree; for example, 2 names and 3 values is rejected.
            if (paramlist.Length != param.ParameterNameList.Count)
            {
                base.ThrowArgumentException("paramlist");
            }

            List<ActionParameter> param2 = new List<ActionParameter>();
            int i = 0;
            foreach (object item in paramlist)
            {
                param2.Add(new ActionParameter(i, param.ParameterNameList[i], ActionParameterType.Object, item));
                i++;
            }

            List<ActionOrder> actionOrderList = new List<ActionOrder>();

            // An array loop condition gives one pass per element, and an int gives that many
            // passes, each with identical parameters.
            Type loopConditionType = loopcondition.GetType();
            int count;
            object[] paramArray = null;
            if (loopConditionType.IsArray == true)
            {
                paramArray = loopcondition as object[];
                count = paramArray.Length;
            }
            else
            {
                count = (int)loopcondition;
            }

            // A zero or negative count ends Lock with only a warning and no job, so Invoke later
            // reports that no action is running.
            if (count <= 0)
            {
                base.Logger(DLevel.WARNING, "Not execute action, because loopCondition is zero.");
                return;
            }

            for (int index = 0; index < count; index++)
            {
                if (loopConditionType.IsArray == true)
                {
                    // For an array condition, the parameter whose Subindex equals
                    // ReplaceParameterName is swapped for the current element; e.g. with {A, B, C}
                    // the three orders get A, B and C in that slot.
                    for (int item = 0; item < param2.Count; item++)
                    {
                        ActionParameter tmp = param2[item];
                        if (tmp.Subindex == ReplaceParameterName)
                        {
                            // The slot is replaced with a new ActionParameter instead of being
                            // changed in place, and ToArray below copies the list, so earlier
                            // orders keep their own element.
                            param2[item] = new ActionParameter(item, param.ParameterNameList[item], ActionParameterType.Object, paramArray[index]);
                        }
                    }
                }

                ActionOrder actionOrder = new ActionOrder(Guid.Empty, index, asname, PolicyActionType.ActionSequence, PolicyActionCondition.Parallel.ToString()
, param2.ToArray());
                actionOrderList.Add(actionOrder);
            }

            // Example: 4 orders give actionCount 4, so 3 classified frames later show Progress 75.
            this.actionCount = actionOrderList.Count;

            // 実行するジョブを作成する
            List<EventBase> eventList = new List<EventBase>();
            // The child job shares the parent's resource events and job id, so its runs belong to
            // the same parent job.
            eventList.AddRange(parentJob.ResourceEvents);
            this.job = new Job(eventList.ToArray(), actionOrderList.ToArray());
            this.job.JobId = parentJob.JobId;
            this.job.IsCalledParts = true;

            // Only a positive limit overrides the job's thread count; 0 or an absent key keeps the
            // job's own setting.
            if (threadCountLimit > 0)
            {
                this.job.ThreadCountLimit = threadCountLimit;
            }

            // Each frame gets its own child job id from the parent; these ids are the keys used by
            // skipList, errorList and Invoke's checkStatusList.
            foreach (var item in this.job.GetActionFrame())
            {
                //　親アクションの子アクションとする
                item.JobId = parentJob.AssignChildJobId(asname, param.ActionSequenceDescription);
            }

            // 中断再開ジョブの場合は、
            // Job.Lock()できない為、ロックの処理を手動にて行う。
            if (parentJob.RequestStatus == RequestType.Provision)
            {
                // Each frame is locked one at a time; a frame that throws and has a first-stage
                // exception is unlocked, logged as canceled or failed, and marked started and
                // resulted so Invoke counts it as finished.
                foreach (var item in job.GetActionFrame())
                {
                    try
                    {
                        item.Started = true;
                        item.Lock(item.JobId);
                        this.job.IsLocked = true;
                    }
                    catch
                    {
                        // A frame that throws without a recorded first-stage exception is not
                        // classified here and is left to Invoke's polling.
                        if (item.HappenedExceptionFrom1stStage != null)
                        {
                            item.Unlock();

                            if (item.HappenedExceptionFrom1stStage.GetType() ==
                                typeof(CancelActionException))
                            {
                                this.Logger(DLevel.WARNING, "{0}.Lock() is Canceled. [{1}]",
                                    item.Action.Description, item.JobId);
                                ManagementLog.ActionFailureLog(EventHistoryLevel.EventHistory,
                                    item.JobId, "Canceled");
                                skipList.Add(item.JobId);
                            }
                            else
                            {
                                this.Logger(DLevel.WARNING, "{0}.Lock() is Failed. [{1}]",
                                    item.Action.Description, item.JobId);
                                ManagementLog.ActionExceptionLog(EventHistoryLevel.EventHistory, item.JobId,
                                    item.HappenedExceptionFrom1stStage);
                                errorList.Add(item.JobId);
                            }
                            item.Started = true;
                            item.Resulted = true;
                            this.SetStatus(item.Parameters);
                            continue;
                        }
                    }
                }

                // The Provision path returns before the try block, so it neither calls DoJob nor
                // runs the finally that restores the call context.
                return;
            }

            try
            {
                // Runs only the first stage of the child job; a failure in any frame lands in the
                // catch, which classifies every frame in array order.
                this.job.DoJob(Job.ExecutionMode.Return1stStageResult);
            }
            catch
            {
                bool isOccurredError = false;
                bool isOccurredCancel = false;
                /* エラーが発生した場合、 */
                foreach (var item in job.GetActionFrame())
                {
                    // A frame with a first-stage exception is unlocked, recorded as a cancel or an
                    // error, and its machine status is reset through SetStatus.
                    if (item.HappenedExceptionFrom1stStage != null)
                    {
                        // 参照を破棄する
                        item.Unlock();

                        if (item.HappenedExceptionFrom1stStage.GetType() ==
                            typeof(CancelActionException))
                        {
                            this.Logger(DLevel.WARNING, "{0}.Lock() is Canceled. [{1}]",
                                item.Action.Description, item.JobId);
                            ManagementLog.ActionFailureLog(EventHistoryLevel.EventHistory,
                                item.JobId, "Canceled");
                            skipList.Add(item.JobId);
                        }
                        else
                        {
                            this.Logger(DLevel.WARNING, "{0}.Lock() is Failed. [{1}]",
                                item.Action.Description, item.JobId);
                            ManagementLog.ActionExceptionLog(EventHistoryLevel.EventHistory, item.JobId,
                                item.HappenedExceptionFrom1stStage);
                            errorList.Add(item.JobId);
                        }
                        item.Started = true;
                        item.Resulted = true;
                        isOccurredError = true;

                        this.SetStatus(item.Parameters);
                    }
                    else
                    {
                        // A clean frame that comes after a failed one is canceled too. A clean
                        // frame before any failure sets isOccurredCancel instead, and that decides
                        // the outcome below.
                        if (isOccurredError == true)
                        {
                            item.Unlock();

                            this.Logger(DLevel.WARNING,
                                "Because there was an error with other actions, this action[{0}] canceled it. [{1}]",
                                 item.Action.Description, item.JobId);
                            item.Started = true;
                            item.Resulted = true;
                            item.Canceled = true;
                            ManagementLog.ActionFailureLog(EventHistoryLevel.EventHistory, item.JobId, "Canceled");
                            skipList.Add(item.JobId);

                            this.SetStatus(item.Parameters);
                            continue;
                        }
                        isOccurredCancel = true;
                    }
                }

                // Example: frames [ok, fail, ok] mark the job locked and let Invoke collect
                // results. With [fail, ok], no clean frame came first, so Lock throws with the
                // error and cancel counts.
                if (isOccurredCancel == true)
                {
                    job.IsLocked = true;
                }
                else
                {
                    base.ThrowFailStatusException(Resource.LoopProcess_SetParentActionFailed,
                        errorList.Count, skipList.Count);
                }
            }
            finally
            {
                // Puts the parent job back into the call context whether DoJob succeeded or threw.
                CallContext.SetData("Job", this.parentJob);
            }
		}

		/// <summary>
		/// Resumes the child job, then classifies each frame once as error, cancel, warning or
		/// success and returns or throws the totals; needs isThrowException, plus ErrorCount and
		/// CancelCount when it is false.
		/// </summary>
		public override void Invoke()
		{
			if (this.job == null)
			{
                this.StatusDescriptionWithLevel(this, new MessageEventArgs(Resource.NotRunningAction,
                    EventHistoryLevel.NotApplicable,
                    this.Progress));
				return;
			}

            this.job.Continue(false);

            // Totals start from what Lock already recorded, and those ids seed checkStatusList so
            // the same frames are not counted twice.
            int errorCount = this.errorList.Count;
            int cancelCount = this.skipList.Count;
            List<String> checkStatusList = new List<string>();

            checkStatusList.AddRange(this.skipList);
            checkStatusList.AddRange(this.errorList);

            while (true)
            {
                foreach (ActionFrame item in job.GetActionFrame())
                {
                    if (checkStatusList.Contains(item.JobId) == true)
                    {
                        continue;
                    }

                    // A frame canceled but without a result is unlocked before it is classified.
                    if (item.Canceled == true && item.Resulted == false)
                    {
                        item.Unlock();
                    }

                    // 開始前 or 開始後に終了しているアクションを取得する
                    if (item.Started == false || item.Resulted == true)
                    {
                        int i = 0;

                        object[] paramlist = new object[item.Parameters.Count];

                        foreach (var keyValue in item.Parameters)
                        {
                            paramlist[i++] = keyValue.Value;
                        }

                        // Each classified frame overwrites the returned paramlist, so after the
                        // loop it holds the values of the last frame classified.
                        base.SetReturnValue("paramlist", paramlist);

                        // Branch order matters: a run-time exception is checked before the
                        // canceled flag, the warning, a first-stage exception, and finally
                        // success.
                        if (item.HappenedException != null)
                        {
                            if (item.HappenedException.GetType() == typeof(CancelActionException))
                            {
                                this.Logger(DLevel.WARNING, "{0}.Invoke() is Canceled. [{1}]",
                                    item.Action.Description, item.JobId);
                                ManagementLog.ActionFailureLog(EventHistoryLevel.EventHistory,
                                    item.JobId, "Canceled");
                                cancelCount++;
                            }
                            else
                            {
                                this.Logger(DLevel.WARNING, "{0}.Invoke() is Failed. [{1}]",
                                    item.Action.Description, item.JobId);
                                ManagementLog.ActionExceptionLog(EventHistoryLevel.EventHistory, item.JobId, item.HappenedException);
                                errorCount++;
                            }

                            checkStatusList.Add(item.JobId);

                            // Integer division: for example, 1 classified frame out of 3 gives
                            // Progress 33.
                            this.Progress = checkStatusList.Count * 100 / actionCount;
                            this.Logger(DLevel.WARNING, "Progress={0} [({1}*100)/{2}]",
                                this.Progress, checkStatusList.Count, actionCount);
                        }
                        else if (item.Canceled == true)
                        {
                            this.Logger(DLevel.WARNING, "{0}.Invoke() is Canceled. [{1}]",
                                item.Action.Description, item.JobId);
                            ManagementLog.ActionFailureLog(EventHistoryLevel.EventHistory,
                                item.JobId, "Canceled");
                            cancelCount++;

                            checkStatusList.Add(item.JobId);

                            this.Progress = checkStatusList.Count * 100 / actionCount;
                            this.Logger(DLevel.WARNING, "Progress={0} [({1}*100)/{2}]",
                                this.Progress, checkStatusList.Count, actionCount);

                            this.SetStatus(item.Parameters);
                        }
                        else if (item.IsOccurredWarning == true)
                        {
                            this.Logger(DLevel.WARNING, "{0}.Invoke() is Warning. [{1}]",
                                item.Action.Description, item.JobId);
                            this.StatusDescriptionWithLevel(this, new MessageEventArgs(
                                string.Format(Resource.CallActionSequence_WarningMessage,
                                    item.Action.Description),
                                EventHistoryLevel.NotApplicable,
                                this.Progress));
                            ManagementLog.ActionWarningLog(EventHistoryLevel.NotApplicable, item.JobId);

                            checkStatusList.Add(item.JobId);

                            this.Progress = checkStatusList.Count * 100 / actionCount;
                            this.Logger(DLevel.WARNING, "Progress={0} [({1}*100)/{2}]",
                                this.Progress, checkStatusList.Count, actionCount);
                        }
                        else if (item.HappenedExceptionFrom1stStage != null)
                        {
                            // A first-stage failure reaching this point was already logged when it
                            // happened, so it is only counted here.
                            errorCount++;
                            checkStatusList.Add(item.JobId);

                            this.Progress = checkStatusList.Count * 100 / actionCount;
                            this.Logger(DLevel.WARNING, "Progress={0} [({1}*100)/{2}]",
                                this.Progress, checkStatusList.Count, actionCount);
                        }
                        else
                        {
                            this.Logger(DLevel.WARNING, "{0}.Invoke() is Success. [{1}]",
                                item.Action.Description, item.JobId);
                            ManagementLog.ActionCompleteLog(EventHistoryLevel.EventHistory,
                                item.JobId);

                            checkStatusList.Add(item.JobId);

                            this.Progress = checkStatusList.Count * 100 / actionCount;
                            this.Logger(DLevel.WARNING, "Progress={0} [({1}*100)/{2}]",
                                this.Progress, checkStatusList.Count, actionCount);
                        }
                    }
                }

                // The loop exits only when every frame of the job is in checkStatusList; otherwise
                // it sleeps a second and scans again.
                if (job.GetActionFrame().Length == checkStatusList.Count)
                {
                    break;
                }

                Thread.Sleep(1000);
            }

            // 他のパーツのような引数による値の受け取りも考慮する
            if ((bool)this.PartsParams["isThrowException"] == false)
            {
                base.SetReturnValue("ErrorCount", errorCount + (int)this.PartsParams["ErrorCount"]);
                base.SetReturnValue("CancelCount", cancelCount + (int)this.PartsParams["CancelCount"]);
            }
            else
            {
                // With isThrowException true, any error or cancel at all fails the part, and the
                // counts are given in the message.
                if (errorCount != 0 || cancelCount != 0)
                {
                    base.ThrowFailOperationException(string.Format(Resource.LoopProcess_SetParentActionFailed,
                    errorCount, cancelCount));
                }
            }
		}

		/// <summary>
		/// Cancels the child job's frames that are still active, waiting until each has started,
		/// finished or been canceled before leaving.
		/// </summary>
		public override void Cancel()
		{
            base.Cancel();

            if (this.job == null)
            {
                return;
            }

            // 非同期実行中のアクションをキャンセルする
            List<ActionFrame> actionList = new List<ActionFrame>(this.job.GetActionFrame());
            // Frames not yet started stay in the list and are checked again every second until
            // they start or finish.
            while (actionList.Count != 0)
            {
                // Walking backwards lets RemoveAt drop entries without shifting the indices still
                // to be visited.
                for (int index = actionList.Count - 1; index >= 0; index--)
                {
                    if (actionList[index] == null)
                    {
                        actionList.RemoveAt(index);
                        continue;
                    }

                    if (actionList[index].Resulted == true ||
                        actionList[index].Canceled == true)
                    {
                        actionList.RemoveAt(index);
                        continue;
                    }

                    if (actionList[index].Started == true)
                    {
                        actionList[index].CancelAction();

                        DescriptionAttribute desc =
                            ActionOrder.GetMethodAttribute(actionList[index].Action.Action);

                        // A locked frame is unlocked only if the job has a suspend time or its
                        // action is described as a Provision request.
                        if (actionList[index].IsLocked == true)
                        {
                            if (this.job.SuspendTime != DateTime.MinValue ||
                                (desc != null && desc.RequestStatus == RequestType.Provision))
                            {
                                actionList[index].Unlock();
                            }
                        }

                        actionList.RemoveAt(index);
                    }
                }

                Thread.Sleep(1000);
            }
		}

        /// <summary>
        /// ActionFrameのParametersよりデバイスを取得し、状態を設定する。
        /// </summary>
        /// <param name="param">ActionFrameのParameters</param>
        private void SetStatus(Dictionary<string, object> param)
        {
            ZenvoNor.Model.Machine machine = null;
            // Only the first Machine value found in the parameters is used; if there is none,
            // nothing is changed.
            foreach (object paramobj in param.Values)
            {
                machine = paramobj as ZenvoNor.Model.Machine;
                if (machine != null)
                {
                    break;
                }
            }

            if (machine == null)
            {
                return;
            }

            //引数のデバイス情報は再取得する。
            ZenvoNor.Model.ServerDefinition serverDefinition = ZenvoNor.DataAccess.ServerDefinition.Read(machine);
            //状態がインストール中であれば、「インストール待機」に戻す。
            if (serverDefinition != null && 
                serverDefinition.RequestStatus == RequestStatus.Waiting)
            {
                serverDefinition.RequestStatus = RequestStatus.NoOperation;
                ZenvoNor.DataAccess.ServerDefinition.Update(serverDefinition);
            }

            // The machine is reloaded before its status is checked; if it can no longer be read, a
            // message is raised and nothing more is written.
            if (base.Reload(ref machine) == false)
            {
                this.StatusDescriptionWithLevel(this, new MessageEventArgs(
                    string.Format(Resource.DataRead_InformationNotFound, machine.Name),
                    EventHistoryLevel.NotApplicable, this.Progress));
                return;
            }

            // A machine already InstallFailed is not updated again, but its log target is still
            // written.
            if (machine.ExecuteStatus == ExecuteStatus.InstallFailed)
            {
                WriteOperationTargetLog(machine);
                return;
            }

            machine.ExecuteStatus = ExecuteStatus.InstallFailed;
            DataAccessBase<ZenvoNor.Model.Machine, ZenvoNor.Model.MachineCollection>.Update(machine);

            WriteOperationTargetLog(machine);
            this.Logger(DLevel.WARNING, "ExecuteStatus of {0} was set in Abort.", machine.Name);
        }

        /// <summary>
        /// 履歴にて参照する為のログを格納する
        /// </summary>
        /// <param name="machine"></param>
        private void WriteOperationTargetLog(ZenvoNor.Model.Machine machine)
        {
            // Raises CreateDescriptionLogTarget with the machine and its ExecuteStatus so the
            // history can refer to it.
            MachineLogTargetEventArgs e = new MachineLogTargetEventArgs(machine, StatusType.ExecuteStatus);
            CreateDescriptionLogTarget(this, e);
        }
	}
}

/*
 * Wraps failover preparation for a machine as a placement activity. The constructor stores the
 * source and an optional target as named parameters. It picks the label and message by whether a
 * target exists, and registers event log entries for start, normal end and error. Refresh
 * re-resolves the source, and PreProcess and PostProcess update that source's execution status
 * around the run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    //<summary>
    //action活动PrepareFailover
    //</summary>
    public class PrepareFailoverActivity : MachineActivity<ZenvoNor.ActionSequence.Parts.PrepareFailover>
    {
        /// <summary>
        /// Holds the same machine as the "SourceMachine" parameter until Refresh replaces it; the
        /// status changes act on it.
        /// </summary>
        private Machine source;

        /// <summary> コンストラクタ</summary>
        public PrepareFailoverActivity(Machine sourceMachine, Machine targetMachine)
        {
            this["SourceMachine"] = sourceMachine;
            this["TargetMachine"] = targetMachine;
            source = sourceMachine;

            // A null target selects the prepare-failover wording. With a target, the label reads
            // like "replace master:A-->B".
            Label = (targetMachine != null)
                ? String.Format("replace master:{0}-->{1}", sourceMachine.Name, targetMachine.Name)
                : String.Format("prepare failover:{0}", sourceMachine.Name);

            string message = (targetMachine != null)
                ? String.Format(ActionSequence.Resource.ReplaceMaster_Base, sourceMachine.Name, targetMachine.Name)
                : String.Format(ActionSequence.Resource.PrepareFailover_Base, sourceMachine.Name);

            SetEventLogOnStart(EventLogEntryType.Information, PlacementEventId.Prepare_Start, ActionSequence.Resource.EventLog_PartsStart, message);
            SetEventLogOnNormalEnd(EventLogEntryType.Information, PlacementEventId.Prepare_End, ActionSequence.Resource.EventLog_PartsFinished, message);
            SetEventLogOnError(EventLogEntryType.Warning, PlacementEventId.Prepare_Error, ActionSequence.Resource.EventLog_PartsFailed, message);
        }
 
        ///<summary>
        /// コンストラクタ
        ///</summary>
        public PrepareFailoverActivity(Machine sourceMachine) : this(sourceMachine, null) { }
        #region IRefreshable メンバ
        public sealed override void Refresh(Dictionary<Guid, object> reliable)
        {
            // Only the source is refreshed; the "TargetMachine" parameter keeps the constructor's
            // value.
            source = RefreshParameter<Machine, ZenvoNor.ConfigurationManagement.Dao.Machine>("SourceMachine", source, reliable);
        }
        #endregion
        #region Stylecop上の警告メッセージ修復

        /// <summary>
        /// Activityのイベント前処理
        /// </summary>
        protected sealed override void PreProcess()
        {
            ChangeExecuteStatusOnStart(source);
        }

        /// <summary>
        /// Activityのイベント後処理
        /// </summary>
        /// <param name="canceled">パーツキャンセル有無</param>
        /// <param name="exception">例外</param>
        protected sealed override void PostProcess(bool canceled, Exception exception)
        {
            // Passes cancellation and any exception so the source's status reflects how the run
            // ended.
            ChangeExecuteStatusOnEnd(source, canceled, exception);
        }
        #endregion
    }
}

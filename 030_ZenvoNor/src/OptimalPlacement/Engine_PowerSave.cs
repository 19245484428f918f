/*
 * Consolidation engine: the strategy's selected VMs are migrated off a source host, or deferred
 * until their destination starts. The source is then shut down if it is empty, more empty hosts
 * exist than the reserve count, it is not a spare host, and it allows shutdown. Otherwise
 * GenerateWorkflow may store a warning, which PostSearch reports only when the whole search
 * produced no workflow, so GenerateWorkflow must run before PostSearch. RecommendationState
 * gathers flags that tell whether a shutdown or a spare-host release was recommended.
 */
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;
namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    /// <summary>
    /// IEngine_PowerSave が処理を実行するエンジンの実装クラスです。
    /// </summary>
    internal class Engine_PowerSave<T> : Engine_VMPlacement<T>, IEngine_PowerSave
        where T : StrategyBase_VMPlacement<IEngine_PowerSave>, new()
    {
        /// <summary>
        /// Stays null unless the source is non-empty or the reserve count blocks shutdown. A later
        /// GenerateWorkflow call overwrites it.
        /// </summary>
        private string postMessage;

        private EventHistoryLevel postMessageLevel;
        #region IEngine_PowerSave の実装

        public int MaxUsage
        {
            set { Strategy.MaxUsage = value; }
        }

        public int MinUsage
        {
            set { Strategy.MinUsage = value; }
        }

        // 起動している空きマシンの最小台数
        private int numReserveMachines;

        public int NumReserveMachines
        {
            get { return numReserveMachines; }
            set { numReserveMachines = value; }
        }

        public RecommendationState RecommendationState
        {
            get;
            set;
        }

        #endregion

        #region コンストラクタ

        public Engine_PowerSave()
        {
            Strategy.Engine = this;
            // Starts with no flags, and GenerateWorkflow only adds flags with |=.
            this.RecommendationState = RecommendationState.None;
        }

        #endregion    // コンストラクタ

        #region IEngineBase の実装

        public void AddSource(Machine host, string path)
        {
            Strategy.AddSourceHost(host, path);
        }

        public void AddDestination(Machine host, string path)
        {
            Strategy.AddDestinationHost(host, path);
        }

        // 移動とシャットダウンのワークフローを生成します。
        protected override Workflow GenerateWorkflow()
        {
            EngineBase.Trace1.Log("called");

            // ソースホストのシャットダウン指示を出しているかのフラグ
            bool isGenerateShutdown = false;

            Workflow workflow = new Workflow();
            DescriptionManager descriptionManager = new DescriptionManager();

            // Counted before the workflow is built: active, non-spare hosts on which no VM is
            // active or reserved.
            int numBeforeShutdownEmpty = NumEmptyHosts; // シャットダウン前の空きマシンの台数

            List<VirtualMachinePerformance> toMoveAfterStartup = new List<VirtualMachinePerformance>();
            foreach (VirtualMachinePerformance vmPerf in Strategy.SelectedVM())
            {
                // VMs that stay where they are produce no activity.
                if (vmPerf.IsNotMoved)
                {
                    continue;
                }
                // This defers when the destination is not active or its power status is
                // invalid.
                if (!vmPerf.SimulatedParent.IsActive || vmPerf.SimulatedParent.IsInvalidPowerStatus)
                {
                    // 移動先ホストが利用不可の場合はホストが起動するまで移動しない。
                    toMoveAfterStartup.Add(vmPerf);
                    continue;
                }

                Activity activity = ActivityMaker.Migrate(
                    vmPerf.Machine,
                    new Manager[] { vmPerf.SimulatedParent.Manager });

                descriptionManager.SetMigrateDescription(activity, vmPerf);
                workflow.Schedule(activity);
            }

            if (toMoveAfterStartup.Count > 0)
            {
                ScheduleMoveAfterStartup(workflow, descriptionManager, toMoveAfterStartup);
            }

            if (SourceHost == null)
                return workflow;

            // Only VMs that stay (IsNotMoved) can keep the source non-empty, so a host whose VMs
            // are all moved away counts as empty.
            bool isSourceEmpty =
            !SourceHost.Children.Exists(
                (vmPerf) => vmPerf.IsNotMoved && (vmPerf.IsActive || vmPerf.IsReserved));

            // 指定ホストのVMがすべて移動できる
            Trace1.Log(Resource.PowerSave_CheckNumReserve,
                NumReserveMachines, numBeforeShutdownEmpty, SourceHost.AllowShutdown);
            // Example: with NumReserveMachines 1 and two empty hosts, 2 > 1 allows the shutdown.
            // With one empty host, 1 <= 1 blocks it and the reserve warning below is stored.
            if (isSourceEmpty && numBeforeShutdownEmpty > NumReserveMachines &&
                !HostManager.IsSpareHost(SourceHost.Machine) && SourceHost.AllowShutdown)
            {
                Activity activity = ActivityMaker.ShutdownForPowerSave(
                    SourceHost.Machine, OwnerGroup.Identifier);

                // The shutdown is made to wait for the success of all planned migrations. Those
                // migrations are then nested inside a new outer workflow that also holds the
                // shutdown.
                if (workflow.IsNotEmpty)
                {
                    Workflow beforeWorkflow = workflow;
                    activity.ScheduleAfterSuccess(beforeWorkflow);

                    workflow = new Workflow();
                    workflow.Schedule(beforeWorkflow);
                }

                descriptionManager.SetShutdownDescription(activity, SourceHost.Machine);

                workflow.Schedule(activity);

                // |= keeps any flags set by earlier calls.
                RecommendationState |= RecommendationState.WithShutdown;

                isGenerateShutdown = true;

            }
            else if (!isSourceEmpty)
            {
                postMessage =
                    string.Format(Resource.PowerSave_SourceIsNotEmpty, SourceHost.Name);
                postMessageLevel = EventHistoryLevel.Warn;
            }
            else if (numBeforeShutdownEmpty <= NumReserveMachines)
            {
                postMessage =
                    string.Format(Resource.PowerSave_SourceWasReserved, SourceHost.Name);
                postMessageLevel = EventHistoryLevel.Warn;
            }

            // ソースが指定され、移動し終わったでシャットダウンしない場合は退避完了メッセージ
            if (!isGenerateShutdown)
            {
                // 特定ホスト集約の場合、シャットダウンがキャンセルになった場合、空になったホストを空きマシンとして開放する
                if (ValidateWorkflowWithoutShutdown(workflow))
                {
                    // Reaching here with an empty source means shutdown was blocked by the reserve
                    // count, by the spare check or by the host's setting, so the host is announced
                    // as a spare instead.
                    if (isSourceEmpty && SourceHost.AllowShutdown)
                    {
                        ScheduleNotify(
                            workflow, EventHistoryLevel.Warn,
                            string.Format(Resource.PowerSave_SourceIsSpare, SourceHost.Name),
                            false);

                        RecommendationState |= RecommendationState.Reserved;

                    }
                }
                else
                {
                    // 空きマシンのほうが足りないかも知れないメッセージ
                    workflow = new Workflow();
                    ScheduleNotify(
                        workflow, EventHistoryLevel.Warn,
                        Resource.PowerSave_TargetHostIsReserved,
                        false);
                }

            }

            return workflow;
        }

        protected override void PostSearch(List<Workflow> workflows)
        {
            // Stored warnings are reported only when no candidate workflow was found, so a
            // successful search stays silent.
            if (workflows.Count == 0 && postMessage != null)
            {
                NotifyMessage(postMessageLevel, postMessage);
            }
        }

        #endregion IEngineBase の実装

        #region private メソッド

        /// <summary>
        /// WorkflowBuilder に設定するホスト抽出条件
        /// </summary>
        /// <param name="hostPerf"></param>
        /// <returns></returns>
        private bool IsHostTarget(HostMachinePerformance hostPerf)
        {
            // Source hosts and spare hosts are always accepted. Any other host is accepted only if
            // the strategy accepts it as a destination.
            if (!hostPerf.IsSource && !HostManager.IsSpareHost(hostPerf.Machine))
            {
                return Strategy.IsDestination(hostPerf);
            }
            return true;
        }

        /// <summary>
        /// 起動中または予約済みのVMかどうか
        /// </summary>
        /// <param name="vmPerf"></param>
        /// <returns></returns>
        private static bool IsVMActiveOrReserved(VirtualMachinePerformance vmPerf)
        {
            return vmPerf.IsActive || vmPerf.IsReserved;
        }

        /// <summary>
        /// 稼動中または予約済みのVMかどうか
        /// </summary>
        /// <param name="vmPerf"></param>
        /// <returns></returns>
        private static bool IsVMRunningOrReserved(VirtualMachinePerformance vmPerf)
        {
            // Used by NumEmptyHosts to decide that a host still carries load.
            return vmPerf.IsActive || vmPerf.IsReserved;
        }

        /// <summary>
        /// Active hosts, spare hosts aside, on which no VM runs or is reserved.
        /// </summary>
        private int NumEmptyHosts
        {
            get
            {
                // Counts hosts that are active, not spare, and have no active or reserved VM. For
                // example, an active host with only stopped VMs counts as empty.
                return Strategy.AllHost(hostPerf => hostPerf.IsActive && !HostManager.IsSpareHost(hostPerf.Machine)
                    && !hostPerf.Children.Exists(IsVMRunningOrReserved)).Count;
            }
        }

        /// <summary>
        /// A plan without the source's shutdown holds only while no VM it moves goes to a host
        /// that another job has reserved meanwhile.
        /// </summary>
        private bool ValidateWorkflowWithoutShutdown(Workflow workflow)
        {
            if (workflow == null) return false;
            // A null workflow fails. Otherwise the check fails as soon as one moving VM lands on a
            // host that is now reserved, and an empty selection passes.
            return Strategy.SelectedVM().TrueForAll(vmPerf => vmPerf.IsNotMoved || vmPerf.SimulatedParent.IsNotReserved);
        }

        #endregion private メソッド
    }
}

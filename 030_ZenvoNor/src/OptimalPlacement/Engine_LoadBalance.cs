/*
 * Load-balance engine: usage thresholds are forwarded to the strategy, which picks the VMs to
 * move. GenerateWorkflow turns each selected VM into a migration to its simulated parent host. VMs
 * whose destination host is not active, or has an invalid power status, are handed together to
 * ScheduleMoveAfterStartup. When the strategy selects nothing and scale-out is allowed, a
 * scale-out of the running group is scheduled instead. The constructor links the strategy back to
 * this engine, so the strategy can query the engine's properties.
 */
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// IEngine_LoadBalance が処理を実行するエンジンの実装クラスです。
    /// </summary>
    internal class Engine_LoadBalance<T> : Engine_VMPlacement<T>, IEngine_LoadBalance
        where T : StrategyBase_VMPlacement<IEngine_LoadBalance>, new()
    {
        /// <summary>
        /// Off by default, so an empty selection yields an empty workflow unless a caller sets
        /// AllowScaleout.
        /// </summary>
        private bool allowScaleout = false;


        #region IEngine_LoadBalance の実装

        /// <summary>
        /// The value is not stored here; both accessors read and write the strategy's own MaxUsage.
        /// </summary>
        public int MaxUsage
        {
            get { return Strategy.MaxUsage; }
            set { Strategy.MaxUsage = value; }
        }

        public int MinUsage
        {
            set { Strategy.MinUsage = value; }
        }

        public bool AllowScaleout
        {
            get { return this.allowScaleout; }
            set { this.allowScaleout = value; }
        }

        /// <summary>
        /// Starts at 1.
        /// </summary>
        private int maxMigrations = 1;
        public int MaxMigrations
        {
            get { return maxMigrations; }
            set { maxMigrations = value; }
        }

        #endregion IEngine_LoadBalance の実装        /// <summary>
        /// When no VM can be moved and scale-out is allowed, the running group is scaled out.
        /// </summary>
        private void ScheduleScaleout(Workflow workflow)
        {
            // If scale-out is not allowed or there is no running group, the workflow is returned
            // unchanged.
            if (!AllowScaleout || RunningGroup == null) return;
            workflow.Schedule(ActivityMaker.ScaleOut(RunningGroup));
        }



        #region コンストラクタ

        public Engine_LoadBalance()
        {
            // Must run in the constructor so that the strategy can call back into this engine
            // before any search.
            Strategy.Engine = this;
        }

        #endregion コンストラクタ

        #region IEngineBase の実装

        public void AddSource(Machine host, string path)
        {
            Strategy.AddSourceHost(host, path);
        }

        public void AddDestination(Machine host, string path)
        {
            Strategy.AddDestinationHost(host, path);
        }

        // 移動のワークフローを生成します。
        protected override Workflow GenerateWorkflow()
        {
            EngineBase.Trace1.Log("called");

            Workflow workflow = new Workflow();
            DescriptionManager descriptionManager = new DescriptionManager();
            List<VirtualMachinePerformance> toMoveAfterStartup = new List<VirtualMachinePerformance>();
            // The selection is taken once, so deferred and immediate migrations come from the same
            // list.
            List<VirtualMachinePerformance> selectedVMs = Strategy.SelectedVM();

            foreach (VirtualMachinePerformance vmPerf in selectedVMs)
            {
                if (vmPerf.SimulatedParent.IsNotActive || vmPerf.SimulatedParent.IsInvalidPowerStatus)
                {
                    // 移動先ホストが利用不可の場合はホストが起動するまで移動しない。
                    toMoveAfterStartup.Add(vmPerf);
                    continue;
                }

                // The single-element destination array fixes the migration to the host the
                // strategy simulated, with no fallback host.
                Activity activity = ActivityMaker.Migrate(
                    vmPerf.Machine,
                    new Manager[] { vmPerf.SimulatedParent.Manager });

                descriptionManager.SetMigrateDescription(activity, vmPerf);
                workflow.Schedule(activity);

            }

            // All deferred VMs are scheduled in one call, after every immediate migration has been
            // scheduled.
            if (toMoveAfterStartup.Count > 0)
            {
                ScheduleMoveAfterStartup(workflow, descriptionManager, toMoveAfterStartup);
            }

            // The count includes deferred VMs. For example, if one VM is selected and deferred,
            // the count is 1, so no scale-out is scheduled.
            if (selectedVMs.Count == 0)
            {
                ScheduleScaleout(workflow);
            }

            return workflow;
        }

        #endregion IEngineBase の実装

        #region private メソッド

        /// <summary>
        /// WorkflowBuilder に設定するVM抽出条件
        /// </summary>
        /// <param name="vmPerf"></param>
        /// <returns></returns>
        private bool IsVMTarget(VirtualMachinePerformance vmPerf)
        {
            // A VM qualifies only if the strategy accepts it, its simulated host is the source
            // host, and it is not faulted.
            return Strategy.IsTarget(vmPerf) && vmPerf.SimulatedParent == SourceHost && vmPerf.IsNotFaulted;
        }

        /// <summary>
        /// WorkflowBuilder に設定するホスト抽出条件
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        private static bool IsHostDestination(HostMachinePerformance host)
        {
            // A host qualifies if it is inactive, unselected and not faulted, or if it is
            // reserved, whatever its other states are.
            return (host.IsNotActive && host.IsNotSelected && host.IsNotFaulted) || host.IsReserved;
        }

        #endregion private メソッド
    }
}

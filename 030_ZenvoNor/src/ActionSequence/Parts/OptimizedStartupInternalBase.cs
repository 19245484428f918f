/*
 * Shared internal startup logic. Physical machines go into one startup activity, each VM activity
 * is scheduled on its own, and dependency machines each get an activity linked to their
 * destinations. Two concrete classes pick the engine and the manager returned as
 * DependencyManagerHost. Plain startup returns its own manager with the startup engine. Failover
 * startup returns a separate startup-dependency manager, checks VMs through the failover rule and
 * passes its movement options to the failover engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    public abstract class OptimizedStartupInternalBase<TDependencyManager> : OptimizedPowerControlUpInternal<TDependencyManager>
        where TDependencyManager : DependencyManager, new()
    {
        #region コンストラクタ

        public OptimizedStartupInternalBase()
        {
            PartsDescription = ZenvoNor.ActionSequence.Resource.PartsDescription_Startup;
        }

        #endregion //コンストラクタ

        #region プロパティ

        protected override string ActionType
        {
            get { return ZenvoNor.ActionSequence.Resource.Action_Type_Startup; }
        }

        protected override string DependencyRequiredType
        {
            get { return Resource.Dependency_Machine_Destination; }
        }

        #endregion //プロパティ

        #region メソッド

        /// <summary>
        /// 電源制御PMアクティビティを登録する。
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="pms"></param>
        protected override void SchedulePowerControlPMs(Workflow workflow, List<Machine> pms)
        {
            // All physical machines share a single startup activity.
            SchedulePMActivity<StartupActivity>(
                workflow,
                ActivityMaker.Startup(
                    IsQuick,
                    pms.ToArray()));
        }

        /// <summary>
        /// 電源制御VMアクティビティを登録する。
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="vms"></param>
        protected override void SchedulePowerControlVMs(Workflow workflow, List<VirtualMachinePerformance> vms)
        {
            // Each activity produced for the VMs is scheduled on its own.
            foreach (StartupActivity activity in ActivityMaker.StartupVMs(IsQuick, vms))
            {
                ScheduleVMActivity<StartupActivity>(workflow, activity);
            }
        }

        /// <summary>
        /// 依存元機器のリストから電源制御依存元アクティビティ一覧を取り出し、
        /// 依存元機器毎に、電源制御PMアクティビティを登録する。
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="dependencyMachines"></param>
        protected override void SchedulePowerControlDependencyMachines(Workflow workflow, List<MachinePerformance> dependencyMachines)
        {
            // Maps machine ID to its activity so dependency links can find another machine's
            // activity.
            Dictionary<Guid, Activity> activities =
                new Dictionary<Guid, Activity>();

            foreach (MachinePerformance dependency in dependencyMachines)
            {
                StartupActivity activity =
                    ActivityMaker.Startup(IsQuick, dependency.Machine);
                ScheduleMachineActivity<StartupActivity>(workflow, activity);
                activities[dependency.MachineId] = activity;
            }

            // Second pass, after every dependency machine has an activity in the map, links each
            // machine to its destinations.
            foreach (MachinePerformance dependency in dependencyMachines)
            {
                ScheduleDependency(
                    dependency.Machine,
                    activities,
                    DependencyManager.GetDependencyDestination,
                    DependencyManager.GetDependencyDestinationTo,
                    ActionType,
                    DependencyRequiredType
                    );
            }
        }

        #endregion //メソッド
    }

    #region OptimizedStartupInternal

    public class OptimizedStartupInternal : OptimizedStartupInternalBase<DependencyManager_Startup>
    {
        protected override DependencyManager_Startup DependencyManagerHost
        {
            // Plain startup returns the same manager the base holds.
            get { return DependencyManager; }
        }

        protected override IEngine_PowerControl CreateEngine()
        {
            return EngineFactory.Startup();
        }
    }

    #endregion //OptimizedStartupInternal

    #region FailoverStartupInternal

    public class FailoverStartupInternal : OptimizedStartupInternalBase<DependencyManager_FailoverStartup>
    {
        /// <summary>
        /// DependencyManagerHostとして返す起動用の依存関係マネージャ
        /// </summary>
        DependencyManager_Startup dependencyManagerHost = new DependencyManager_Startup();

        /// <summary>
        /// マイグレーションで移動するVMのグループの選定
        /// </summary>
        public bool DoMigrate { get; set; }

        /// <summary>
        /// 片寄せで移動するVMのグループの選定
        /// </summary>
        public bool DoMove { get; set; }

        /// <summary>
        /// フェールオーバで移動するVMのグループの選定
        /// </summary>
        public bool DoFailover { get; set; }

        /// <summary>
        /// ライブ マイグレーション（稼働中）による移動を優先
        /// </summary>
        public bool MigrateWithSuspend { get; set; }

        /// <summary>
        /// シャットダウン（停止中）による移動を優先
        /// </summary>
        public bool MoveWithShutdown { get; set; }

        /// <summary>
        /// システムディスクだけのコピー/移動
        /// </summary>
        public bool MoveOnlySystemDisk { get; set; }

        /// <summary>
        /// 移動先から除外するマシン
        /// </summary>
        public Guid[] ExcludeHosts { get; set; }

        protected override DependencyManager_Startup DependencyManagerHost
        {
            // Returns a separately created startup-dependency manager instead of the failover one
            // held in DependencyManager.
            get { return dependencyManagerHost; }
        }

        protected override bool EnabledEngine(VirtualMachinePerformance vm)
        {
            // VM eligibility is decided by the failover rule in Cmdb, given the full TargetVMs
            // list.
            return Cmdb.EnabledEngineForFailover(vm, TargetVMs);
        }

        protected override IEngine_PowerControl CreateEngine()
        {
            IEngine_FailoverStartup engine =
                EngineFactory.FailoverStartup();
            engine.DoMigrate = DoMigrate;
            engine.DoMove = DoMove;
            engine.DoFailover = DoFailover;
            engine.MigrateWithSuspend = MigrateWithSuspend;
            engine.MoveWithShutdown = MoveWithShutdown;
            engine.MoveOnlySystemDisk = MoveOnlySystemDisk;
            // These options are read once here, so they must be set on the parts before
            // CreateEngine runs.
            engine.AddExcludeHosts(ExcludeHosts);
            return engine;
        }

        protected override void NotifyAndLogSearchSolution(VirtualMachinePerformance vm)
        {
            // フェールオーバ起動機能用、イベント通知は行わない
        }
    }

    #endregion //FailoverStartupInternal
}

/*
 * Builds and runs one workflow that powers down the target physical machines and VMs. Execute
 * reads a registry flag and sorts the targets into two lists. Machines that can stop alone share a
 * single activity. Machines with dependencies get one activity each, and those activities are then
 * linked by their dependency edges before the workflow is run. The workflow field is shared with
 * Cancel, Unlock and Cleanup, which forward to it only once Execute has created it. Subclasses
 * supply the actual power activity through SchedulePowerControlMachines, and can use
 * ScheduleMachineActivity to relay per-machine events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// シャットダウン、物理マシン停止の共通処理
    /// </summary>
    public abstract class OptimizedPowerControlDownInternal : OptimizedPowerControlInternal<DependencyManager_Shutdown>
    {
        /// <summary>
        /// レジストリの"依存物理停止詳細処理モード"の設定キー
        /// </summary>
        const string registryKeyLegacyMode = "ShutdownLegacyMode";

        /// <summary>
        /// レジストリの"依存物理停止詳細処理モード"の設定キーが未設定の場合に利用するデフォルト値
        /// </summary>
        const int defaultLegacyMode = 0;

        /// <summary>
        /// 依存物理停止詳細処理モード
        /// </summary>
        bool legacyMode;

        /// <summary>
        /// ワークフロー
        /// </summary>
        Workflow workflow;

        /// <summary>
        /// 対象物理マシンの電源操作を行うActivityを生成
        /// </summary>
        /// <param name="workflow">Activity追加先ワークフロー</param>
        /// <param name="machines">対象物理マシン</param>
        /// <returns>追加したActivity</returns>
        protected abstract ZenvoNor.OptimalPlacement.Activity SchedulePowerControlMachines(
            Workflow workflow, params Machine[] machines);

        /// <summary>
        /// 当初指定の物理マシンIDのリスト
        /// </summary>
        public HashSet<Guid> OriginalTargetMachines { get; set; }

        /// <summary>
        /// 指定された物理マシンIDに含まれないか
        /// </summary>
        private bool IsImplicitDependent(Machine machine)
        {
            // True only for a machine that was not in the original request and that the dependency
            // manager reports as implicitly dependent. OriginalTargetMachines must be set before
            // any call, because it is read without a null check.
            return !OriginalTargetMachines.Contains(machine.Identifier) && DependencyManager.IsImplicitDependent(machine);
        }

        /// <summary>
        /// 依存関係種別
        /// </summary>
        protected override string DependencyRequiredType { get { return Resource.Dependency_Machine_Source; } }

        /// <summary>
        /// パーツの本体メソッド
        /// </summary>
        protected override void Execute()
        {
            // Any stored value above zero turns legacy mode on: 1 gives true, while 0, a negative
            // value, or the default 0 for a missing key gives false.
            legacyMode = EngineRegistry.GetValue<int>(registryKeyLegacyMode, defaultLegacyMode) > 0;

            if (legacyMode)
            {
                OptimalPlacementParts.Trace.Log("legacy=true");
            }

            // Checked before anything is built, so a part that is already cancelled never creates
            // a workflow.
            if (IsCanceled)
            {
                ThrowCancelException();
            }

            // ワークフロー生成
            this.workflow = new Workflow();

            // individual holds bare Machine objects that go into one shared activity, while
            // dependency keeps the MachinePerformance entries. Those entries are kept because
            // dependency scheduling later reads MachineId and IsAutoTarget from them.
            var individual = new List<Machine>();
            var dependency = new List<MachinePerformance>();

            // 対象物理マシンを分類
            ClassifyMachines(TargetPMs, individual, dependency);

            // Physical machines are already sorted at this point, so this branch only decides how
            // VMs join the same two lists. Both lists can therefore mix physical machines and VMs.
            if (legacyMode)
            {
                // レガシーモード は新規の仕組みだと動作しないため旧来の仕組みの物理停止と同じ手順で動作させる
                // 対象VMの単独停止と依存停止のリストを作成する
                // 単独停止対象となるVMは結果的に物理停止の単独停止と同じ対象箇所になる
                CheckTargetVMsForLegacyMode(individual, dependency);
            }
            else
            {
                // VMが含まれる場合も物理停止と同じ対象箇所が単独停止と依存停止に分けられるため
                // 物理停止と同様の方法で仕分けを行い、物理停止と同じ対象箇所を単独停止と依存停止に分ける
                ClassifyMachines(TargetVMs, individual, dependency);
            }

            // 単独処理
            if (individual.Count > 0)
            {
                // 物理停止と可能な限り同じ仕組みを使って処理を実行する
                // （同一ホスト上でVM停止されるのは物理停止の単独被依存処理であり、依存関係を見ずに処理可能）
                SchedulePowerControlMachines(workflow, individual.ToArray());
            }

            // 依存処理
            if (dependency.Count > 0)
            {
                // Runs after the individual activity has been scheduled, so both kinds of work end
                // up in the same workflow.
                SchedulePowerControlDependencyMachines(workflow, dependency);
            }

            // A second check sits between scheduling and execution, so a cancel that arrives while
            // activities are being built stops the part before any of them runs.
            if (IsCanceled)
            {
                ThrowCancelException();
            }

            // ワークフロー実行
            ExecuteWorkflow(workflow);
        }

        /// <summary>
        /// 対象となる物理マシンまたはVMを単独停止と依存停止に仕分ける
        /// </summary>
        /// <typeparam name="TPerf">MachinePerformanceから派生したクラス型</typeparam>
        /// <param name="machines">仕分ける対象となる物理マシンまたはVMが格納されたリスト</param>
        /// <param name="individual">単独停止となった対象が仕分けされるリスト</param>
        /// <param name="dependency">依存停止となった対象が仕分けされるリスト</param>
        private void ClassifyMachines<TPerf>(ICollection<TPerf> machines, List<Machine> individual, List<MachinePerformance> dependency)
            where TPerf : MachinePerformance
        {
            foreach (var machine in machines)
            {
                // Only the Dependency flag decides the list here, with no lookup in the dependency
                // manager, unlike the legacy VM path.
                if (machine.Dependency)
                {
                    dependency.Add(machine);
                }
                else
                {
                    // For individual targets only the underlying Machine is kept, which is the
                    // form SchedulePowerControlMachines takes.
                    individual.Add(machine.Machine);
                }
            }
        }

        /// <summary>
        /// 対象となるVMをレガシーモード時の物理停止と同じ仕組みの
        /// 単独停止と依存停止に仕分ける
        /// 一部のVMは依存停止扱いしない（スキップする）場合がある
        /// </summary>
        /// <param name="individual">単独停止となった対象が仕分けされるリスト</param>
        /// <param name="dependency">依存停止となった対象が仕分けされるリスト</param>
        private void CheckTargetVMsForLegacyMode(List<Machine> individual, List<MachinePerformance> dependency)
        {
            // Each VM gets exactly one of three outcomes. It goes to the dependency list, or it is
            // reported completed without any activity because it was only pulled in implicitly, or
            // it goes to the individual list.
            foreach (var virtualMachine in TargetVMs)
            {
                // A flagged VM counts as a dependency target only if the manager also reports a
                // dependency for it; otherwise it falls through to the implicit check.
                if (virtualMachine.Dependency && DependencyManager.HasDependency(virtualMachine.Machine))
                {
                    // 依存関係を持つVMを依存停止扱いし、依存停止用のリストにのみ格納
                    dependency.Add(virtualMachine);
                }
                else if (IsImplicitDependent(virtualMachine))
                {
                    // 本来は対象ではないが暗黙的な依存で対象に含まれたVMはスキップ扱い（処理を継続）
                    NotifyMachineCompleted(virtualMachine.Machine, false, null);
                }
                else
                {
                    // それ以外は単独停止扱いし、単独停止用のリストにのみ格納
                    individual.Add(virtualMachine.Machine);
                }
            }
        }

        /// <summary>
        /// 依存処理のActivity設定
        /// </summary>
        /// <param name="workflow">Activity追加先ワークフロー</param>
        /// <param name="dependencyMachines">対象マシン</param>
        private void SchedulePowerControlDependencyMachines(Workflow workflow, List<MachinePerformance> dependencyMachines)
        {
            // The method works in two passes. The first creates one activity per target, keyed by
            // MachineId, and the second links them. The table must be complete before linking so
            // both ends of each edge can be found. A repeated MachineId replaces the earlier
            // entry.
            var activityTable = new Dictionary<Guid, Activity>();
            // 依存マシンの数だけActivityを登録
            foreach (var target in dependencyMachines)
            {
                Activity activity;
                // Auto targets and machines pulled in implicitly go through the virtual hook, so
                // subclasses can treat them differently. By default the hook produces the same
                // activity as an explicit target.
                if (target.IsAutoTarget || IsImplicitDependent(target.Machine))
                {
                    activity = SchedulePowerControlAutoTarget(workflow, target.Machine);
                }
                else
                {
                    activity = SchedulePowerControlMachines(workflow, target.Machine);
                }
                activityTable[target.MachineId] = activity;
            }

            // 対象マシンのActivityを依存状態を用いて接続
            foreach (var target in dependencyMachines)
            {
                // Passes the manager's implicit-aware source lookups, so edges that reach
                // implicitly dependent machines are wired as well.
                ScheduleDependency(target.Machine, activityTable,
                    DependencyManager.GetDependencySourceWithImplicit,
                        DependencyManager.GetDependencySourceWithImplicitTo, ActionType, DependencyRequiredType);
            }
        }

        /// <summary>
        /// AutoTargetの物理マシンの電源操作を行うActivityを生成
        /// </summary>
        /// <param name="workflow">Activity追加先ワークフロー</param>
        /// <param name="machine">対象物理マシン</param>
        /// <returns>追加したActivity</returns>
        protected virtual Activity SchedulePowerControlAutoTarget(Workflow workflow, Machine machine)
        {
            // The default gives an auto target the same single-machine activity as an explicitly
            // requested machine.
            return this.SchedulePowerControlMachines(workflow, machine);
        }

        /// <summary>
        /// 進捗情報・終了結果を通知するActivityを追加する
        /// </summary>
        /// <typeparam name="TActivity">実行処理を行うActivity</typeparam>
        /// <param name="workflow">実行を依頼するワークフロー</param>
        /// <param name="activity">実行を依頼するActivity</param>
        protected void ScheduleMachineActivity<TActivity>(Workflow workflow, TActivity activity)
            where TActivity : Activity, IMultipleMachinesParts
        {
            // Handlers are attached before the activity is scheduled, so its per-machine
            // completion and progress events are relayed through this part.
            activity.MachineCompleted += PassMachineCompleted;
            activity.MachineProgressChanged += PassMachineProgressChanged;

            // 実行処理を行うActivity追加
            workflow.Schedule(activity);
        }

        /// <summary>
        /// キャンセル指示
        /// </summary>
        public override void Cancel()
        {
            OptimalPlacementParts.Trace.Log("called");

            // The base state is cancelled first and then the running workflow. The null check
            // covers a Cancel that arrives before Execute has created the workflow.
            base.Cancel();

            if (this.workflow != null)
            {
                this.workflow.Cancel();
            }
        }

        /// <summary>
        /// 後続の一時停止の解除
        /// </summary>
        public override void Unlock()
        {
            OptimalPlacementParts.Trace.Log("called");
            // Unlock is only forwarded to the workflow, with no base call, unlike Cancel and
            // Cleanup.
            if (this.workflow != null)
            {
                this.workflow.Unlock();
            }
        }

        /// <summary>
        /// クリーンアップメソッド
        /// </summary>
        protected override void Cleanup()
        {
            OptimalPlacementParts.Trace.Log("called");

            // The base is cleaned up before the workflow, and the workflow is skipped if Execute
            // never created it.
            base.Cleanup();

            if (this.workflow != null)
            {
                this.workflow.Cleanup();
            }
        }
    }
}

/*
 * Defines reboot parts on top of the power-up base. The generic base sets the description and
 * action type, and when a dependency machine's status blocks the reboot, it marks that machine's
 * related machines as failed and cascades the failure to machines that depend on them.
 * OptimizedReboot and FailoverReboot only bind the base to a concrete internal part and dependency
 * manager. FailoverReboot additionally builds a restriction cache in PreExecute that excludes the
 * given hosts.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// 物理マシン再起動の基底クラス
    /// </summary>
    /// <typeparam name="TParts">パーツの実装クラス</typeparam>
    /// <typeparam name="TDependencyManager">依存関係管理オブジェクトの型</typeparam>
    public abstract class OptimizedRebootBase<TParts, TDependencyManager> : OptimizedPowerControlUpParts<TParts, TDependencyManager>
        where TParts : OptimizedRebootInternalBase<TDependencyManager>, new()
        where TDependencyManager : DependencyManager, new()
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OptimizedRebootBase()
            : base()
        {
            // The description comes from resources, so the text shown for this part is localized
            // there.
            base.PartsDescription = Resource.PartsDescription_Reboot;
        }

        /// <summary>
        /// 処理状態タイプ
        /// </summary>
        protected override string ActionType { get { return Resource.Action_Type_Reboot; } }

        /// <summary>
        /// 依存元に求められる物理マシン状態が満たされていないかチェックする。
        /// </summary>
        /// <param name="depMachine">依存元の物理マシン</param>
        /// <param name="status">依存元の状態</param>
        protected override void CheckDependencyRequiredStatus(Machine depMachine, MachineStatus status)
        {
            // 依存の元方向のチェック　OperatingSystemが起動していない
            if (status.OperatingSystemStatus != OperatingSystemStatus.OperatingSystemActive)
            {
                // An operating system that is not active fails every dependency source of
                // depMachine.
                var mgr = DependencyManager;
                ErrorProcessAllAffectedMachines(mgr.GetAllDependencySource(depMachine),
                    string.Format(Resource.Action_Detail_DependencyDestinationNotActive, depMachine.Name));
            }

            // 依存の先方向のチェック　電源がオン
            if (status.PowerStatus == PowerStatus.PowerOn)
            {
                // A machine that is powered on fails every dependency destination. Both checks are
                // independent, so a machine that is powered on with an inactive operating system
                // fails both directions.
                var mgr = DependencyManager;
                ErrorProcessAllAffectedMachines(mgr.GetAllDependencyDestination(depMachine),
                    string.Format(Resource.Action_Detail_DependencySourceActive, depMachine.Name));
            }
        }

        /// <summary>
        /// 依存元に求められる物理マシン状態が満たされていなかった場合の依存先物理マシンのエラー処理
        /// </summary>
        /// <param name="depMachine">依存先の物理マシン</param>
        /// <param name="detail">詳細メッセージ</param>
        protected override void ErrorProcessDependencyRequired(Machine depMachine, string detail)
        {
            // 依存元・依存先共に依存関係のあるマシンとしてエラー処理
            var mgr = DependencyManager;
            // Fails both directions with the same detail, sources first and then destinations.
            ErrorProcessAllAffectedMachines(mgr.GetAllDependencySource(depMachine), detail);
            ErrorProcessAllAffectedMachines(mgr.GetAllDependencyDestination(depMachine), detail);
        }

        /// <summary>
        /// 依存先のマシンとその依存元のマシンをエラー処理する
        /// </summary>
        /// <param name="machines">起動中のため失敗扱いになった依存先のマシンのリスト</param>
        /// <param name="detail">詳細メッセージ</param>
        private void ErrorProcessAllAffectedMachines(ICollection<Machine> machines, string detail)
        {
            // A null or empty list returns at once, with no error processing at all.
            if (machines == null || machines.Count <= 0)
            {
                return;
            }
            // The first pass marks each listed machine as failed. The second pass then cascades,
            // but only from machines that are targets or auto targets.
            foreach (Machine machine in machines)
            {
                // エラーになった依存先のマシンをエラー処理
                ErrorProcess(machine, Resource.Action_Machine_Failed_Detail,
                    GetActionType(machine), machine.Name, detail);
            }
            // エラーになったマシンの依存元に依存関係があるマシンをエラー処理
            foreach (Machine depMachine in machines)
            {
                if (IsTargetOrAutoTarget(depMachine))
                {
                    var mgr = DependencyManager;
                    // Every affected machine gets a failure message that names depMachine as the
                    // related machine that caused it.
                    var affectedMachines = mgr.GetDependencyAffectedForError(depMachine);
                    if (affectedMachines != null && affectedMachines.Count > 0)
                    {
                        foreach (var affectedMachine in affectedMachines)
                        {
                            ErrorProcess(affectedMachine, Resource.Action_Machine_Failed_Detail,
                                GetActionType(affectedMachine), affectedMachine.Name,
                                string.Format(Resource.Action_Detail_DependencyMachineFailed,
                                GetActionType(affectedMachine), Resource.Dependency_Machine_DependencyRelated, depMachine.Name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 物理マシンを指定し、その処理状態名を取得する。
        /// </summary>
        /// <param name="machine">物理マシン</param>
        /// <returns>指定の物理マシンの処理状態名。プロバイダのコマンド設定で変わる場合がある。</returns>
        private string GetActionType(Machine machine)
        {
            var mgr = DependencyManager;
            // Auto-startup machines are labelled with the startup action type instead of this
            // part's ActionType.
            if (mgr.IsAutoStartup(machine))
            {
                return Resource.Action_Type_Startup;
            }
            return ActionType;
        }
    }

    /// <summary>
    /// 物理マシンの再起動パーツ
    /// </summary>
    [Accessible]
    public class OptimizedReboot : OptimizedRebootBase<OptimizedRebootInternal, DependencyManager_Reboot>
    {
    }

    /// <summary>
    /// フェイルオーバ用の物理マシン再起動パーツ
    /// </summary>
    public class FailoverReboot : OptimizedRebootBase<FailoverRebootInternal, DependencyManager_FailoverReboot>
    {
        /// <summary>
        /// 実行元となっている物理マシンのフェイルオーバを代替させない物理マシンID
        /// </summary>
        public System.Guid[] ExcludeHosts { get; set; }

        /// <summary>
        /// 初期化前処理
        /// </summary>
        protected override void PreExecute()
        {
            // Builds the restriction cache for dependent-reboot placement with ExcludeHosts.
            // ExcludeHosts is read here, so it must be set before PreExecute runs.
            this.RestrictionManagers = new RestrictionManagerCache(OptimalPlacementType.DependentReboot, null, ExcludeHosts);
            OptimalPlacementParts.Trace.Log("failover reboot");
        }
    }
}

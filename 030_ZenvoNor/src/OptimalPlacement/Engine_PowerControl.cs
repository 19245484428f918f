/*
 * Abstract base for power-control engines such as startup and reboot. Each target VM is registered
 * in the strategy with its candidate hosts and balance policy, and is then locked. Extra candidate
 * hosts become destinations with no path. A VM is eligible for power control only when it is
 * flagged as a target.
 */
using System.Collections.Generic;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// IEngine_PowerControl が処理を実行するエンジンの実装クラスです。
    /// </summary>
    internal abstract class Engine_PowerControl<T1, T2> : Engine_ImmediateVMPlacement<T1, T2>,
        IEngine_PowerControl
        where T1 : TaltanorDev.Strategy_PowerControl<T2>, new()
        where T2 : IEngine_PowerControl
    {
        #region IEngine_PowerControl の実装

        // 対象のVMを追加すると同時にそのVMが起動可能なホストを登録する
        // VMはLockする
        public void AddTargetVMAndCandidateHosts(
            VirtualMachinePerformance vm,
            ICollection<Machine> candidateHosts,
            BalancePolicy balancePolicy)
        {
            Strategy.AddTargetVMAndCandidateHosts(vm, candidateHosts, balancePolicy);
            // Locking comes after registration, so a VM is locked only if the strategy call
            // returned without throwing.
            AddLockedVM(vm); // VMはLockする
        }

        public void AddAdditionalCandidateHost(Machine candidateHost)
        {
            // The null path registers the host without naming a storage location on it.
            Strategy.AddDestinationHost(candidateHost, null);
        }

        #endregion PowerControl の実装

        #region COverride Engine_ImmediateVMPlacement

        protected override bool IsExecutablePowerControl(VirtualMachinePerformance vm)
        {
            // Non-target VMs are still placed, but subclasses use this to leave their power state
            // alone.
            return vm.IsTarget;
        }

        #endregion COverride Engine_ImmediateVMPlacement
    }
}

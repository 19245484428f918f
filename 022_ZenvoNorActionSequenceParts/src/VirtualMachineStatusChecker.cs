/*
 * Specializes the shared status checker for virtual machines: the constructor hands the machine
 * and job ID to the base class, and one property joins three inherited checks.
 */
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// VMマシンの状態（起動可能・停止）をチェックするクラス
    /// </summary>
    internal class VirtualMachineStatusChecker : MachineStatusChecker
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machine">対象とするマシン</param>
        /// <param name="jobId">ジョブID</param>
        public VirtualMachineStatusChecker(Machine machine, string jobId) : base(machine, jobId)
        {
        }

        /// <summary>
        /// 対象とする仮想マシンが管理下にあり、メンテナンス以外、かつ予約されていないかどうか
        /// </summary>
        public bool IsTargetVm
        {
            // All three must hold, and evaluation stops at the first false one, in the order
            // managed, maintenance, reserved.
            get { return IsManaged && IsNotMaintenance && IsNotReserved; }
        }
    }
}

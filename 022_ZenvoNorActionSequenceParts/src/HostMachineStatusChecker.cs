/*
 * Specializes the shared status checker for host machines: the constructor hands the machine and
 * job ID to the base class, and one property combines two inherited flags.
 */
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// ホストマシンの状態（起動可能・停止）をチェックするクラス
    /// </summary>
    internal class HostMachineStatusChecker : MachineStatusChecker
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="machine">対象とするマシン</param>
        /// <param name="jobId">ジョブID</param>
        public HostMachineStatusChecker(Machine machine, string jobId) : base(machine, jobId)

        {
        }

        /// <summary>
        /// 対象とするホストマシンがメンテナンス以外、かつハードウェア状態が異常でないかどうか
        /// </summary>
        public bool IsStartupTarget
        {
            // Evaluation short-circuits, so a host under maintenance is rejected without its
            // hardware state being read.
            get { return IsNotMaintenance && !IsInvalidHardwareState; }
        }
    }
}

/*
 * Resets a running Hyper-V virtual machine and records it as powered on and normal. The
 * one-argument constructor reads ResetTimeout, 120 seconds by default, as milliseconds; the other
 * takes milliseconds directly. WorkerImpl rejects a VM that is off or suspended. It then issues
 * the reset, waits for the job, and confirms that the VM is powered on before updating the status.
 */
#region using
using System.Management;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
#endregion

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// IReset実装クラス
    /// </summary>
    public class Reset : HyperVPowerOperation, IReset
    {
        /// <summary>
        /// タイムアウトのプロパティ名です。
        /// </summary>
        private static readonly string KEY_TIMEOUT = "ResetTimeout";

        /// <summary>
        /// デフォルトのタイムアウト(秒)です。
        /// </summary>
        private static readonly int defaultTimeout = 120;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="manager">VMサーバ</param>
        /// <param name="machine">仮想サーバマシン</param>
        public Reset(Manager manager, Machine machine)
            : this(manager, machine, GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
        }

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="manager">VMサーバ</param>
        /// <param name="machine">仮想サーバマシン</param>
        /// <param name="timeout">タイムアウト(ミリ秒)</param>
        public Reset(Manager manager, Machine machine, int timeout)
            : base(manager, machine, timeout)
        {
        }

        /// <summary>
        /// オペレーション実装
        /// </summary>
        protected override void WorkerImpl()
        {
            CheckVM();
            // The power status is requested as part of the lookup and read from the property, not
            // through TryGetPowerStatus.
            HyperVVM vm = this.SearchVM(RequiredVMInfo.PowerStatus);

            PowerStatus status = vm.PowerStatus;
            // Both checks run, so a VM that is off or suspended is refused before any reset is
            // sent.
            CheckInvalidPowerStatus(status, PowerStatus.PowerOff);
            CheckInvalidPowerStatus(status, PowerStatus.Suspend);

            //リセット
            uint retVal = vm.Reset(out this.job);
            // Job completion is awaited before the power state is checked, so the check sees the
            // state after the reset.
            WaitForJobCompleted(retVal);

            //電源ステータスの確認
            CheckPowerState(vm, PowerStatus.PowerOn);

            //"電源ON","正常"に設定
            UpdateCmdbMachineStatus(PowerStatus.PowerOn, OperatingSystemStatus.Normal);
        }
    }
}

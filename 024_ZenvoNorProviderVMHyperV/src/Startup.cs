/*
 * Powers on a Hyper-V virtual machine and then checks its operating system through
 * CheckOperationSystemStatus. The default timeout uses the startup setting inherited from the base
 * operation; a second constructor takes milliseconds directly. The VM is kept in a field so that
 * ResumeImpl can hand it to StartupResumeImpl. ResumeExceptionProcess always uses the startup
 * exception handler.
 */
#region using
using System;
using System.Management;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
#endregion

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// IStartup 実装クラス
    /// </summary>
    public class Startup : HyperVPowerOperation, IStartup
    {
        /// <summary>
        /// Set by WorkerImpl and read by ResumeImpl, so a resume depends on WorkerImpl having found
        /// the VM.
        /// </summary>
        private HyperVVM vm;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="manager">VMサーバ</param>
        /// <param name="machine">仮想サーバマシン</param>
        public Startup(Manager manager, Machine machine)
            : base(manager, machine, GetTimeout(HyperVPowerOperation.KEY_STARTUP_TIMEOUT, HyperVPowerOperation.defaultStartupTimeout) * 1000)
        {
        }
        
        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="manager">VMサーバ</param>
        /// <param name="machine">仮想サーバマシン</param>
        /// <param name="timeout">タイムアウト(ミリ秒)</param>
        public Startup(Manager manager, Machine machine, int timeout)
            : base(manager, machine, timeout)
        {
        }

        /// <summary>
        /// オペレーション実装
        /// </summary>
        protected override void WorkerImpl()
        {
            CheckVM();
            vm = this.SearchVM(RequiredVMInfo.NIC);

            // Any status other than PowerOn, including suspended, leads to a power-on. A VM that
            // is already on skips straight to the OS check without a status update.
            PowerStatus status = vm.TryGetPowerStatus();

            //電源ステータスの確認
            if (status != PowerStatus.PowerOn)
            {
                //起動実行
                uint retVal = vm.PowerOn(out this.job);

                //戻り値の確認
                WaitForJobCompleted(retVal);

                //電源ステータスの確認
                CheckPowerState(vm, PowerStatus.PowerOn);

                //"電源ON","正常"に設定
                UpdateCmdbMachineStatus(PowerStatus.PowerOn, OperatingSystemStatus.Stopped);
            }

            // Reached on both paths, so progress is 20 before the OS check whether or not a
            // power-on was needed.
            ProgressPercentage = 20;

            //適用されたIPのMACチェック
            this.CheckOperationSystemStatus(vm);
        }


        /// <summary>
        /// ResumeImpl処理を実装します。
        /// </summary>
        protected override void ResumeImpl()
        {
            this.StartupResumeImpl(vm);
        }

        /// <summary>
        /// リジューム例外処理
        /// </summary>
        /// <param name="e">例外</param>
        /// <returns>例外。例外発生しない場合<code>NULL</code></returns>
        protected override Exception ResumeExceptionProcess(Exception e)
        {
            return StartupResumeExceptionProcess(e);
        }
    }
}

/*
 * Suspends a Hyper-V virtual machine and records it as suspended and stopped. The timeout comes
 * from SuspendTimeout, 180 seconds by default, converted to milliseconds. WorkerImpl rejects a VM
 * that is off and skips one that is already suspended. Otherwise it saves a clustered VM through
 * its cluster resource, or runs a suspend job and waits for it, then confirms the suspended state.
 * The status update at the end runs on both paths.
 */
using System.Management;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// 一時停止オペレーションクラスです
    /// </summary>
    public class Suspend : HyperVPowerOperation, ISuspend
    {
        /// <summary>
        /// タイムアウトのプロパティ名です。
        /// </summary>
        private static readonly string KEY_TIMEOUT = "SuspendTimeout";

        /// <summary>
        /// デフォルトのタイムアウト(秒)です。
        /// </summary>
        private static readonly int defaultTimeout = 180;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="manager">VMサーバ</param>
        /// <param name="machine">一時停止を行う仮想サーバマシン</param>
        public Suspend(Manager manager, Machine machine)
            : base(manager, machine, GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
        }

        /// <summary>
        /// オペレーション実装
        /// </summary>
        protected override void WorkerImpl()
        {
            CheckVM();
            HyperVVM vm = this.SearchVM(RequiredVMInfo.Migration);

            PowerStatus status = vm.TryGetPowerStatus();

            //電源ステータスの確認
            CheckInvalidPowerStatus(status, PowerStatus.PowerOff);
            // An already suspended VM is not an error; the status is still written below.
            if (PowerStatus.Suspend == status)
            {
                Debug.Log("already suspended.");
            }
            else
            {
                //サスペンド操作
                if (vm.IsClustered)
                {
                    // A clustered VM is suspended by taking its cluster resource offline with the
                    // Save action; the resource object is disposed afterwards.
                    this.cluster = GetCluster(Manager);
                    using (ManagementObject vmMo = this.cluster.GetVMResourceSelected(vm, null))
                    {
                        ProgressPercentage = 20;

                        this.TakeVMOffline(vm, OfflineAction.Save, vmMo);
                    }
                }
                else
                {
                    uint retVal = vm.Suspend(out this.job);

                    // Progress is reported before the wait, so it shows 20 while the suspend job
                    // is still running.
                    ProgressPercentage = 20;

                    //戻り値の確認
                    WaitForJobCompleted(retVal);
                }

                //電源ステータスの確認
                CheckPowerState(vm, PowerStatus.Suspend);
            }

            //"一時停止","正常"に設定
            UpdateCmdbMachineStatus(PowerStatus.Suspend, OperatingSystemStatus.Stopped);
        }
    }
}

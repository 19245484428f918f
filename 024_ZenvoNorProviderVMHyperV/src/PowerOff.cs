/*
 * Puts a Hyper-V virtual machine into the powered-off state and records it as powered off and
 * stopped. The timeout comes from the PowerOffTimeout setting, 60 seconds by default, and is
 * multiplied by 1000 to give milliseconds for the base operation. WorkerImpl rejects a suspended
 * VM and skips the power-off if the VM is already off. Otherwise it turns the VM off, either
 * through its cluster resource or through a job it waits on, and then confirms the new power
 * state. The status update at the end runs on both paths.
 */
using System.Management;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// IPowerOff 実装クラスです
    /// </summary>
    public class PowerOff : HyperVPowerOperation, IPowerOff
    {
        /// <summary>
        /// タイムアウトのプロパティ名です。
        /// </summary>
        private static readonly string KEY_TIMEOUT = "PowerOffTimeout";

        /// <summary>
        /// デフォルトのタイムアウト(秒)です。
        /// </summary>
        private static readonly int defaultTimeout = 60;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="manager">VMサーバ</param>
        /// <param name="machine">仮想サーバマシン</param>
        public PowerOff(Manager manager, Machine machine)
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
            CheckInvalidPowerStatus(status, PowerStatus.Suspend);
            // An already halted VM is not an error; only the power-off is skipped, and the status
            // is still written below.
            if (PowerStatus.PowerOff == status)
            {
                Debug.Log("already halted.");
            }
            else
            {
                //電源OFF操作
                if (vm.IsClustered)
                {
                    // A clustered VM is turned off by taking its cluster resource offline rather
                    // than through the VM itself; the cluster is kept in the inherited field.
                    this.cluster = GetCluster(Manager);
                    // The using block disposes the selected resource object once the offline call
                    // returns or throws.
                    using (ManagementObject vmMo = this.cluster.GetVMResourceSelected(vm, null))
                    {
                        this.TakeVMOffline(vm, OfflineAction.TurnOff, vmMo);
                    }
                }
                else
                {
                    // The return value and the job stored in the inherited field are what
                    // WaitForJobCompleted checks next.
                    uint retVal = vm.PowerOff(out this.job);

                    //戻り値の確認
                    WaitForJobCompleted(retVal);
                }

                //電源ステータスの確認
                CheckPowerState(vm, PowerStatus.PowerOff);
            }

            //"電源OFF","正常"に設定
            UpdateCmdbMachineStatus(PowerStatus.PowerOff, OperatingSystemStatus.Stopped);
        }
    }
}

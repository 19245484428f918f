/*
 * Hard-resets a VMware virtual machine through vm.Reset after checking the host's state and that
 * no task is active on the VM. Unless onlyCallApi is set, it then waits for the guest to run, for
 * its IP address and optionally for a green heartbeat. It reconnects for a vCenter appliance,
 * stores the resulting power and OS state in the CMDB and optionally sleeps before reporting 100%.
 */
using System;
using System.Threading;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 仮想マシンを物理的にリセットする操作を表します。
    /// </summary>
    public class Reset : PowerOperation, IReset, IResetRequest
    {
        private VirtualMachine vm;
        /// <summary>
        /// When true, the operation completes as soon as the reset task finishes, without waiting
        /// on the guest or updating the CMDB.
        /// </summary>
        private bool onlyCallApi;
        /// <summary>
        /// <see cref="Reset"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">接続先のVMware仮想化基盤。</param>
        /// <param name="machine">リセットする仮想マシン。</param>
        /// <exception cref="InvalidOperationException">
        /// プロバイダの種別が '<see cref="VMware"/>'と異なります。
        /// </exception>
        public Reset(Manager manager, Machine machine, bool onlyCallApi = false)
            : base(manager, machine, VMwareOperation.GetTimeout("Reset", 380))
        {
            this.onlyCallApi = onlyCallApi;
        }

        /// <summary>
        /// VMware の仮想マシンをリセットします。
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);

            // VIServer に接続する。
            CheckManagerConnectionStatus();
            Manager managerOfVm = null;
            // A vCenter appliance VM is reached through the manager DbUtil.GetVmsManager returns
            // for it; that same manager is reused when reconnecting below.
            if (Machine.IsVCenterApp())
            {
                managerOfVm = DbUtil.GetVmsManager(Machine);
            }
            else
            {
                managerOfVm = Manager;
            }
            Connection connection = GetConnection(managerOfVm);
            vm = FindVirtualMachine(connection, Machine);
            vm.RefreshAll();

            // 親ホストの VM 管理サーバーがダウン状態だったら、停止させる。
            CheckAssociatedEsxState(vm);

            // VM の操作中なら、停止させる。
            CheckNoActiveTask(vm);

            // Unlike reboot, the tools state is not checked, because the reset is requested
            // directly on the VM.
            WaitFor(vm.Reset());

            if (onlyCallApi)
            {
                ProgressPercentage = 100;
                VMwareOperation.Trace.Log("ok : " + Machine.Name);
                return;
            }

            VMwareOperation.Trace.Log("Start Wait OS Status == running : " + Machine.Name);
            WaitFor(vm, GuestState.running);

            //ゲストOSのIPアドレスが設定されるまでWAIT
            WaitForIpSettingGuestOsConfigured(vm);

            // The heartbeat wait runs only when the ResetWithHB registry value is 1 (default 0).
            if ((int)VMwareOperation.registry.GetRegistryValue("ResetWithHB", 0) == 1)
            {
                VMwareOperation.Trace.Log("Start Wait Heartbeat == green : " + Machine.Name);
                WaitFor(vm, ManagedEntityStatus.green);
                CheckHeartbeatStatus(vm, ManagedEntityStatus.green);
            }

            if (Machine.IsVCenterApp())
            {
                //VCenterApplianceの場合、VCenterが再起動していると接続できないので一度接続をつなぎなおす
                WaitForConnectedVCenterServer();
                // The reset may restart the vCenter itself, so the VM is found again from a new
                // connection before waiting for the guest.
                connection = GetConnection(managerOfVm);
                vm = FindVirtualMachine(connection, Machine);
                WaitFor(vm, GuestState.running);
            }

            vm.RefreshAll();
            // Power and OS status are both derived from the refreshed VM; the OS status also
            // depends on guest and tools state.
            UpdateCmdbMachineStatus(VMwareVirtualMachine.ConvertPS(vm.PowerState),
                VMwareVirtualMachine.ConvertOSS(vm.PowerState, vm.GuestState, vm.ToolsStatus));

            // オプション：完了報告前の待機時間。
            int sec = (int)VMwareOperation.registry.GetRegistryValue("WaitAfterReset", 0);
            // WaitAfterReset is in seconds, e.g. 5 sleeps 5,000 ms; 0 or a negative value skips
            // the wait.
            if (sec > 0)
            {
                Thread.Sleep(sec * 1000);
            }

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }
    }
}

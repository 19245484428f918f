/*
 * Base class for power operations on one VM. It holds the target Machine and offers the checks,
 * waits and CMDB writes that its subclasses combine. The status helpers set fields on Machine and
 * save it, while UpdateCmdbMachine rescans the VM and replaces Machine with the converted model.
 * Other helpers reject a suspended VM and translate a power-on failure caused by another ESX
 * holding the VM's files. The rest wait on the agent service, a registry-configured delay or the
 * VirtualCenter connection. Sleeps in these helpers block the calling thread.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// PowerOperation
    /// </summary>
    public abstract class PowerOperation : EntityOperation
    {
        /// <summary>
        /// Substring looked for in a GenericVmConfigFault reason to recognise a swap file held by
        /// another ESX.
        /// </summary>
        private const string SWAP_LOCKED_STRING = "No swap file";

        private Machine machine;

        /// <summary>
        /// Machine
        /// </summary>
        public Machine Machine
        {
            get
            {
                return this.machine;
            }
        }

        /// <summary>
        /// PowerOperation
        /// </summary>
        /// <param name="manager">対象の管理サーバ</param>
        /// <param name="machine">対象のMachine</param>
        protected PowerOperation(Manager manager, Machine machine, int timeout)
            : base(manager, timeout)
        {
            this.machine = machine;
        }

        /// <summary>
        /// VMのStatusの更新
        /// </summary>
        /// <param name="desired">VMのステータス</param>
        protected void UpdateCmdbMachineStatus(PowerStatus desired)
        {
            // The in-memory Machine is changed first and then written as a whole by UpdateMachine;
            // the two-argument overload below does the same with both fields.
            this.Machine.PowerStatus = desired;
            CmdbUtility.UpdateMachine(this.Machine);
        }

        /// <summary>
        /// VMのStatusの更新(OS)
        /// </summary>
        /// <param name="desired">VMのステータス</param>
        protected void UpdateCmdbMachineStatus(OperatingSystemStatus desired)
        {
            this.Machine.OperatingSystemStatus = desired;
            CmdbUtility.UpdateMachine(this.Machine);
        }

        /// <summary>
        /// VMのStatusの更新
        /// </summary>
        /// <param name="desired">VMのステータス</param>
        protected void UpdateCmdbMachineStatus(PowerStatus ps, OperatingSystemStatus os)
        {
            this.Machine.OperatingSystemStatus = os;
            this.Machine.PowerStatus = ps;
            CmdbUtility.UpdateMachine(this.Machine);
        }

        /// <summary>
        /// CMDBのVM情報を更新する
        /// </summary>
        /// <param name="vm">対象の仮想マシン</param>
        protected void UpdateCmdbMachine(VirtualMachine vm)
        {
            // Refresh and Scan come before Convert so the model reflects the VM's current state.
            // The result is stored as Optional and then replaces machine, so later calls see the
            // updated record.
            vm.RefreshAll();
            vm.Scan();
            VMwareVirtualMachine vmwareVm = VMwareVirtualMachine.Convert(vm, true);
            vmwareVm.Model.ManagedStatus = ManagedStatus.Optional;
            CmdbUtility.UpdateVM(this.machine, vmwareVm, ManagerType.Esxi, new NotifyMessageDelegate(this.NotifyMessage));
            this.machine = vmwareVm.Model;
        }

        /// <summary>
        /// ターゲットHost、CMDB の2重チェック
        /// </summary>
        /// <param name="vm">対象の仮想マシン</param>
        /// <returns />
        protected Manager CheckAssociatedEsxState(VirtualMachine vm)
        {
            return this.CheckAssociatedEsxState(vm, this.Machine);
        }

        /// <summary>
        /// MachineがSuspend状態のチェック
        /// </summary>
        /// <param name="vm"></param>
        protected void CheckMachineIsNotSuspend(VirtualMachine vm)
        {
            // A suspended VM first gets Stop/Ok written to the CMDB and then raises
            // InvalidStateException, so the caller stops but the record is corrected.
            if (vm.PowerState == VimApi.VirtualMachinePowerState.suspended)
            {
                //他の処理でPowerOffされたかもしれない
                UpdateCmdbMachineStatus(PowerStatus.Stop, OperatingSystemStatus.Ok);
                string message = string.Format(Resource.SuspendedPowerState, this.Machine.Name);
                VMwareOperation.Trace.Log(message);
                throw new InvalidStateException(message);
            }
        }

        /// <summary>
        /// VMが他のEsxから使われていないかチェック
        /// </summary>
        /// <param name="powerOnTask"></param>
        protected void CheckIsVmUsedByAnotherEsx(Task powerOnTask)
        {
            // A null task returns at once without any check.
            if (powerOnTask == null)
            {
                return;
            }
            
            // Both lock cases are tested only for a task in error that carries a fault. Anything
            // else, including other errors, goes to CheckTaskResult against ExpectedPowerOn.
            if (powerOnTask.State == VimApi.TaskInfoState.error && powerOnTask.Fault != null)
            {
                if (powerOnTask.Fault.fault is VimApi.GenericVmConfigFault)
                {
                    VimApi.GenericVmConfigFault f = (VimApi.GenericVmConfigFault)powerOnTask.Fault.fault;
                    if (!string.IsNullOrEmpty(f.reason) && f.reason.Contains(SWAP_LOCKED_STRING))
                    {
                        string message = string.Format(Resource.AnotherEsxHasLock, this.Machine.Name);
                        throw new InvalidVMServerException(message);
                    }
                }
                else if (powerOnTask.Fault.fault is VimApi.FileLocked)
                {
                    string message = string.Format(Resource.AnotherEsxHasLock, this.Machine.Name);
                    throw new InvalidVMServerException(message);
                }
            }

            CheckTaskResult(powerOnTask, ExpectedPowerOn);
        }

        /// <summary>
        /// VMwareAgentServiceの存在チェック
        /// </summary>
        /// <returns></returns>
        protected bool CheckVMwareAgentService(ref Connection conn)
        {
            try
            {
                // A successful connection is the only test of the service. An exception of any
                // type counts as not running and leaves conn unchanged.
                conn = GetConnection(Manager);
            }
            catch 
            {
                VMwareOperation.Verbose.Log(string.Format("Can not connect {0}", Manager.HostName));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定したサービスの起動または停止待ち
        /// </summary>
        /// <param name="timespan"></param>
        protected void WaitForVMwareAgentService(ref Connection conn, int timespan, bool started)
        {
            // The loop runs while the service state differs from started. With started true it
            // waits until a connection succeeds; with false it waits until connecting fails.
            // Example: timespan 5 sleeps 5000 ms per attempt, and TimeoutException is thrown once
            // TimeLeft is zero or below after a sleep.
            while (CheckVMwareAgentService(ref conn) ^ started)
            {
                Thread.Sleep(timespan*1000); //sec

                if (TimeLeft <= 0)
                {
                    throw new TimeoutException(Resource.VMwareAgentServiceTimeout);
                }
            }
        }

        /// <summary>
        /// ハードウェアエラー回避のため待つ
        /// </summary>
        protected void WaitBeforePowerOnTask()
        {
            // Registry value with a default of 10. For example, 10 sleeps 10000 ms, while 0 or a
            // negative value skips the wait.
            int waitBeforePowerOnTask = (int)VMwareOperation.registry.GetRegistryValue("WaitBeforePowerOnTask", 10);
            VMwareOperation.Trace.Log( string.Format( "Wait for {0} sec", waitBeforePowerOnTask ) );
            
            if(waitBeforePowerOnTask > 0)
            {
                System.Threading.Thread.Sleep(waitBeforePowerOnTask*1000); //sec
            }
        }

        /// <summary>
        /// VMwareVC が接続状態になるまで待つ
        /// </summary>
        protected void WaitForConnectedVCenterServer()
        {
            // SleepBeforeConnectionCheck 秒間 待機後、ConnectionCheckTimeout 秒間を上限に ConnectionWatcher で VMwareVC接続状態を確認
            int SleepBeforeConnectionCheck = RegistryUtility.TryGetDword("SleepBeforeConnectionCheck", 180);
            System.Threading.Thread.Sleep(SleepBeforeConnectionCheck * 1000); //sec
            int ConnectionCheckTimeout = RegistryUtility.TryGetDword("ConnectionCheckTimeout", 300);
            // The extension is made after the initial sleep, and the watcher then gets whatever
            // TimeLeft remains.
            this.ExtendTimeout(ConnectionCheckTimeout);
            WaitFor(new ConnectionWatcher(Manager), this.TimeLeft);
        }
    }
}

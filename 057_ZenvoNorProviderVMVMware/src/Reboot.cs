/*
 * Reboots a VMware virtual machine or an ESX host, depending on what Machine is. For a virtual
 * machine, WorkerImpl dispatches on a phase number from 1 to 6, and the phases share state through
 * fields. Phase 1 finds vm and shuts it down or powers it off. Phase 2 starts power-on and stores
 * task, which phase 3 checks before waiting for the guest to run. Phase 4 waits for the IP and
 * optional heartbeat and gathers VmServerManager and OsServiceSettings. Phase 5 creates Script and
 * phase 6 checks it; CleanUpOperation disposes it. For a host, the whole reboot runs in one call,
 * through vCenter or standalone.
 */
using System;
using System.Threading;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 電源オフでない仮想マシンをリブートする操作を表します。
    /// </summary>
    public class Reboot : PowerOperation, IReboot
    {
        /// <summary>
        /// Name of the registry value whose number (default 10) is passed as the sleep time to
        /// WaitForVMwareAgentService in the standalone host reboot.
        /// </summary>
        private const string RebootSleepTimeSpan = "RebootSleepTimeSpan";

        /// <summary>
        /// Power-on task started in phase 2 and checked against ExpectedPowerOn in phase 3.
        /// </summary>
        private Task task;
        /// <summary>
        /// Manager returned by CheckAssociatedEsxState in phase 4, passed to the service start
        /// check in phase 5.
        /// </summary>
        private Manager VmServerManager;
        /// <summary>
        /// Only the OS service settings with WaitForStartup set; an empty array ends the reboot at
        /// phase 4.
        /// </summary>
        private OsServiceSetting[] OsServiceSettings;
        /// <summary>
        /// Created by InvokeWaitForServiceStarted in phase 5, awaited there, checked in phase 6 and
        /// disposed in CleanUpOperation.
        /// </summary>
        private GuestOsScript Script;
        private readonly CustomProfile CustomProfile;
        private readonly CustomPropertyUtils CustomProperties;

        /// <summary>
        /// 対象の仮想マシンの VirtualMachine オブジェクトを取得します。
        /// </summary>
        private VirtualMachine vm;

        /// <summary>
        /// <see cref="Reboot"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">接続先の VMware 仮想化基盤。</param>
        /// <param name="machine">リブートする仮想マシン。</param>
        /// <exception cref="InvalidOperationException">
        /// プロバイダの種別が '<see cref="VMware"/>'と異なります。
        /// </exception>
        public Reboot(Manager manager, Machine machine)
            : base(manager, machine, VMwareOperation.GetTimeout("Reboot", 600))
        {
            // GetRunningInfo fills all five by reference; only the custom profile and property
            // helper are kept, for phase 5.
            ServerDefinition def = null;
            ServerGroup vmsGroup = null, managerGroup = null;
            CustomProfile cp = null;
            CustomPropertyUtils cpUtils = null;
            DbUtil.GetRunningInfo(machine, ref def, ref vmsGroup, ref managerGroup, ref cp, ref cpUtils);
            CustomProfile = cp;
            CustomProperties = cpUtils;
        }

        /// <summary>
        /// VMware のVMを操作します。
        /// </summary>
        protected override void WorkerImpl(int phase)
        {
            // The phase number is used only for virtual machines; the host branches ignore it.
            if (IsVMwareVirtualMachine(Machine))
            {
                switch (phase)
                {
                    case 1: WorkerPhase1(); break;
                    case 2: WorkerPhase2(); break;
                    case 3: WorkerPhase3(); break;
                    case 4: WorkerPhase4(); break;
                    case 5: WorkerPhase5(); break;
                    case 6: WorkerPhase6(); break;
                }
            }
            else if (IsVMwareVMServer(Machine))
            {
                // The configured seconds (default 1800) are turned into milliseconds, e.g. 1800
                // becomes 1,800,000. A manager type other than the two checked does nothing.
                Timeout = VMwareOperation.GetTimeout("VMServerReboot", 1800) * 1000;
                if (Manager.Type == ManagerType.VMwareVCService)
                {
                    RebootEsxServer();
                }
                else if (Manager.Type == ManagerType.VMwareVMwareVC)
                {
                    RebootStandaloneEsxServer();
                }
            }
            else
            {
                // Reached when Machine is neither a VMware virtual machine nor a VMware host.
                throw new ArgumentException(Resource.InternalError);
            }
        }

        private void WorkerPhase1()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);

            // VIServer に接続する。
            CheckManagerConnectionStatus();
            Manager managerOfVm = null;
            // A vCenter appliance VM is looked up through the manager DbUtil.GetVmsManager returns
            // for it, not through the manager this operation targets.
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
            // Refreshes the VM so the checks and the trace below see its current tools, power and
            // guest state.
            vm.RefreshAll();

            // 親ホストの VM 管理サーバーがダウン状態だったら、停止させる。
            CheckAssociatedEsxState(vm);

            // VM の操作中なら、停止させる。
            CheckNoActiveTask(vm);

            // VM が停止中なら、停止させる。
            CheckMachineIsNotSuspend(vm);

            VMwareOperation.Trace.Log(string.Format("Tools = [{0}] Power = [{1}] HeartBeat = [{2}] State = [{3}] Ready=[{4}]",
                vm.ToolsStatus, vm.PowerState, vm.HeartbeatStatus, vm.GuestState, vm.OperationsReady));
            VMwareOperation.Trace.Log("IpAddress = " + vm.IPAddress);

            // vm.OperationsReady が false の間はアクセスできない仕様のため、復活するまで待つ
            try
            {
                // A timeout while waiting is ignored, and the reboot goes on with whatever state
                // the VM has.
                WaitForStable(vm);
            }
            catch (TimeoutException) { }
            // With tools missing or stopped on a powered-on VM, the VM is powered off directly.
            // The flag then skips the guest shutdown below.
            bool forcedPowerOff = false;
            if (vm.ToolsStatus == VirtualMachineToolsStatus.toolsNotInstalled ||
                vm.ToolsStatus == VirtualMachineToolsStatus.toolsNotRunning)
            {
                if (vm.PowerState == VirtualMachinePowerState.poweredOn)
                {
                    VMwareOperation.Trace.Log("VMware Tools is not running.");
                    NotifyMessage(string.Format(Resource.VMwareToolsNotRunning, Machine.Name));
                    WaitFor(vm.PowerOff(), ExpectedPowerOff);
                    forcedPowerOff = true;
                }
            }
            // The guest shutdown path is used only when no forced power-off happened, the guest is
            // not notRunning and the power is not off. For example, tools running, guest running
            // and poweredOn lead to TryShutdownAndPowerOff.
            if (!forcedPowerOff &&
                vm.GuestState != GuestState.notRunning &&
                vm.PowerState != VirtualMachinePowerState.poweredOff)
            {
                VMwareOperation.Trace.Log("Start Shutdown : " + Machine.Name);

                //VIM.VirtualMachine.ShutdownGuest() では OS シャットダウン中にエラー応答が返る場合があり、
                //結果として『仮想マシンがビジー状態のため、切断された』イベントが発生してしまう。
                //本メソッドでは VirtualMachine.ShutdownGuest() と VirtualMachine.PowerOff() を呼び分ける。
                Task task = vm.TryShutdownAndPowerOff();

                //null が返却された場合は下記メソッド以降は実施不要
                if (task != null)
                {
                    WaitFor(task, ExpectedPowerOff);
                }
            }

            // 70% （SuspendUntil までの時間がかかるため、それまでは 20% とする。）
            ProgressPercentage = 20;

            // HeartBeat が Gray まで待つはここではない。NOT_RESPONDING の場合
            // Hearbeat は GREEN のままで、Power も poweredOn のままなので･･･
            if ((int)VMwareOperation.registry.GetRegistryValue("RebootWithHB", 0) == 1)
            {
                VMwareOperation.Trace.Log("Start Wait Heartbeat == gray : " + Machine.Name);
                WaitFor(vm, ManagedEntityStatus.gray);
            }

            VMwareOperation.Trace.Log("Start Wait powerstatus == off : " + Machine.Name);
            // The limit is BeforeForcePowerOff seconds (default 300) times 1000, i.e. 300,000 ms.
            SuspendUntil(vm, VirtualMachinePowerState.poweredOff,
                VMwareOperation.GetTimeout("BeforeForcePowerOff", 300) * 1000);

            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }

        private void WorkerPhase2()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);

            // The CMDB records power off before power-on begins, so the stored state matches the
            // VM between phases.
            UpdateCmdbMachineStatus(PowerStatus.PowerOff, OperatingSystemStatus.Unknown);

            // 50%
            ProgressPercentage = 50;

            //割り込みイベントが PowerOn のタスクが終わってない状態で VMware に来ると、エラーとなる。
            WaitBeforePowerOnTask();

            // PowerOn -l 処理 *****
            VMwareOperation.Trace.Log("Start PowerOn_Task : " + Machine.Name);
            // Kept in the field, not a local, so phase 3 can check this task's result after the
            // suspension.
            task = vm.PowerOn();

            SuspendUntil(task);

            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }

        private void WorkerPhase3()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);

            // ここまで来れば、 まず致命的なエラーはないはずだが、念の為
            CheckTaskResult(task, ExpectedPowerOn);

            // Power is recorded as on while the OS state stays Unknown until phase 4 reads the
            // guest state.
            UpdateCmdbMachineStatus(PowerStatus.PowerOn, OperatingSystemStatus.Unknown);

            VMwareOperation.Trace.Log("Start Wait OS Status == running : " + Machine.Name);
            SuspendUntil(vm, GuestState.running);

            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }

        private void WorkerPhase4()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);

            // 80%
            ProgressPercentage = 80;

            //ゲストOSのIPアドレスが設定されるまでWAIT
            WaitForIpSettingGuestOsConfigured(vm);

            if ((int)VMwareOperation.registry.GetRegistryValue("RebootWithHB", 0) == 1)
            {
                VMwareOperation.Trace.Log("Start Wait Heartbeat == green : " + Machine.Name);
                WaitFor(vm, ManagedEntityStatus.green);
                CheckHeartbeatStatus(vm, ManagedEntityStatus.green);
            }

            // For the appliance, the VM is looked up again from a fresh connection through
            // Manager, so later calls use the re-established session.
            if (Machine.IsVCenterApp())
            {
                //VCenterApplianceの場合、VCenterが再起動していると接続できないので一度接続をつなぎなおす
                WaitForConnectedVCenterServer();
                Connection connection = GetConnection(Manager);
                vm = FindVirtualMachine(connection, Machine);
                WaitFor(vm, GuestState.running);
            }
            vm.RefreshAll();
            // The final status is derived from the refreshed power, guest and tools state
            // together.
            UpdateCmdbMachineStatus(VMwareVirtualMachine.ConvertOSS(vm.PowerState, vm.GuestState, vm.ToolsStatus));

            // An optional delay in seconds before finishing, e.g. 30 sleeps 30,000 ms; 0 or a
            // negative value skips it.
            int sec = (int)VMwareOperation.registry.GetRegistryValue("WaitAfterReboot", 0);
            if (sec > 0)
            {
                Thread.Sleep(sec * 1000);
            }

            VmServerManager = CheckAssociatedEsxState(vm);
            // Only services marked WaitForStartup are checked; with none the operation completes
            // here at 100%.
            OsServiceSettings = DbUtil.GetOsServiceSettings(Machine).Where(s => s.WaitForStartup).ToArray();
            if (OsServiceSettings.Length <= 0)
            {
                ProgressPercentage = 100;
                VMwareOperation.Trace.Log("ok : " + Machine.Name);
                return;
            }
            // Without VMware Tools installed, the service check is skipped with a warning and the
            // operation still completes at 100%.
            if (vm.ToolsStatus == VirtualMachineToolsStatus.toolsNotInstalled)
            {
                var message = string.Format(Resource.VMwareToolsNotInstalled, Machine.Name);
                Logger.Out.Trace1(message);
                NotifyMessage(EventHistoryLevel.Warning, message);
                ProgressPercentage = 100;
                VMwareOperation.Trace.Log("ok : " + Machine.Name);
                return;
            }
            // Display names are joined with commas for the start message, e.g. two services become
            // "A,B".
            var serviceNames = string.Join(",", OsServiceSettings.Select(s => s.DisplayName));
            var mes = string.Format(Resource.ServiceStartupConfirmStart, Machine.Name, serviceNames);
            Logger.Out.Trace1(mes);
            NotifyMessage(mes);

            VMwareOperation.Trace.Log("Wait for operations ready  : " + Machine.Name);
            // Phase 4 ends suspended until GuestOsOperationReady is met for this VM, so phase 5
            // starts with guest operations available.
            SuspendUntil(vm, new GuestOsOperationReady(vm));
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }

        private void WorkerPhase5()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);

            // スクリプトの始動に必要な手続きを呼び出す。
            try
            {
                DeployFile df;
                // TimeLeft is in milliseconds and is passed as whole seconds, e.g. 125,400 becomes
                // 125. InvokeWaitForServiceStarted sets Script through out.
                InvokeWaitForServiceStarted(vm, Machine, OsServiceSettings, VmServerManager, CustomProfile, CustomProperties, TimeLeft / 1000, out df, out Script);

                // A null script becomes an OperationException, which the catch below wraps like
                // any other failure.
                if (Script.IsNull())
                {
                    throw new OperationException(string.Format(Resource.NotFoundGuestOsAuthentication, Machine.Name));
                }
            }
            catch (Exception ex)
            {
                Logger.Out.Exception(ex);
                throw new InvalidStateException(string.Format(Resource.FailedWaitForOsServiceStarted, Machine.Name, ex.Message));
            }

            VMwareOperation.Trace.Log("Start Wait Service Status == running : " + Machine.Name);

            // The mapping's predicate accepts every exception, with InvalidStateException as the
            // target type.
            SetExceptionMap(e => true, typeof(InvalidStateException));
            SuspendUntil(Script);
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }

        private void WorkerPhase6()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);
            try
            {
                // Same millisecond-to-second conversion as phase 5; any failure of the check is
                // rethrown as InvalidStateException.
                CheckServiceStartedScript(Machine, Script, TimeLeft / 1000);
            }
            catch (Exception ex)
            {
                Logger.Out.Exception(ex);
                throw new InvalidStateException(string.Format(Resource.FailedWaitForOsServiceStarted, Machine.Name, ex.Message));
            }

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }

        /// <summary>
        /// バックグラウンド処理を再開したときの呼び出し。
        /// この操作専用のトレース記録を生成する。
        /// </summary>
        protected override void ResumeWorkerLog()
        {
            // Base logging runs first, then this operation's own trace line.
            base.ResumeWorkerLog();
            VMwareOperation.Trace.Log(OperationName + " : " + Machine.Name);
        }

        /// <summary>
        /// 操作終了時の解放処理。
        /// スクリプトを解放する。
        /// </summary>
        protected override void CleanUpOperation()
        {
            // The finally makes base cleanup run even if disposing the script throws. A
            // VMwareMessagingException is reported at its own level instead of propagating.
            try
            {
                if (Script.IsNotNull())
                {
                    try
                    {
                        Script.Dispose();
                    }
                    catch (VMwareMessagingException ex)
                    {
                        NotifyMessage(ex.Level, ex.Message);
                    }
                }
            }
            finally
            {
                base.CleanUpOperation();
            }
        }


        /// <summary>
        /// Reboots a host through vCenter. It refuses hosts without reboot capability, hosts not
        /// connected, and hosts with any active VM. It then watches the host disconnect and later
        /// reconnect, updating the CMDB after each. A watcher abort aborts the current thread.
        /// </summary>
        private void RebootEsxServer()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);
            Connection connection = GetConnection(Manager);
            HostSystem host = FindHostSystem(connection, Machine);
            HostCapability hostCapability = host.RefreshCapability();
            if (!hostCapability.rebootSupported)
            {
                String message = string.Format(Resource.RebootNotSupported, Machine.Name);
                VMwareOperation.Trace.Log(message);
                throw new NotSupportedException(message);
            }

            if (!IsHostConnected(host))
            {
                String message = string.Format(Resource.CannotRebootEsx, Machine.Name);
                VMwareOperation.Trace.Log(message);
                throw new OperationException(message);
            }
            VirtualMachine[] activeVms = host.GetActiveVirtualMachines();
            // A single active virtual machine is enough to refuse the reboot with
            // InvalidStateException.
            if (activeVms.Length > 0)
            {
                String message = string.Format(Resource.ActiveVMExists, Machine.Name);
                VMwareOperation.Trace.Log(message);
                throw new InvalidStateException(message);
            }

            Task task = host.Reboot(true);
            WaitFor(task);
            ProgressPercentage = 20;

            // WaitProperty のタイムアウト期間が足りないので独自に監視する。
            Manager manager = DbUtil.GetInstalledManager(Machine);
            // The first watch is built with true and the second with false. Power off is recorded
            // after the first and power on after the second.
            VMwareWatcher watcher = new VMwareWatcher(this, new HostConnectionWatcher(host, true), Manager, TimeLeft);
            OperationWait(watcher);
            if (watcher.Aborted)
            {
                Thread.CurrentThread.Abort();
            }

            UpdateCmdbMachineStatus(PowerStatus.PowerOff, OperatingSystemStatus.Unknown);

            // Exceptions 50%
            ProgressPercentage = 50;

            HostConnectionWatcher rebootWatcher = new HostConnectionWatcher(host, false);
            WaitFor(rebootWatcher, TimeLeft);

            UpdateCmdbMachineStatus(PowerStatus.PowerOn, OperatingSystemStatus.PowerOn);
            // The manager read from GetInstalledManager is marked Succeeded unconditionally in
            // this path.
            DbUtil.UpdateManagerConnection(manager, ConnectionStatus.Succeeded);

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }

        /// <summary>
        /// Reboots a host through a standalone manager with the same checks as RebootEsxServer. It
        /// differs in four ways. Waiting on the reboot task is optional. Errors from the disconnect
        /// watch are ignored except a timeout. The connection is re-established through
        /// WaitForVMwareAgentService before the reconnect watch. The manager is marked Succeeded
        /// only if it was not Failed before.
        /// </summary>
        private void RebootStandaloneEsxServer()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);
            int sleepTime = (int)VMwareOperation.registry.GetRegistryValue(RebootSleepTimeSpan, 10);

            Connection connection = GetConnection(Manager);
            HostSystem host = FindHostSystem(connection, Machine);
            HostCapability hostCapability = host.RefreshCapability();
            if (!hostCapability.rebootSupported)
            {
                String message = string.Format(Resource.RebootNotSupported, Machine.Name);
                VMwareOperation.Trace.Log(message);
                throw new NotSupportedException(message);
            }

            if (!IsHostConnected(host))
            {
                String message = string.Format(Resource.CannotRebootEsx, Machine.Name);
                VMwareOperation.Trace.Log(message);
                throw new OperationException(message);
            }
            VirtualMachine[] activeVms = host.GetActiveVirtualMachines();
            if (activeVms.Length > 0)
            {
                String message = string.Format(Resource.ActiveVMExists, Machine.Name);
                VMwareOperation.Trace.Log(message);
                throw new InvalidStateException(message);
            }
            Task task = host.Reboot(true);
            ProgressPercentage = 20;
            // The reboot task is awaited only when the WaitForEsxiRebootTask DWORD is 1; by
            // default the code goes straight to watching the connection.
            if (RegistryUtility.TryGetDword("WaitForEsxiRebootTask", 0) == 1)
            {
                //ホスト再起動用のタスクが完了するまで待機する。
                WaitFor(task);
            }

            // WaitProperty のタイムアウト期間が足りないので独自に監視する。
            VMwareWatcher watcher = null;
            try
            {
                watcher = new VMwareWatcher(this, new HostConnectionWatcher(host, true), Manager, TimeLeft);
                OperationWait(watcher);
            }
            catch
            {
                //ホストによってはVirtual Centerへの再接続のタイミングをとることが難しいので
                //STEP1で発生した例外は無視する。
                VMwareOperation.Trace.Log("Force disconnect to " + Machine.Name);
            }
            if (watcher != null && watcher.Aborted)
            {
                Thread.CurrentThread.Abort();
            }
            //タイムアウトの場合は中断
            if (watcher.Exception is TimeoutException)
            {
                throw watcher.Exception;
            }

            // Read before the status updates so the pre-reboot ConnectionStatus can decide the
            // final update below.
            Manager manager = DbUtil.GetInstalledManager(Machine);

            UpdateCmdbMachineStatus(PowerStatus.PowerOff, OperatingSystemStatus.Unknown);

            // Exceptions 50%
            ProgressPercentage = 50;

            // The connection is passed by reference and may be replaced. The host is therefore
            // looked up again from the connection it leaves.
            WaitForVMwareAgentService(ref connection, sleepTime, true);

            host = FindHostSystem(connection, Machine);
            VMwareWatcher rebootWatcher = new VMwareWatcher(this, new HostConnectionWatcher(host, false), Manager, TimeLeft);
            OperationWait(rebootWatcher);
            if (rebootWatcher.Aborted)
            {
                Thread.CurrentThread.Abort();
            }
            if (rebootWatcher.Exception is TimeoutException)
            {
                throw rebootWatcher.Exception;
            }
            UpdateCmdbMachineStatus(PowerStatus.PowerOn, OperatingSystemStatus.PowerOn);
            //リブート前のステータスが不通でない場合のみステータスを検出成功に変更する
            if (manager.ConnectionStatus != ConnectionStatus.Failed)
            {
                DbUtil.UpdateManagerConnection(manager, ConnectionStatus.Succeeded);
            }

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }
    }
}

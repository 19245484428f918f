/*
 * Powers on a VMware virtual machine and waits for it to become usable, in up to four phases
 * dispatched by WorkerImpl. Phase 1 finds the machine, powers it on if needed and waits for the
 * guest to run. Phase 2 optionally waits for IP setup and a green heartbeat, records the OS status
 * in the CMDB and, unless quick, loads the OS services to wait for. Phase 3 starts a guest script
 * that waits for those services, and phase 4 checks its outcome. The fields vm, OsServiceSettings,
 * VmServerManager and Script are filled by earlier phases and read by later ones, so the phases
 * must run in order.
 */
using System;
using System.Linq;
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{

    public class Startup : PowerOperation, IStartup
    {
        private bool isQuick;

        public bool IsQuick { get { return isQuick; } }

        public Startup(Model.Manager manager, Model.Machine machine, bool isQuick)
            : base(manager, machine, VMwareOperation.GetTimeout("Startup", 600))
        {
            this.isQuick = isQuick;
            // These locals are only out-slots for GetRunningInfo. Only the custom profile and
            // property helper are kept, for the service-wait script in phase 3.
            Model.ServerDefinition sd = null;
            Model.ServerGroup vsg = null;
            Model.ServerGroup csg = null;
            Model.CustomProfile cp = null;
            CustomPropertyUtils cpu = null;
            DbUtil.GetRunningInfo(machine, ref sd, ref vsg, ref csg, ref cp, ref cpu);
            CustomProfile = cp;
            CustomProperties = cpu;
        }

        public Startup(Model.Manager manager, Model.Machine machine)
            : this(manager, machine, false)
        {
        }

        private VirtualMachine vm;

        protected override void WorkerImpl(int phase)
        {
            switch (phase)
            {
                case 1: WorkerPhase1(); return;
                case 2: WorkerPhase2(); return;
                case 3: WorkerPhase3(); return;
                case 4: WorkerPhase4(); return;
                default: return;
            }
        }

        // Startup; Start Service (1/4) ---------------------------
        private void WorkerPhase1()
        {
            VMwareOperation.Trace.Log(string.Format("called : {0} quick:{1}", Machine.Name, IsQuick.ToString()));
            CheckManagerConnectionStatus();

            Connection connection = this.GetConnection(Manager);

            VirtualMachine vm = this.FindVirtualMachine(connection, Machine);
            // Kept in the field because phases 2 and 3 work on the same machine object without
            // looking it up again.
            this.vm = vm;
            vm.RefreshAll();

            VMwareOperation.Trace.Log(string.Format("Tools = [{0}] Power = [{1}] HeartBeat = [{2}] State = [{3}] Ready=[{4}]", vm.ToolsStatus, vm.PowerState, vm.HeartbeatStatus, vm.GuestState, vm.OperationsReady));
            VMwareOperation.Trace.Log("IpAddress = " + vm.IPAddress);
            this.CheckAssociatedEsxState(vm);

            bool isPoweredOn = vm.PowerState == VirtualMachinePowerState.poweredOn;
            // An already running machine skips the power-on steps but still goes through the CMDB
            // update and the wait for the guest.
            if (!isPoweredOn)
            {
                this.CheckNoActiveTask(vm);

                // 拡張コンフィグを設定
                var t = vm.SetExtraConfig("uuid.action", "keep");
                if (t != null)
                    this.WaitFor(t);

                Task task = this.WaitForTask(vm.PowerOn());
                try
                {
                    this.CheckIsVmUsedByAnotherEsx(task);
                }
                catch (InvalidVMServerException e)
                {
                    // A power-on rejected as used by another ESX is retried once after a pause.
                    // The default registry value of 1 gives a 1000 ms sleep.
                    try
                    {
                        VMwareOperation.Trace.Log(e.Message);
                        int time = (int)VMwareOperation.registry.GetRegistryValue("WaitForRetryPowerOn", 1);
                        VMwareOperation.Trace.Log("Retry PowerOn_Task after Sleep : " + time);
                        System.Threading.Thread.Sleep(time * 1000);
                        Task retryTask = this.WaitForTask(vm.PowerOn());
                        this.CheckIsVmUsedByAnotherEsx(retryTask);

                    }
                    catch (Exception e2)
                    {
                        VMwareOperation.Trace.Log(e2.Message);
                        // If the retry also fails, the first rejection's message and exception are
                        // what the caller sees, not the retry's.
                        throw new InvalidVMServerException(e.Message, e);
                    }
                }
            }

            // The CMDB is marked On, and progress set to 20, only after power-on succeeded or the
            // machine was already on.
            UpdateCmdbMachineStatus(PowerStatus.On);
            base.ProgressPercentage = 20;
            VMwareOperation.Trace.Log("Start Wait OS Status == running : " + Machine.Name);
            this.SuspendUntil(vm, GuestState.running);
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }
        private void WorkerPhase2()
        {
            VMwareOperation.Trace.Log(string.Format("called : {0} quick:{1}", Machine.Name, IsQuick.ToString()));

            base.ProgressPercentage = 60;

            // Quick startup skips the wait for the guest OS IP settings.
            if (!IsQuick)
                this.WaitForIpSettingGuestOsConfigured(vm);

            // Quick and normal startup read separate registry switches. Only a value of exactly 1
            // enables the heartbeat wait, and the default 0 turns it off.
            bool isGreenBeat = IsQuick ?
                (int)VMwareOperation.registry.GetRegistryValue("QuickStartUpWithHB", 0) == 1 :
                (int)VMwareOperation.registry.GetRegistryValue("StartUpWithHB", 0) == 1;

            if (isGreenBeat)
            {
                VMwareOperation.Trace.Log("Start Wait Heartbeat == green : " + Machine.Name);
                // 仮に、HeartbeatStatus.greenになってもtoolの応答が安定していなければコマンド実行に失敗するため、
                // 更新するCMDBのステータスをtools.runningもしくはgreenどちらにすべきかわからない。。。
                this.WaitFor(vm, ManagedEntityStatus.green);
                this.CheckHeartbeatStatus(vm, ManagedEntityStatus.green);
            }

            // Refreshed so the power, guest and tools states written to the CMDB reflect the state
            // after the waits above.
            vm.RefreshAll();

            UpdateCmdbMachineStatus(VMwareVirtualMachine.ConvertOSS(vm.PowerState, vm.GuestState, vm.ToolsStatus));

            // The value is in seconds, and 0 (the default) skips the sleep. For example, 5 gives
            // Thread.Sleep(5000).
            int wait = IsQuick ?
                (int)VMwareOperation.registry.GetRegistryValue("WaitAfterQuickStartUp", 0) :
                (int)VMwareOperation.registry.GetRegistryValue("WaitAfterStartUp", 0);
            // シリアルポート無し等で、poweronしただけではGuestosが起動途中で中途半端な状態に戻ることがあるため、waitを入れる
            if (wait > 0)
                System.Threading.Thread.Sleep(wait * 1000);

            // 管理PCとの接続状態が変わっている可能性があるので、再度チェック
            this.VmServerManager = this.CheckAssociatedEsxState(vm);

            if(isQuick)
            {
                base.ProgressPercentage = 100;
                VMwareOperation.Trace.Log("ok : " + Machine.Name);
                return;
            }
            else
            {
                // OSサービス開始待ち設定を取得する
                this.OsServiceSettings = DbUtil.GetOsServiceSettings(Machine).Where(s => s.WaitForStartup).ToArray();
                if (0 < OsServiceSettings.Length)
                {
                    // Tools未導入では完了とする
                    if (vm.ToolsStatus == VirtualMachineToolsStatus.toolsNotInstalled)
                    {
                        var message = string.Format(Resource.VMwareToolsNotInstalled, Machine.Name);
                        Logger.Out.Trace1(message);
                        base.NotifyMessage(EventHistoryLevel.Warning, message);
                        base.ProgressPercentage = 100;
                        VMwareOperation.Trace.Log("ok : " + Machine.Name);
                        return;
                    }

                    // OSサービス開始待ち設定がある場合は、OSサービス起動待ちの情報を通知する
                    string names = string.Join(",", OsServiceSettings.Select(s => s.DisplayName));
                    string waitMessage = string.Format(Resource.ServiceStartupConfirmStart, Machine.Name, names);
                    Logger.Out.Trace1(waitMessage);
                    base.NotifyMessage(waitMessage);

                    VMwareOperation.Trace.Log("Wait for operations ready  : " + Machine.Name);
                    // 実際のOS状態がVimApi.VirtualMachineGuestState.runningになっていないことがあるため、確実に起動しているかはチェックできない。60%
                    this.SuspendUntil(vm, new GuestOsOperationReady(vm));
                    VMwareOperation.Trace.Log("ok : " + Machine.Name);
                }
                else
                {
                    base.ProgressPercentage = 100;
                    VMwareOperation.Trace.Log("ok : " + Machine.Name);
                }
            }
        }
        private void WorkerPhase3()
        {
            VMwareOperation.Trace.Log(string.Format("called : {0} quick:{1}", Machine.Name, IsQuick.ToString()));

            DeployFile deployFile;
            try
            {
                deployFile = null;
                // TimeLeft / 1000 uses integer division, so a remaining 95500 is passed as 95. The
                // call fills deployFile and the Script field, which phase 4 and cleanup use.
                InvokeWaitForServiceStarted(vm, Machine, OsServiceSettings, VmServerManager, CustomProfile, CustomProperties, TimeLeft / 1000, out deployFile, out Script);
                // A null script raises an OperationException inside the try. The catch then
                // reports it, like any other failure here, as an InvalidStateException with the
                // FailedWaitForOsServiceStarted text.
                if (Script.IsNull())
                    throw new OperationException(string.Format(Resource.NotFoundGuestOsAuthentication, Machine.Name));
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
                throw new InvalidStateException(string.Format(Resource.FailedWaitForOsServiceStarted, Machine.Name, e.Message));
            }
            VMwareOperation.Trace.Log("Start Wait Service Status == running : " + Machine.Name);
            // Registers a predicate that matches every exception, paired with
            // InvalidStateException, before suspending on the script started above.
            this.SetExceptionMap(e => { return true; }, typeof(InvalidStateException));
            this.SuspendUntil(Script);
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }
        private void WorkerPhase4()
        {
            VMwareOperation.Trace.Log(string.Format("called : {0} quick:{1}", Machine.Name, IsQuick.ToString()));

            try
            {
                // The remaining time is recomputed here, so the check gets only what is left after
                // the phase 3 wait.
                CheckServiceStartedScript(Machine, Script, TimeLeft / 1000);
            }
            catch(Exception e)
            {
                Logger.Out.Exception(e);
                throw new InvalidStateException(string.Format(Resource.FailedWaitForOsServiceStarted, Machine.Name, e.Message));
            }
            this.ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }


        protected override void ResumeWorkerLog()
        {
            base.ResumeWorkerLog();
            VMwareOperation.Trace.Log(this.OperationName + " : " + Machine.Name);
        }

        // 後始末
        protected override void CleanUpOperation()
        {
            try
            {
                // Script is still null when phase 3 never assigned it. Messaging errors during
                // Dispose become notifications, and the finally block runs the base cleanup either
                // way.
                if (Script.IsNotNull())
                {
                    try { Script.Dispose(); }
                    catch (VMwareMessagingException e)
                    {
                        NotifyMessage(e.Level, e.Message);
                    }
                }
            }
            finally
            {
                base.CleanUpOperation();
            }
        }

        /// <summary>
        /// Created in phase 3, checked in phase 4 and disposed in CleanUpOperation.
        /// </summary>
        private GuestOsScript Script;
        /// <summary>
        /// Holds only the services flagged WaitForStartup; stays null when phase 2 ends early in
        /// quick mode or when VMware Tools are not installed.
        /// </summary>
        private Model.OsServiceSetting[] OsServiceSettings = null;
        private Model.Manager VmServerManager;
        private readonly Model.CustomProfile CustomProfile;
        private readonly CustomPropertyUtils CustomProperties;
    }
}

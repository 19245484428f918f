/*
 * Refreshes one virtual machine's CMDB record and, when possible, its list of guest OS services.
 * WorkerImpl checks the manager connection, finds and refreshes the VM, and checks its ESX server
 * state. If the VM can run one, it starts a service-listing script in the guest. Under the machine
 * lock it then rescans and converts the VM and updates the CMDB. After that it reads the script's
 * result and stores the parsed services. A finally block disposes any script that was started, and
 * script problems are only reported and never undo the VM update.
 */
using System;
using System.Linq;
using ZenvoNor.Model;
using EventHistoryLevelMask = ZenvoNor.EventHistoryLevel;

namespace ZenvoNor.Provider.VM.VMware
{
    public class CollectVirtualMachine : EntityOperation, IRefreshMachine
    {
        private CollectTargetMap collectTargetRequest;
        private CollectTargetMap collectTargetCompleted;

        private Machine machine;

        public CollectTargetMap CollectTargetRequest
        {
            get { return collectTargetRequest; }
            set { collectTargetRequest = value; }
        }

        public CollectTargetMap CollectTargetCompleted
        {
            get { return collectTargetCompleted; }
            set { collectTargetCompleted = value; }
        }

        public Machine Machine
        {
            get { return machine; }
        }

        private bool reserveMachineRequest;
        private CollectTargetMap collectableInformation;
        readonly CustomProfile CustomProfile;
        readonly CustomPropertyUtils CustomProperties;
        /// <summary>
        /// Read from the registry once at construction, so every service-collection message in one
        /// run uses the same level.
        /// </summary>
        private readonly bool warningOnErrorCollectService;

        public CollectVirtualMachine(Manager manager, Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest, CollectTargetMap collectableInformation)
            : base(manager, 3600)
        {
            Logger = VMware.Logger.Information;
            ServerDefinition definition = null; ServerGroup imageGroup = null; ServerGroup serverGroup = null; CustomProfile customProfile = null; CustomPropertyUtils customProp = null;
            DbUtil.GetRunningInfo(machine, ref definition, ref imageGroup, ref serverGroup, ref customProfile, ref customProp);
            CustomProfile = customProfile;
            CustomProperties = customProp;

            this.machine = machine;
            this.collectTargetRequest = collectTargetRequest;
            this.reserveMachineRequest = reserveMachineRequest;
            this.collectableInformation = collectableInformation;
            this.warningOnErrorCollectService = RegistryUtility.EnableWarningOnErrorCollectService;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);
            CheckManagerConnectionStatus();
            Connection conn = GetConnection(Manager);
            VirtualMachine vm = FindVirtualMachine(conn, Machine);
            vm.RefreshAll();
            // The manager returned here is passed on to the script execution as the VM server's
            // manager.
            Manager vmServerManager = CheckAssociatedEsxState(vm, Machine);

            //取得可能な場合はOSサービス情報を取得する。
            DeployFile deployFile = null;
            GuestOsScript script = null;
            try
            {
                // The OS-service step is optional: any exception while starting the script is
                // logged and reported as a skip, and the job goes on to the VM update.
                if (CollectableService(vm))
                {
                    //見つからないVMの基盤側OSサービス情報の取得時の警告を制御する。
                    var errorLevel = warningOnErrorCollectService ? EventHistoryLevelMask.All : EventHistoryLevel.None;
                    try
                    {
                        InvokeCollectOsService(vm, vmServerManager, out deployFile, out script);
                        // A null script with no exception also means nothing was started, so the
                        // skip is reported and UpdateOsService is not reached later.
                        if (script.IsNull())
                        {
                            NotifyMessage(Resource.SkipCollectOsService, Machine.Name);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Out.Exception(e);
                        NotifyMessage(errorLevel, Resource.SkipCollectOsService, Machine.Name);
                    }
                }

                ProgressPercentage = 10;
                lock (VMwareMutex.Machine)
                {
                    // The VM is reloaded and refreshed again under the lock, so the scan reflects
                    // its state after the script step and not the refresh done at the start.
                    Reload(vm);
                    vm.RefreshAll();
                    vm.Scan();

                    VMStructure structure = VMwareVirtualMachine.Convert(vm, true);
                    ProgressPercentage = 50;
                    machine = DbUtil.ReadMachine(Machine.Identifier);
                    CmdbUtility.UpdateVM(Machine, structure, ManagerType.VMwareAgent, reserveMachineRequest, NotifyMessage);

                    //処理に成功したら、次の更新対象を記憶する。（介入時の処理再開用）
                    collectTargetCompleted = collectableInformation; 
                }
                // The script's output is read only after the VM record is written, so a slow or
                // failing guest script cannot delay or undo the inventory update.
                if (script.IsNotNull())
                {
                    UpdateOsService(Machine, deployFile, script, CustomProperties);
                }
            }
            finally
            {
                if (script.IsNotNull()) 
                {
                    try
                    {
                        // A VMwareMessagingException from Dispose is reported at its own level
                        // instead of propagating, so it does not replace an exception already
                        // leaving the try block.
                        script.Dispose();//終了
                    }
                    catch (VMwareMessagingException ex)
                    {
                        NotifyMessage(ex.Level, ex.Message);
                    }
                    script = null;
                }
            }

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }

         /// <summary>
        /// 指定仮想マシンでのOSサービスの取得が可能かを判定する。
        /// </summary>
        private bool CollectableService(VirtualMachine vm)
        {
            // The guest must be powered on, report its operations as ready, and have service
            // collection enabled in its custom properties.
            return vm.PowerState == VimApi.VirtualMachinePowerState.poweredOn
                && vm.OperationsReady
                && CustomProperties.EnableCollectService();
        }

        private void InvokeCollectOsService(VirtualMachine vm, Manager vmServerManager, out DeployFile deployFile, out GuestOsScript script)
        {
            //ゲストOSのファミリを確認する。
            var vmOsFamily = vm.RefreshGuestFamily().ConvertToVirtualMachineGuestOsFamilyType();
            OperatingSystemType osType = OperatingSystemType.WindowsNT;
            string destDir = null;
            string scriptName = null;
            // Any family other than linuxGuest, including an unrecognised one, takes the Windows
            // script and cache path.
            if (vmOsFamily != VirtualMachineGuestOsFamilyType.linuxGuest)
            {
                osType = OperatingSystemType.WindowsNT;
                destDir = CustomProperties.WindowsScriptCachePath();
                scriptName = CustomProperties.WindowsCollectServiceScript();
            }
            else
            {
                osType = OperatingSystemType.Linux;
                destDir = CustomProperties.LinuxScriptCachePath();
                scriptName = CustomProperties.LinuxCollectServiceScript();
            }
            //OSサービスの取得スクリプトの実行準備と実行
            script = ExecuteScript(Machine, vm, scriptName, osType, destDir, CustomProfile, vmServerManager, false, CustomProperties, null, TimeLeft / 1000, logLevel: 2, deployFile: out deployFile);
        }

        
        private void UpdateOsService(Machine machine, DeployFile deployFile, GuestOsScript script, CustomPropertyUtils customProperties)
        {
            var errorLevel = warningOnErrorCollectService ? EventHistoryLevelMask.All : EventHistoryLevel.None;

            // The wait and the output read each get TimeLeft divided by 1000 as it stands at the
            // moment they are called.
            script.WaitForProcess(TimeLeft / 1000);
            int exitCode = script.GetOutput(TimeLeft / 1000);
            //結果ログ出力
            script.OutputScriptLog(this.JobId, customProperties, NotifyMessage, errorLevel);

            // A nonzero exit code is traced and notified at the configured level, and the stored
            // service settings are left untouched.
            if (exitCode != 0)
            {
                var message = string.Format( Resource.FailedToExecuteScript
                    , machine.Name, deployFile.TransferFile.FileName, exitCode);
                Logger.Out.Trace1(message);
                NotifyMessage(errorLevel, message);
                return;
            }

            // Only the first element of the script output log is parsed, one service per string.
            OsServiceSetting[] settings = CreateOsService(machine, script.GetScriptOutputLog(customProperties)[0]);
            DbUtil.UpdateOsServiceSetting(machine, settings);
        }

        private OsServiceSetting[] CreateOsService(Machine machine, string[] services)
        {
            var r = new System.Collections.Generic.List<OsServiceSetting>();
            VMwareOsServiceSetting os;
            foreach (var s in services)
            {
                os = VMwareOsServiceSetting.Convert(machine, s);
                // Entries that Convert cannot parse are traced and skipped, so one malformed line
                // does not drop the others; empty output yields an empty array.
                if (os.IsNull())
                {
                    Logger.Out.Trace1("Invalid format. {0}", s);
                    continue;
                }
                r.Add(os.Model);
                Logger.Out.Trace1("{0}({1}) {2}"
                              , os.Model.DisplayName
                              , os.Model.Name
                              , os.Model.StartupType);
            }
            return r.ToArray();
        }
    }
}

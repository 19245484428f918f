/*
 * Refreshes one machine, either a VM or a Hyper-V host, and writes the result to the configuration
 * database. For a VM it may collect the guest's Windows services and realign MAC addresses, then
 * converts the VM and updates it. For a host it refreshes the host scope and converts the whole
 * host. Each conversion and update runs while holding a monitor on Scope, and on success the
 * collectable information flags are ORed into the completed map.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Hyper-V情報収集対象を表します。
    /// </summary>
    internal class RefreshMachine : HyperVCollectOperation, IRefreshMachine
    {
        /// <summary>
        /// Name of the custom property that turns service collection on or off per machine. When
        /// present, it takes precedence over the registry value read in EnableCollectService.
        /// </summary>
        public const string TALTANOR_ENABLE_COLLECT_SERVICE = "TALTANOR_ENABLE_COLLECT_SERVICE";

        /// <summary>
        /// 情報収集対象マップを設定・取得します。
        /// </summary>
        private CollectTargetMap targetrequest;
        public CollectTargetMap CollectTargetRequest
        {
            get { return this.targetrequest; }
            set { this.targetrequest = value; }
        }

        /// <summary>
        /// 情報収集済対象マップを設定・取得します。
        /// </summary>
        private CollectTargetMap targetcompleted;
        public CollectTargetMap CollectTargetCompleted
        {
            get { return this.targetcompleted; }
            set { this.targetcompleted = value; }
        }

        /// <summary>
        /// ターゲットマシンモデルを取得します。
        /// </summary>
        private Machine machine;
        public Machine Machine
        {
            get { return this.machine; }
        }

        /// <summary>
        /// Holds the custom properties from the machine's running info. It stays the initial empty
        /// list when the running info has no customProperties entry.
        /// </summary>
        private readonly List<CustomProperty> customProperties = new List<CustomProperty>();

        /// <summary>
        /// Passed through unchanged to both CMDB update calls.
        /// </summary>
        private bool reserveMachineRequest;
        /// <summary>
        /// マシン(VM,物理) 情報収集結果 (表示結果列の取得に対応)
        /// </summary>
        private MachineStructureBase structure = null;
        public MachineStructureBase Structure
        {
            get { return structure; }
        }

        /// <summary>
        /// Timeout handed to WaitForIPReady before service collection; that method decides its
        /// unit.
        /// </summary>
        private static readonly int waitForIPTimeout = 10;
        /// <summary>
        /// Registry value that enables service collection when no custom property is set;
        /// EnableCollectService reads it with a default of 1, which means on.
        /// </summary>
        internal static readonly string KEY_ENABLE_COLLECT_SERVICE = "EnableCollectService";
        /// <summary>
        /// Registry value that, when non-zero, raises service collection failures to Serious level;
        /// its default is 0.
        /// </summary>
        internal static readonly string KEY_ENABLE_WARNING_ON_ERROR_COLLECT_SERVICE = "EnableWarningOnErrorCollectService";

        /// <summary>
        /// Hyper-V情報収集対象を初期化します。
        /// </summary>
        /// <param name="machine">マシン情報</param>
        /// <param name="collectTargetRequest">情報収集対象マップ</param>
        public RefreshMachine(Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest)
        {
            // Running info is read in the constructor, so the custom properties are fixed when the
            // operation is created. CollectTargetCompleted stays unset until WorkerImpl or a
            // caller assigns it.
            var runningInfo = DaoUtility.GetRunningInfo(machine);
            if (runningInfo.ContainsKey("customProperties"))
            {
                this.customProperties = runningInfo["customProperties"] as List<CustomProperty>;
            }

            this.machine = machine;
            this.targetrequest = collectTargetRequest;
            this.reserveMachineRequest = reserveMachineRequest;
        }

        protected override void WorkerImpl()
        {
            if (IsVM(machine))
            {
                var vm = SearchVM(machine, RequiredVMInfo.Collect);

                if (CollectableService(vm))
                {
                    // Waiting for an IP and reading account info are best effort. A failure here
                    // is reported at unspecified level and execution continues, and the IP and
                    // user check below then decides whether services are collected.
                    try
                    {
                        vm.WaitForIPReady(waitForIPTimeout);
                        vm.GetVMAccountInfo(machine);
                    }
                    catch (OperationException e)
                    {
                        NotifyMessage(EventHistoryLevel.Unspecified, string.Format(Resources.MSG_VM_COLLECT_SERVICE_SKIPPED, vm.ElementName, e.Message));
                    }
                    Debug.Log("IP:{0} Username:{1}", vm.PriorityIP, vm.Username);
                    // Services are collected only when both a priority IP and a user name are
                    // known.
                    if (vm.PriorityIP != null && !String.IsNullOrEmpty(vm.Username))
                    {
                        try
                        {
                            try
                            {
                                vm.GetVMService(null);
                            }
                            catch (OperationException e)
                            {
                                // A failure whose message mentions RPC gets exactly one retry, and
                                // so does a failure with an empty message. Any other failure is
                                // rethrown at once to the outer handler.
                                if (!String.IsNullOrEmpty(e.Message) && !e.Message.Contains("RPC"))
                                {
                                    throw e;
                                }
                                vm.GetVMService(null);
                            }

                            // Each collected service becomes one OS service setting, and the whole
                            // list is written in a single update call.
                            List<OsServiceSetting> list = new List<OsServiceSetting>();
                            foreach (VMService service in vm.ServicesList)
                            {
                                list.Add(Converter.TOOsServiceSetting(service));
                            }
                            DaoUtility.UpdateOsServiceSetting(machine, list);
                        }
                        catch (OperationException e)
                        {
                            // Handles a failure of either attempt or of the update. It is reported
                            // at Serious level only when the warning registry value is non-zero,
                            // and the VM refresh carries on.
                            var mode = GetRegistryInt(KEY_ENABLE_WARNING_ON_ERROR_COLLECT_SERVICE, 0) != 0 ?
                                EventHistoryLevel.Serious : EventHistoryLevel.Unspecified;
                            NotifyMessage(mode, string.Format(Resources.MSG_VM_COLLECT_SERVICE_FAILED, vm.ElementName, e.Message));
                        }
                    }
                }
                // When a MAC range is enabled, NICs whose MAC setting changed are modified on the
                // VM. The job is awaited and NIC info is reloaded before the conversion below
                // runs.
                if (DaoUtility.isEnableMACAddressRange())
                {
                    List<string> ethlist = vm.UpdateMacaddressSetting(machine.ManagedStatus);
                    if (ethlist.Count > 0)
                    {
                        //Change a MAC address.
                        uint result = vm.ModifyResources(ethlist.ToArray(), out job);

                        WaitForJobCompleted(result);
                        vm.UpdateNICInfo();
                    }
                }
                bool lockTaken = false;
                try
                {
                    // The monitor serialises conversion and the CMDB update with other code that
                    // locks the same Scope object. lockTaken ensures Exit runs only if Enter
                    // succeeded.
                    System.Threading.Monitor.Enter(this.Scope, ref lockTaken);

                    structure = HyperVVMMachine.Convert(vm);
                    // Progress reaches 50 after conversion and before the database update.
                    ProgressPercentage = 50;
                    // The VM's host manager supplies both the manager and its type for the update.
                    Manager hm = DaoUtility.GetHostManagerByVM(machine);

                    CmdbUtility.UpdateVM(machine, (VMStructure)structure, hm, hm.Type, this.reserveMachineRequest, NotifyMessage);
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this.Scope);
                    }
                }
            }
            else
            {
                Manager hostManager = DaoUtility.GetHostManagerByHost(machine);
                // A host whose manager connection is degraded is skipped by throwing an
                // OperationException that names the host and the status.
                if (hostManager.ConnectionStatus == ConnectionStatus.Degraded)
                {
                    throw new OperationException(string.Format(Resources.MSG_VMS_DISCONNECT_SKIP_COLLECT, hostManager.HostName, hostManager.ConnectionStatus));
                }
                // Scope is replaced with the host's scope before locking, so the lock, the refresh
                // and the conversion all use the same object.
                Scope = GetScope(hostManager);
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(this.Scope, ref lockTaken);

                    Scope.update();
                    // The host is converted with no VM list, so its manager carries switches but
                    // no VMs.
                    var structure = HyperVHostMachine.Convert(hostManager, this.Scope, null);
                    this.structure = structure;
                    ProgressPercentage = 50;

                    CmdbUtility.UpdateVMServer(machine, structure, true, this.reserveMachineRequest, NotifyMessage);
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this.Scope);
                    }
                }
            }
            // Reached only when neither branch threw, so flags are added only after a successful
            // refresh.
            this.targetcompleted |= CollectableInformation;
        }

        /// <summary>
        /// The custom property wins when present. Otherwise the registry value, defaulting to 1,
        /// becomes "True" or "False". Only a case-insensitive "true" enables collection, so a
        /// property value of "yes" disables it.
        /// </summary>
        private bool EnableCollectService()
        {
            string value;

            if (!DaoUtility.GetCustomPropertyValue(this.customProperties,
                TALTANOR_ENABLE_COLLECT_SERVICE, out value))
            {
                value = (GetRegistryInt(KEY_ENABLE_COLLECT_SERVICE, 1) != 0).ToString();
            }
            return String.Equals(value, Boolean.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Service collection needs the VM powered on, its OS running, a Windows guest and
        /// collection enabled. IsWindowsVM is asked only when the VM is on and running, while the
        /// setting is read in every case so the debug log can show it.
        /// </summary>
        private bool CollectableService(HyperVVM vm)
        {
            bool isWindows = false;

            if (PowerStatus.On.Equals(vm.PowerStatus) && OperatingSystemStatus.Running.Equals(vm.OperatingSystemStatus))
            {
                isWindows = vm.IsWindowsVM();
            }
            bool enableCollectService = EnableCollectService();
            Debug.Log("PowerStatus={0} OSStatus={1} IsWindows={2} EnableCollectService={3}",
                vm.PowerStatus, vm.OperatingSystemStatus, isWindows, enableCollectService);

            if (PowerStatus.On.Equals(vm.PowerStatus) && OperatingSystemStatus.Running.Equals(vm.OperatingSystemStatus))
            {
                if (isWindows)
                {
                    return enableCollectService;
                }
            }
            return false;
        }
    }
}

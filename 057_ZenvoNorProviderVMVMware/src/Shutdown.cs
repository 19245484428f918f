/*
 * Carries out the shutdown power operation for VMware targets, choosing its path by the kind of
 * machine. For a virtual machine, ShutdownVM asks the guest to shut down and waits for power-off;
 * if that times out, ForcePowerOffVM powers the machine off unless a registry value turns this
 * off. ForcePowerOffVM reuses the vm field that ShutdownVM filled in. For an ESX host,
 * ShutdownEsxServer checks the host, shuts down its running VMs in two rounds (graceful, then hard
 * power-off), then shuts the host down and waits for it to disconnect. Both paths record the
 * resulting power status in the CMDB.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Threading;

namespace ZenvoNor.Provider.VM.VMware
{
    using VimApi;

    /// <summary>
    /// The shutdown operation.
    /// </summary>  
    public class Shutdown : PowerOperation, IShutdown
    {
        #region Constants (5)

        private const int VM_SHUTDOWN_TIMEOUT = 600;
        /// <summary>
        /// Default timeout passed to GetTimeout("PowerOff", ...); ForcePowerOffVM adds the result
        /// to the operation's timeout.
        /// </summary>
        private const int VM_POWEROFF_TIMEOUT = 260;
        /// <summary>
        /// Default number of minutes that ShutdownVirtualMachines allows running VMs to shut down
        /// gracefully before the host is shut down (WaitForPowerOff treats its argument as
        /// minutes).
        /// </summary>
        private const int ESX_SHUTDOWN_WAIT_FOR_VM = 10;
        /// <summary>
        /// Default number of minutes given to the hard power-off round for VMs that did not stop
        /// gracefully.
        /// </summary>
        private const int ESX_POWEROFF_WAIT_FOR_VM = 2;
        /// <summary>
        /// Registry key and value read by IsInvokePowerOff; a missing key, or a value that is not
        /// an integer, leaves forced power-off enabled.
        /// </summary>
        private const string FORCE_POWER_OFF_KEY = @"SOFTWARE\CALTETIX\PVM\Provider\VM\VMware\";
        private const string FORCE_POWER_OFF_NAME = "ForcePowerOff";

        #endregion Constants

        #region Fields (2)

        /// <summary>
        /// Set by ShutdownVM and read later by ForcePowerOffVM, so the forced path works on the VM
        /// that ShutdownVM located.
        /// </summary>
        private VirtualMachine vm;
        /// <summary>
        /// Read only in the ESX host path, where it makes the shutdown refuse a host with a vSAN
        /// datastore (unless in maintenance) or with any active VM.
        /// </summary>
        private bool IsSafe;

        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="Shutdown" /> class.
        /// </summary>
        /// <param name="manager">The SystemProvisioning Manager.</param>
        /// <param name="machine">The operation target machine.</param>
        public Shutdown(Manager manager, Machine machine)
            : this(manager, machine, false)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="Shutdown" /> class.
        /// </summary>
        /// <param name="manager">The SystemProvisioning Manager.</param>
        /// <param name="machine">The operation target machine.</param>
        /// <param name="IsSafe">Back To VM.</param>
        public Shutdown(Manager manager, Machine machine, bool IsSafe)
            : base(manager, machine, VMwareOperation.GetTimeout("Shutdown", VM_SHUTDOWN_TIMEOUT))
        {
            this.IsSafe = IsSafe;
        }

        #endregion Constructors

        #region Methods (8)

        // Public Methods (1)

        /// <summary>
        /// The main process of Shutdown operation.
        /// </summary>
        protected override void WorkerImpl()
        {
            if (IsVMwareVirtualMachine(Machine))
            {
                try
                {
                    ShutdownVM();
                }
                catch (TimeoutException)
                {
                    // `throw;` rethrows the original TimeoutException with its stack intact when
                    // forced power-off is disabled in the registry.
                    if (IsInvokePowerOff() == false)
                        throw;

                    ForcePowerOffVM();
                }
            }
            else if (IsVMwareVMServer(Machine))
            {
                // Replaces the timeout set in the constructor before the host shutdown starts;
                // with the default of 900 this gives 900 * 1000 = 900000.
                Timeout = VMwareOperation.GetTimeout("VMServerShutdown", 900) * 1000;
                ShutdownEsxServer();
            }
            else
            {
                throw new ArgumentException(Resource.InternalError);
            }
        }

        // Protected Methods (7)

        /// <summary>
        /// Shutdown Virtual Machine.
        /// </summary>
        protected void ShutdownVM()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);

            CheckManagerConnectionStatus();
            var connection = GetConnection(Manager);
            vm = FindVirtualMachine(connection, Machine);
            // Refreshes the cached properties so the tools, power, heartbeat and guest-state
            // values read below reflect the current state.
            vm.RefreshAll();

            CheckAssociatedEsxState(vm);
            CheckNoActiveTask(vm);
            CheckMachineIsNotSuspend(vm);

            VMwareOperation.Trace.Log(string.Format("Tools = [{0}] Power = [{1}] HeartBeat = [{2}] State = [{3}]", vm.ToolsStatus, vm.PowerState, vm.HeartbeatStatus, vm.GuestState));
            VMwareOperation.Trace.Log("IpAddress = " + vm.IPAddress);

            try
            {
                // A timeout while waiting for the VM to settle is ignored; the steps below act on
                // whatever state the VM is in.
                WaitForStable(vm);
            }
            catch (TimeoutException)
            {
                // Nothing to do.
            }

            // Without running VMware Tools the guest cannot be asked to shut down, so a powered-on
            // VM is powered off directly.
            if ((vm.ToolsStatus == VirtualMachineToolsStatus.toolsNotInstalled || vm.ToolsStatus == VirtualMachineToolsStatus.toolsNotRunning)
                && (vm.PowerState == VirtualMachinePowerState.poweredOn))
            {
                VMwareOperation.Trace.Log("VMware Tools is not running.");
                NotifyMessage(string.Format(Resource.VMwareToolsNotRunning, Machine.Name));
                WaitFor(vm.PowerOff(), ExpectedPowerOff);
            }
            else if ((vm.GuestState != GuestState.notRunning) && (vm.PowerState != VirtualMachinePowerState.poweredOff))
            {
                VMwareOperation.Trace.Log("Start Shutdown : " + Machine.Name);
                var task = vm.TryShutdownAndPowerOff();
                // A null task means there is nothing to wait on here; the power-state wait further
                // down still has to see the VM turn off.
                if (task != null)
                {
                    // ExpectedPowerOff is for Dell Open Manager Server Agent(DSM SA).
                    // DSM SA will reboot the guest OS after the user login.
                    WaitFor(task,ExpectedPowerOff);
                }
            }

            ProgressPercentage = 20;

            // 設定ファイルにShutdown時のハートビートのチェックが設定されていれば、ハートビートが"Gray"になるまで待つ
            if (1 == (int)VMwareOperation.registry.GetRegistryValue("ShutdownWithHB", 0))
            {
                VMwareOperation.Trace.Log("Start Wait Heartbeat == gray : " + Machine.Name);
                WaitFor(vm, ManagedEntityStatus.gray);
            }

            VMwareOperation.Trace.Log("Start Wait powerstatus == off : " + Machine.Name);
            // A TimeoutException from this wait propagates to WorkerImpl, which then takes the
            // forced power-off path.
            WaitFor(vm, VirtualMachinePowerState.poweredOff);
            WaitForTimeAfterShutdown();

            UpdateCmdbMachineStatus(PowerStatus.OFF, OperatingSystemStatus.NORMAL);

            ProgressPercentage = 100;

            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }

        /// <summary>
        /// Forcibly powers off the virtual machine.
        /// </summary>
        private void ForcePowerOffVM()
        {
            VMwareOperation.Trace.Log("called");

            // The forced path gets its own time budget on top of the shutdown timeout.
            int timeout = VMwareOperation.GetTimeout("PowerOff", VM_POWEROFF_TIMEOUT);
            ExtendTimeout(timeout);
            // Only a VM that is still powered on is sent PowerOff; in any other state the method
            // just waits until the VM reports poweredOff.
            VimApi.VirtualMachinePowerState power_state = vm.RefreshPowerState();
            CheckMachineIsNotSuspend(vm);
            if (power_state == VirtualMachinePowerState.poweredOn)
            {
                WaitFor(vm.PowerOff(), ExpectedPowerOff);
            }
            WaitFor(vm, VirtualMachinePowerState.poweredOff);
            WaitForTimeAfterShutdown();

            UpdateCmdbMachineStatus(PowerStatus.OFF, OperatingSystemStatus.NORMAL);
            ProgressPercentage = 100;

            VMwareOperation.Trace.Log("ok : power off executed : " + Machine.Name);
        }

        /// <summary>
        /// Shutdown Esx server
        /// </summary>
        private void ShutdownEsxServer()
        {
            VMwareOperation.Trace.Log("called : " + Machine.Name);

            Connection connection = null;
            // A connection failure is passed on unchanged for a host-agent manager; for any other
            // manager type it is reported as the host not responding.
            try
            {
                connection = GetConnection(Manager);
            }
            catch (ConnectionException e)
            {
                // insufficient provider configuration
                if (Manager.Type == ManagerType.HostAgent)
                    throw;

                VMwareOperation.Trace.Log(e.Message);
                throw new TargetNotRespondingException(Resource.VMServerNotConnected);
            }
            HostSystem host = FindHostSystem(connection, Machine);

            // Hosts that do not report shutdown support are refused before anything is changed.
            HostCapability capability = host.RefreshCapability();
            if (!capability.shutdownSupported)
            {
                string message = string.Format(Resource.ShutdownNotSupported, Machine.Name);
                VMwareOperation.Trace.Log(message);
                throw new NotSupportedException(message);
            }

            if (!IsHostConnected(host))
            {
                throw new TargetNotRespondingException(Resource.VMServerNotConnected);
            }

            // empty establishment datastore is also be regarded as an vSAN resource
            // "IsSafe" is used only from VMware Provider's client typed "ForAutocloseVmWithReservation".
            // "ForAutocloseVmWithReservation" is used only from "ShutdownWithOptionTaskProgress" function.
            // Therefore, in this context, instead of illustrating that the resource is established with vSAN resources,
            // here, empty datastore will be regarded as an resource establishment of vSAN.
            if (IsSafe && (host.RefreshInMaintenance() == false))
            {
                // The datastore summaries are refreshed together through one pack so that IsVSan
                // can be evaluated on each datastore.
                var datastores = Datastore.CreateArray(connection, host.RefreshDatastores());
                var pack = new ManagedObjectPack(connection);
                Array.ForEach(datastores, pack.Add);
                pack.Refresh(Datastore.CLASS, Datastore.PROP_Summary);

                if (datastores.Any(d => d.IsVSan))
                {
                    string message = string.Format(Resource.ShutdownNotSupported, Machine.Name);
                    VMwareOperation.Trace.Log(message);
                    throw new NotSupportedException(message);
                }
            }

            var activeVMs = host.GetActiveVirtualMachines();
            // In safe mode any running VM stops the operation; otherwise the running VMs are shut
            // down below.
            if (IsSafe && (activeVMs.Length != 0))
            {
                throw new InvalidStateException(string.Format(Resource.ActiveVMExists, Machine.Name));
            }

            // Each active VM is looked up in the database by UUID. The first machine whose
            // management-subtype check is not true aborts the operation, so every running VM must
            // pass that check before shutdown proceeds.
            var machines = (from v in activeVMs select v.GetUuid() into u select DbUtil.GetMachineByUuid(u)).ToArray();
            foreach (var m in machines.Where(m => CheckMachineSubTypeIsMgmt(m) != true))
            {
                throw new OperationException(string.Format(Resource.NotSuportVm, m.Name));
            }

            // The start time is kept so the timeout can be extended afterwards by the time the VM
            // shutdown phase used.
            var start = DateTime.Now;
            var vmShutdownTimeout = VMwareOperation.GetTimeout("VmShutdown", ESX_SHUTDOWN_WAIT_FOR_VM);
            var vmPowerOffTimeout = VMwareOperation.GetTimeout("VmPowerOff", ESX_POWEROFF_WAIT_FOR_VM);
            try
            {
                // VMs still running after the power-off round only produce a notification; the
                // host is then shut down anyway, with the force flag set to true.
                ShutdownVirtualMachines(activeVMs, vmShutdownTimeout, vmPowerOffTimeout);
            }
            catch (OperationInternalException)
            {
                string message = string.Format(Resource.ForceShutdownMessage, Machine.Name);
                NotifyMessage(message);
                VMwareOperation.Trace.Log(message);
            }

            ExtendTimeout(start);

            Task task = host.Shutdown(true);
            // The host shutdown task is waited on only for a host-agent manager, or when the
            // WaitForEsxiShutdownTask registry DWORD is 1.
            if (Manager.Type == ManagerType.HostAgent ||
                (RegistryUtility.TryGetDword("WaitForEsxiShutdownTask", 0) == 1))
                WaitFor(task);

            ProgressPercentage = 20;
            try
            {
                // Waits, for at most the remaining time, until the host connection drops, which is
                // taken as the sign that the host has gone down.
                var watcher = new HostConnectionWatcher(host, true);
                WaitFor(watcher, TimeLeft);
            }
            catch (TimeoutException)
            {
                // When host shutdown is successful, IsHostConnected() doesn't occur exception but return false.
                // Timeout means the host shutdown is failed. We need to check host status here.
                throw;
            }
            catch
            {
                // The host shutdown operation does not need to wait for the completion
                // if IgnoreHostConnection flag is set and connected to the VMware provider.
                if (Manager.Type == ManagerType.HostAgent)
                    throw;

                VMwareOperation.Trace.Log("host connection state watcher is skipped.");
            }

            UpdateCmdbMachineStatus(PowerStatus.POWER_OFF, OperatingSystemStatus.NORMAL);

            Manager manager = null;
            // When connected straight to the host, its manager record is marked as an error unless
            // it is already disconnected; otherwise the connection state that vCenter reports for
            // the host is refreshed and stored.
            if (connection.IsHostAgentType)
            {
                manager = DbUtil.GetInstalledManager(Machine);
                if (manager.ConnectionStatus != ConnectionStatus.Disconnect)
                {
                    DbUtil.UpdateManagerConnection(manager, ConnectionStatus.ManagerError);
                }
            }
            else
            {
                host.RefreshConnectionState();
                DbUtil.UpdateManagerConnection(Machine, VMwareHostMachine.ConvertConnectionState(host.ConnectionState));
            }

            ProgressPercentage = 100;

            VMwareOperation.Trace.Log("ok : " + Machine.Name);
        }
        
        /// <summary>
        /// Shuts the VMs down in two rounds. Round one requests a guest shutdown of each VM and
        /// waits up to shutdownTimeout minutes; VMs whose request throws or that are still on by
        /// then go to round two. For example, with three VMs where one request throws and one VM
        /// outlasts the wait, round two handles two VMs. Round two powers them off and waits up to
        /// powerOffTimeout minutes, throwing OperationInternalException if any are still on.
        /// </summary>
        private void ShutdownVirtualMachines(VirtualMachine[] activeVMs, int shutdownTimeout, int powerOffTimeout)
        {
            VMwareOperation.Verbose.Log("called");

            var stopVMs = new List<VirtualMachine>();
            var hardStopVMs = new List<VirtualMachine>();
            foreach (var activeVm in activeVMs)
            {
                var name = activeVm.RefreshName();
                VMwareOperation.Trace.Log("Shutting down the VM '" + name + "'");
			    try
                {
                    activeVm.Shutdown();
                    stopVMs.Add(activeVm);
                }
                catch (Exception)
                {
                    VMwareOperation.Trace.Log("Shutdown operation is failed");
                    hardStopVMs.Add(activeVm);
                }
            }

            var failedVMs = WaitForPowerOff(stopVMs.ToArray(), shutdownTimeout);
            hardStopVMs.AddRange(failedVMs);
			
            // Every VM stopped gracefully, so the power-off round is skipped.
            if (hardStopVMs.Count <= 0)
            {
                var message = string.Format(Resource.AllVMShutdownGracefully, Machine.Name);
                NotifyMessage(message);
                VMwareOperation.Verbose.Log(message);
                return;
            }

            NotifyMessage(Resource.AllVMShutdownFailed, hardStopVMs.Count, Machine.Name);

            // The list is reused for round two, so only VMs whose PowerOff call succeeds are
            // waited on; a VM whose call throws is only logged and does not lead to the exception
            // below.
            stopVMs.Clear();
            foreach (var vm in hardStopVMs)
            {
                var name = vm.RefreshName();
                VMwareOperation.Trace.Log("Power off the VM '" + name + "'");
                try
                {
                    vm.PowerOff();
                    stopVMs.Add(vm);
                }
                catch (Exception) { VMwareOperation.Trace.Log("Power off operation for the is failed"); }
            }

            var remained = WaitForPowerOff(stopVMs.ToArray(), powerOffTimeout);
            if (remained.Length > 0)
            {
                var message = "Cannot shutdown some VM";
                VMwareOperation.Verbose.Log(message);
                throw new OperationInternalException(message);
            }

            var msg = string.Format(Resource.AllVMShutdown, Machine.Name);
            NotifyMessage(msg);
            VMwareOperation.Verbose.Log(msg);
        }

        /// <summary>
        /// Polls every 2 seconds until all VMs are off or the deadline passes, and returns those
        /// still not off. The deadline is checked after each pass, so even a timeout of 0 minutes
        /// still checks each VM once; an empty list returns at once without sleeping.
        /// </summary>
        private VirtualMachine[] WaitForPowerOff(VirtualMachine[] vmList, int minutes)
        {
            var timeout = DateTime.Now + new TimeSpan(0, minutes, 0);
            var activeVMs = new List<VirtualMachine>(vmList);

            while (activeVMs.Count > 0)
            {
                // Iterates a copy so VMs can be removed from activeVMs during the pass.
                var copy = activeVMs.ToArray();
                foreach(var vm in copy)
                {
                    var powerState = vm.RefreshPowerState();
                    if (powerState == VirtualMachinePowerState.poweredOff)
                    {
                        // Each VM is recorded as off in the CMDB as soon as it is seen powered
                        // off.
                        UpdateVirtualMachineStatus(vm);
                        activeVMs.Remove(vm);
                    }
                }

                if (DateTime.Now > timeout)
                {
                    VMwareOperation.Trace.Log(Resource.GuestOSShutdownTimeout);
                    return activeVMs.ToArray();
                }
                Thread.Sleep(2 * 1000);
            }
            return activeVMs.ToArray();
        }

        private void UpdateVirtualMachineStatus(VirtualMachine vm)
        {
            // A VM without a matching database machine is logged and skipped, with no error
            // raised.
            var machine = DbUtil.GetMachineByUuid(new Guid(vm.RefreshUuid()));
            if (machine == null)
            {
                VMwareOperation.Trace.Log(Resource.VMNotFound);
                return;
            }

            machine.PowerStatus = PowerStatus.OFF;
            machine.OperatingSystemStatus = OperatingSystemStatus.NORMAL;
            CmdbUtility.UpdateMachine(machine);
        }

        /// <summary>
        /// Returns false only when the registry value exists, is an integer (as a DWORD reads) and
        /// equals 0; a missing key, a missing value or a non-integer value such as the string "0"
        /// all return true.
        /// </summary>
        private bool IsInvokePowerOff()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(FORCE_POWER_OFF_KEY))
            {
                if (key != null)
                {
                    var value = key.GetValue(FORCE_POWER_OFF_NAME);
                    if (value is int)
                        return ((int)value != 0);
                }
            }

            return true;
        }

        #endregion Methods
    }
}

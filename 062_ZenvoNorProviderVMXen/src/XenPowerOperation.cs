using System.Collections.Generic;
using System.Threading;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// This class is base of parts operation of general large bulk power operation.
    /// If it expand to other Provider, you should move this class to Common. 
    /// </summary>
    public abstract class XenPowerOperation : XenMachineOperation
    {
        /// <summary>
        /// The default semaphore time.
        /// </summary>
        #region private fields

        private const int semaphoreDefaultTimeout = 1800000;

        /// <summary>
        /// The key name of semaphore time.
        /// </summary>
        private const string SEMAPHORE_WAIT = "SemaphoreMaxWait";

        /// <summary>
        /// The default value of max parallel Poweron
        /// </summary>
        private const int maxParallelDefault = 5;

        /// <summary>
        /// The key name of each maximum parallel poweron.
        /// </summary>
        private const string POWERON_PARALLEL = "PoweronMaxParallel";

        /// <summary>
        /// The default value of max wait Poweron
        /// </summary>
        private const int maxWaitDefault = 5;

        /// <summary>
        /// The key name of each maximum waiting time for poweron.
        /// </summary>
        private const string POWERON_WAIT = "PoweronMaxWait";

        /// <summary>
        /// The default value of max wait rebooting host
        /// </summary>
        private const int maxRebootHostWaitDefault = 180;

        /// <summary>
        /// The key name of each maximum waiting time for rebooting host.
        /// </summary>
        private const string REBOOTHOST_WAIT = "RebootHostMaxWait";

        /// <summary>
        /// The default value of max wait shutting down host
        /// </summary>
        private const int maxShutdownHostWaitDefault = 180;

        /// <summary>
        /// The key name of each maximum waiting time for shutting down host.
        /// </summary>
        private const string SHUTDOWNHOST_WAIT = "ShutdownHostMaxWait";
        #endregion

        private static Semaphore semaphore;

        protected static int semaphoreTimeout;

        /// <summary>
        /// Semaphore management dedicated to poweron.
        /// When it expand to other provider, move this to ProviderCommon and set it appropriate.
        /// </summary>
        protected virtual Semaphore Semaphore
        {
            get { return semaphore; }
        }

        /// <summary>
        /// The static constructor runs once per process, so every XenPowerOperation subclass shares
        /// one semaphore and one timeout. Changing the configured values takes effect only after a
        /// restart.
        /// </summary>
        static XenPowerOperation()
        {
            semaphore = null;
            semaphoreTimeout = semaphoreDefaultTimeout;

            // Both initial and maximum counts are the configured parallel count, so every slot
            // starts free. With the default of 5, a sixth concurrent acquirer waits until a holder
            // releases. A configured value of zero or less makes the Semaphore constructor throw,
            // and this type then fails to initialize.
            int maxParallel = GetMaxParallelPoweron();
            semaphore = new Semaphore(maxParallel, maxParallel);
            // The timeout is assigned only after the semaphore exists. The default assigned first
            // stays in place if reading the configured value throws.
            semaphoreTimeout = GetMaxWaitSemaphore();
        }

        /// <summary>
        /// Gets Default parallel poweron count.
        /// </summary>
        /// <returns>The default number of parallel.</returns>
        private static int GetMaxParallelPoweron()
        {
            return GetTimeout(POWERON_PARALLEL, maxParallelDefault);
        }

        /// <summary>
        /// Gets default waiting time after poweron.
        /// </summary>
        /// <returns>default waiting time.</returns>
        private static int GetMaxWaitPoweron()
        {
            // The configured value is in seconds and is scaled to milliseconds for Thread.Sleep.
            // With the default of 5, the wait is 5000 ms.
            return GetTimeout(POWERON_WAIT, maxWaitDefault) * 1000;
        }

        /// <summary>
        /// Gets default waiting time after rebooting host.
        /// </summary>
        /// <returns>default waiting time.</returns>
        private static int GetMaxWaitRebootHost()
        {
            // Seconds converted to milliseconds. The default of 180 gives 180000 ms, i.e. three
            // minutes.
            return GetTimeout(REBOOTHOST_WAIT, maxRebootHostWaitDefault) * 1000;
        }

        /// <summary>
        /// Gets default waiting time after shutting down host.
        /// </summary>
        /// <returns>default waiting time.</returns>
        private static int GetMaxWaitShutdownHost()
        {
            // Seconds converted to milliseconds. The default of 180 gives 180000 ms.
            return GetTimeout(SHUTDOWNHOST_WAIT, maxShutdownHostWaitDefault) * 1000;
        }

        /// <summary>
        /// Gets default waiting time after timeout of semaphore.
        /// </summary>
        /// <returns>default waiting time of semaphore</returns>
        private static int GetMaxWaitSemaphore()
        {
            return GetTimeout(SEMAPHORE_WAIT, semaphoreDefaultTimeout / 1000) * 1000;
        }

        /// <summary>
        /// Waites default time after poweron.
        /// </summary>
        protected static void WaitAfterPoweron()
        {
            // The wait length is looked up again on each call rather than cached in a field.
            Thread.Sleep(GetMaxWaitPoweron());
        }

        /// <summary>
        /// Waites default time after rebooting host.
        /// </summary>
        protected static void WaitAfterRebootHost()
        {
            // This blocks the calling thread for the whole interval. Callers should not hold the
            // power-on semaphore across it unless they intend to.
            Thread.Sleep(GetMaxWaitRebootHost());
        }

        /// <summary>
        /// Waites default time after shutting down host.
        /// </summary>
        protected static void WaitAfterShutdownHost()
        {
            Thread.Sleep(GetMaxWaitShutdownHost());
        }

        /// <summary>
        /// Initializes a new instance of the XenPowerOperation class.
        /// </summary>
        /// <param name="manager">The Manager model object of access destination.</param>
        /// <param name="machine">The Machine model object to operate.</param>
        /// <param name="timeout">The timeout [sec. value] of XenAPI.</param>
        protected XenPowerOperation(
            Model.Manager manager, Model.Machine machine, int timeout)
            : base(manager, machine, timeout)
        {
        }

        /// <summary>
        /// Checks /whether there is in this condition that power condition lined up by argument.
        /// </summary>
        /// <param name="target">The computer resource object reference of check object.</param>
        /// <param name="powerState">The power condition.</param>
        /// <exception cref="OperationException">When not being in the conditions.</exception>
        protected void CheckPowerState(XenRef<XenAPI.VM> target, vm_power_state powerState)
        {
            Trace.Log("start for vm.");

            // The state is fetched fresh from XenAPI, so a transition in progress can make this
            // check fail.
            vm_power_state currentPowerState = GetPowerState(target);
            if (currentPowerState != powerState)
            {
                string error = string.Format(
                    "Machine power state expects {0}, but actual is {1}", powerState, currentPowerState);
                Trace.Log(error);
                // This throws on any mismatch, including when the VM has already moved past the
                // expected state.
                throw new OperationException(error);
            }

            Trace.Log("end for vm.");
        }

        /// <summary>
        /// Converts to Provider original power state from XenAPI's power state.
        /// </summary>
        /// <param name="state">XenAPI's power state.</param>
        /// <returns>Provider original model's condition.</returns>
        protected PowerStatus ConvertPowerStatus(vm_power_state state)
        {
            // Only three XenAPI power states have a counterpart in the provider model. Paused and
            // any unrecognised value collapse to Unknown, so callers cannot tell them apart.
            switch (state)
            {
                case vm_power_state.Halted:
                    return PowerStatus.Poweroff;
                case vm_power_state.Running:
                    return PowerStatus.Poweron;
                case vm_power_state.Suspended:
                    return PowerStatus.Suspended;
                default:
                    // paused, unknown
                    return PowerStatus.Unknown;
            }
        }

        /// <summary>
        /// Updates machine status of provider cmdb.
        /// </summary>
        /// <param name="power">The power status to set.</param>
        protected void UpdateCmdbMachineStatus(PowerStatus power)
        {
            UpdateCmdbMachineStatus(this.Machine, power);
        }

        /// <summary>
        /// Updates machine status of provider cmdb.
        /// </summary>
        /// <param name="os">The OS status to set.</param>
        protected void UpdateCmdbMachineStatus(OperatingSystemStatus os)
        {
            UpdateCmdbMachineStatus(Machine, os);
        }

        /// <summary>
        /// Updates machine status of provider cmdb.
        /// </summary>
        /// <param name="power">The power status to set.</param>
        /// <param name="os">The OS status to set.</param>
        protected void UpdateCmdbMachineStatus(PowerStatus power, OperatingSystemStatus os)
        {
            UpdateCmdbMachineStatus(this.Machine, power, os);
        }

        /// <summary>
        /// Updates machine status of provider cmdb.
        /// </summary>
        /// <param name="machine">The machine.</param>
        /// <param name="power">The power status to set.</param>
        internal static void UpdateCmdbMachineStatus(
            Model.Machine machine, PowerStatus power)
        {
            // The machine's current OS status is passed through unchanged, so only the power part
            // can differ.
            UpdateCmdbMachineStatus(machine, power, machine.OperatingSystemStatus);
        }

        /// <summary>
        /// Updates machine status of provider cmdb.
        /// </summary>
        /// <param name="machine">The machine.</param>
        /// <param name="os">The OS status to set.</param>
        internal static void UpdateCmdbMachineStatus(
            Model.Machine machine, OperatingSystemStatus os)
        {
            // The machine's current power status is passed through unchanged, so only the OS part
            // can differ.
            UpdateCmdbMachineStatus(machine, machine.PowerStatus, os);
        }

        /// <summary>
        /// Updates machine status of provider cmdb.
        /// </summary>
        /// <param name="machine">The machine.</param>
        /// <param name="power">The power status to set.</param>
        /// <param name="os">The OS status to set.</param>
        internal static void UpdateCmdbMachineStatus(
            Model.Machine machine, PowerStatus power, OperatingSystemStatus os)
        {
            // Without mustUpdate, an unchanged status skips the CMDB write entirely.
            UpdateCmdbMachineStatus(machine, power, os, false);
        }

        /// <summary>
        /// Updates machine status of provider cmdb.
        /// </summary>
        /// <param name="machine">The machine.</param>
        /// <param name="power">The power status to set.</param>
        /// <param name="os">The OS status to set.</param>
        /// <param name="mustUpdate">Whether update or not if status not change</param>
        internal static void UpdateCmdbMachineStatus(
            Model.Machine machine, PowerStatus power, OperatingSystemStatus os, bool mustUpdate)
        {
            // Skips the CMDB round trip when both statuses already match the model. Pass
            // mustUpdate as true to force the write anyway, for example to persist other changed
            // fields of the machine.
            if (mustUpdate == false &&
                machine.PowerStatus == power && machine.OperatingSystemStatus == os)
            {
                return;
            }

            // The model object is mutated before the CMDB write. If UpdateMachine throws, the
            // in-memory machine already holds the new values.
            machine.PowerStatus = power;
            machine.OperatingSystemStatus = os;
            CmdbUtility.UpdateMachine(machine);
        }

        /// <summary>
        /// Updates machine status of provider cmdb.
        /// Search machine that registered in the manager from ID of the light stand, and update state.
        /// When being not registered, it is no updating.
        /// </summary>
        /// <param name="manager">The manager model object of light stand.</param>
        /// <param name="power">The power status to set.</param>
        /// <param name="os">The OS status to set.</param>
        internal static void UpdateMachineStatus(
            Model.Manager manager, PowerStatus power, OperatingSystemStatus os)
        {
            // A null manager is accepted and silently ignored, not treated as an error.
            if (manager == null)
            {
                return;
            }

            Model.Machine machine = null;
            // All three flags must be set together. A manager that is only a VM manager or only a
            // XenServer manager never gets a host machine looked up here.
            if ((manager.Type & (ManagerType.VM 
                    | ManagerType.XenServer 
                    | ManagerType.Host)) == (ManagerType.VM 
                                                | ManagerType.XenServer 
                                                | ManagerType.Host))
            {
                machine = DaoUtility.GetXenHostMachine(manager);
            }

            // Also covers the lookup finding no registered host machine, in which case nothing is
            // updated.
            if (machine == null)
            {
                return;
            }

            // This goes through the overload that skips the write when the status is unchanged.
            UpdateCmdbMachineStatus(machine, power, os);
        }

        /// <summary>
        /// Checks whether electric power condition is appropriate or not.
        /// </summary>
        /// <param name="actual">The confirmed electric power condition.</param>
        /// <param name="invalid">The improper electric power condition.</param>
        /// <exception cref="OperationException">When with improper value.</exception>
        protected void CheckInvalidPowerStatus(vm_power_state actual, vm_power_state invalid)
        {
            CheckInvalidPowerStatus(actual, invalid, false);
        }

        /// <summary>
        /// Checks whether electric power condition is appropriate or not.
        /// </summary>
        /// <param name="actual">The confirmed electric power condition.</param>
        /// <param name="invalid">The improper electric power condition.</param>
        /// <param name="IsExpectedInvalidStateException">Whether InvalidStateException expect to throw when invalid state.</param>
        /// <exception cref="OperationException">When with improper value.</exception>
        protected void CheckInvalidPowerStatus(vm_power_state actual, vm_power_state invalid, bool IsExpectedInvalidStateException)
        {
            // Only an exact match with the one forbidden state fails; every other state passes.
            if (actual == invalid)
            {
                string error = string.Format("Power state is {0}.", invalid);
                Trace.Log(error);
                // The flag lets a caller choose InvalidStateException so that case can be caught
                // apart from other OperationExceptions.
                if (IsExpectedInvalidStateException)
                {
                    throw new InvalidStateException(error);
                }
                else
                {
                    throw new OperationException(error);
                }
            }
        }

        /// <summary>
        /// Checks whether the host machine is the master of its pool.
        /// </summary>
        /// <param name="machine">The host machine.</param>
        /// <returns>True when the host is the pool master.</returns>
        /// <exception cref="OperationException">When the pool is not found or the pool count is not one.</exception>
        protected bool IsPoolMaster(Model.Machine machine)
        {
            Trace.Log("start.");

            XenRef<Host> hostRef = this.GetReference<Host>(machine);
            // The pool list is read from the server on each call, not cached.
            List<XenRef<Pool>> pools = XenApiWrapper.GetAll<Pool>(Session, CancelLock);
            if (pools == null)
            {
                string error = string.Format(Resources.XEN_LOG_API_NOT_FOUND, "reference of pool");
                Trace.Log(error);
                throw new OperationException(error);
            }

            // Only a single-pool connection is supported. Zero pools is rejected the same way as
            // several.
            if (pools.Count != 1)
            {
                string error = string.Format("pool number is {0}, which is not supported.", pools.Count);
                Trace.Log(error);
                throw new OperationException(error);
            }

            Pool pool = XenApiWrapper.GetRecord<Pool>(Session, pools[0], CancelLock);

            Trace.Log("end.");
            // Hosts are matched by opaque reference, not by UUID. If the pool record could not be
            // read, this reports false rather than throwing.
            return pool != null && hostRef.ServerOpaqueRef == pool.master.ServerOpaqueRef;
        }

        /// <summary>
        /// Fetches the operating system status of the VM.
        /// </summary>
        /// <param name="target">XenAPI reference that indicates virtual machine data.</param>
        /// <returns>Operation system status.</returns>
        protected OperatingSystemStatus GetOperatingSystemStatus(XenRef<XenAPI.VM> target)
        {
            Trace.Log("start for VM.");

            // get vm from XenAPI.
            XenAPI.VM vm = XenApiWrapper.GetRecord<XenAPI.VM>(Session, target, CancelLock);
            // Every VM record names a guest_metrics reference. The record returned for it may be
            // null when no guest agent has ever reported, and DecideOperatingSystemStatus handles
            // that case.
            VM_guest_metrics metrics = XenApiWrapper.GetRecord<VM_guest_metrics>(
                                            Session, vm.guest_metrics, CancelLock);

            OperatingSystemStatus os = DecideOperatingSystemStatus(vm.power_state, metrics);

            Trace.Log("end for VM.");
            return os;
        }

        /// <summary>
        /// Decide operation system status of VM by vm power status and vm metrics.
        /// </summary>
        /// <param name="powerState">The value of power-state of vm</param>
        /// <param name="metrics">VM metrics record of vm guest.</param>
        /// <returns>Operation system status.</returns>
        protected OperatingSystemStatus DecideOperatingSystemStatus(vm_power_state powerState, VM_guest_metrics metrics)
        {
            // NoAgent is the fallback whenever the PV driver version is missing or empty, whatever
            // the power state.
            OperatingSystemStatus os = OperatingSystemStatus.NoAgent;
            if (metrics != null && metrics.PV_drivers_version != null && metrics.PV_drivers_version.Count != 0)
            {
                // With drivers present, only Running counts as Active. Halted, Suspended and
                // Paused all map to Inactive.
                if (powerState == vm_power_state.Running)
                {
                    os = OperatingSystemStatus.Active;
                }
                else
                {
                    os = OperatingSystemStatus.Inactive;
                }
            }

            return os;
        }

        /// <summary>
        /// Fetches the operating system status of the Host.
        /// </summary>
        /// <param name="target">XenAPI reference that indicates host machine.</param>
        /// <returns>Operation system status.</returns>
        protected OperatingSystemStatus GetOperatingSystemStatus(XenRef<Host> target)
        {
            Trace.Log("start for Host.");

            // For a host, the live flag alone decides. Hosts never report NoAgent here.
            OperatingSystemStatus os = GetHostLiveState(target)
                                            ? OperatingSystemStatus.Active
                                            : OperatingSystemStatus.Inactive;

            Trace.Log("end for Host.");
            return os;
        }

        /// <summary>
        /// Update power status of VM machines that resident on the same hosts.
        /// </summary>
        /// <param name="residentOn">Machines that resident on the same host.</param>
        protected void UpdateVMPowerStatus(ICollection<Model.Machine> residentOn)
        {
            Trace.Log("start.");
            
            // Only the in-memory models are updated; nothing is written to the CMDB here. Each
            // machine costs several XenAPI calls.
            foreach (Model.Machine machine in residentOn)
            {
                XenRef<XenAPI.VM> vmRef = this.GetReference<XenAPI.VM>(machine);
                vm_power_state power = GetPowerState(vmRef);
                machine.PowerStatus = ConvertPowerStatus(power);
                // The VM record is fetched again here after GetPowerState, so the two statuses can
                // reflect slightly different moments.
                machine.OperatingSystemStatus = GetOperatingSystemStatus(vmRef);
            }
        }
    }
}

using ZenvoNor.Model;
using ZenvoNor.Provider;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// This operation using to do the Shutdown operation on Hyper-V.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class Shutdown : HyperVPowerOperation, IShutdown
    {
        /// <summary>Progress once the first phase (the VM's state checked, or the host's guests) is done.</summary>
        private const int OPERATION_PERCENT_20 = 20;
        /// <summary>
        /// The web config key of the timeout for shutdown of VM Server.
        /// </summary>
        private static readonly string KEY_VMSERVER_SHUTDOWN_TIMEOUT = "VMServerShutdownTimeout";

        /// <summary>
        /// The default value [sec] of the timeout for shutdown of VM Server.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1802:UseLiteralsWhereAppropriate", Justification = "It is to avoid a problem"), SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        private static readonly int defaultVMServerShutdownTimeout = 1800; // 30 min

        /// <summary>
        /// A flag to do safe shutdown for VM Server or not.
        /// </summary>
        private bool IsSafe;

        /// <summary>
        /// A instance to get current object of VM
        /// </summary>
        private HyperVVM vm;

        #region Construction

        /// <summary>
        /// Constructor of the "Shutdown" operation class.
        /// </summary>
        /// <param name="manager">The instance of Manager</param>
        /// <param name="machine">The instance of Machine</param>
        public Shutdown(Manager manager, Machine machine) : this(manager, machine, false) { }

        /// <summary>
        /// Constructor of the "Shutdown" operation class.
        /// </summary>
        /// <param name="manager">The instance of Manager</param>
        /// <param name="machine">The instance of Machine</param>
        /// <param name="isSafe">
        /// The flag to make sure no VM is running on the target VM Server.
        /// True: Do a safe shutdown.  An exception occurs if one or more VMs are running on the target VM Server.
        /// False: Do a shutdown after waiting until the VMs on the target VM Server become stopped status.
        /// </param>
        public Shutdown(Manager manager, Machine machine, bool isSafe) : 
            base(manager, machine) { IsSafe = isSafe; }
        #endregion

        #region Worker Implementation

        /// <summary>
        /// Worker method, implementation of the "Shutdown" operation.
        /// </summary>
        protected override void WorkerImpl()
        {
            // Check the operation object is born over child manager node.
            if (IsVM()) ShutdownVM();
            else ShutdownHost();
        }

        /// <summary>
        /// Implementation to shutdown a VM.
        /// </summary>
        private void ShutdownVM()
        {
            // Set timeout of operation.
            this.Timeout = GetTimeout
                (KEY_SHUTDOWN_TIMEOUT, defaultShutdownTimeout) * 1000;

            // Kept in a field because ResumeExceptionProcess uses it for the forced power off.
            vm = SearchVM(RequiredVMInfo.Migration); // Check the machine is in virtual machine Server.
            PowerStatus vmPowerStatus = vm.PowerStatus; // Check power status of VM.
            // If VM is in error or suspended, error occurs.
            CheckInvalidPowerStatus(vmPowerStatus, PowerStatus.Suspended);
            // Update current progress percentage of the operation.
            this.ProgressPercentage = OPERATION_PERCENT_20;
            // A VM that is already off is not shut down again. ResumeImpl still records PowerOff
            // and Stopped so the CMDB matches the VM.
            if (vmPowerStatus == PowerStatus.PowerOff)
            {
                HyperVOperation.Trace.Log("already halted.");
                // finish nomarly, because VM powerd off.
                ResumeImpl();
                return;
            }

            // Call shutdown for VM. Because there is no difference between the halt button and shut down, in this module
            // it is treated as the same run, depending on the circumstances the VM's operating system is a problem
            // such as being shut down depends on the guest OS and integrated services of VM, it should be aware of this.
            TakeOfflineStopVM(vm);
            
        }

        /// <summary>
        /// Resume for VM shutdown.
        /// </summary>
        protected override void ResumeImpl()
        {
            // Marks the machine as powered off with its OS stopped.
            UpdateCmdbMachineStatus(PowerStatus.PowerOff, OperatingSystemStatus.Stopped);
        }

        /// <summary>
        /// Implementation to shutdown a VM Server.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity"), SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private void ShutdownHost()
        {
            // The setting is in seconds. The default of 1800 s becomes 1,800,000 ms.
            int vmServerShutdownTimeout = GetTimeout(KEY_VMSERVER_SHUTDOWN_TIMEOUT, defaultVMServerShutdownTimeout) * 1000;

            // Set timeout of operation.
            base.Timeout = vmServerShutdownTimeout;
            Manager manager = DaoUtility.GetHostManagerByHost(Machine);

            HyperVOperation.Debug.Log("Target: {0} (Safe: {1})", manager.HostName, this.IsSafe);

            try
            {
                Scope = GetScope(manager, true);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (ConnectionException)
            {
                HyperVOperation.Trace.Log("Cannot connect. Maybe already off. end.");
                // A host that cannot be reached is reported as not responding, not as a connection
                // error.
                throw new TargetNotRespondingException();
            }
            catch (ManagementException e)
            {
                ManagementErrorException("", e);
            }
            PowerStatus currentPowerStatus = Scope.GetPowerStatus();
            HyperVOperation.Trace.Log("scope:" + Scope.Hostname + " current power status:" + currentPowerStatus);
            if (currentPowerStatus == PowerStatus.PowerOff)
            {
                // expect return non-null value, when current power status is power off. but null is returned.
                HyperVOperation.Trace.Log("maybe already off. end.");
                // A host that reports PowerOff is treated as not responding, like an unreachable
                // one.
                throw new TargetNotRespondingException();
            }
            // The list is taken before the shutdown. Its pre-shutdown power states decide the CMDB
            // updates after the host is off.
            Dictionary<Guid, HyperVVM> vmList = this.Scope.GetVMList(RequiredVMInfo.ShutdownCheck);

            // The running-VM check also applies to every clustered host, whatever IsSafe is. Any
            // running VM aborts the operation before anything is shut down.
            if (IsSafe || Scope.Cluster != null)
            {
                HyperVOperation.Trace.Log("Checking VMs to make sure no VMs are running.");
                foreach (var vm in vmList.Values)
                {
                    if (vm.PowerStatus == PowerStatus.Running)
                    {
                        throw new InvalidStateException(string.Format(Resources.MSG_VM_NOT_OFF, vm.ElementName));
                    }
                }
            }


            ///  workaround for overwrote COMException . 
            HyperVOperation.TraceAll.Log("GC Start");
            // Repeated collect and finalizer passes let objects freed by one pass's finalizers be
            // collected by the next, before Scope.Shutdown is called.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            HyperVOperation.TraceAll.Log("GC End");

            ////////  1st phase  Shutting down VMs  ////////

            uint returnValue = Scope.Shutdown(); // Call the method " of "HyperVScope" class.
            // Any nonzero return value fails the operation. It is shown as eight hex digits, so 5
            // becomes 0x00000005.
            if (returnValue != 0)
            {
                throw new OperationException(string.Format(Resources.MSG_VMS_SHUTDOWN_ERROR, "0x" + returnValue.ToString("X8")));
            }

            base.ProgressPercentage = OPERATION_PERCENT_20;

            ////////  2nd phase  Shutting down guest OS  ////////

            // Wait host to be stopped.
            WaitForHostOff(Scope, new DateTime());

            // Update connection status.
            if (manager.ConnectionStatus != ConnectionStatus.NotConfigured)
            {
                // A manager that is NotConfigured keeps that status; any other is marked
                // NotConnected once the host is off.
                HyperVOperation.UpdateManagerConnectionStatus(manager, ConnectionStatus.NotConnected);
            }

            // Check the VM exists on CMDB.
            List<Machine> vmsInDB = DaoUtility.GetMachines(manager);
            // Records PowerOff power with Stopped OS status.
            UpdateCmdbMachineStatus(PowerStatus.PowerOff, OperatingSystemStatus.Stopped);
            if (IsSafe || Scope.Cluster != null)
            {
                // Safe or clustered shutdowns have already verified that no VM was running, so no
                // per-VM update is needed.
                return;
            }
            foreach (var vmMachine in vmsInDB)
            {
                HyperVVM vmInVMServer = null;
                // A DB machine missing from the host's list is only logged and keeps its CMDB
                // status. VMs that were not Running are also left unchanged.
                if (!vmList.TryGetValue(vmMachine.Uuid, out vmInVMServer))
                {
                    // VM does not exist on VM Server.
                    HyperVOperation.Warning.Log("VM exists on DB, not on VM Server. {0}", vmMachine.Name);
                }
                else if (vmInVMServer.PowerStatus == PowerStatus.Running)
                {
                    // The VM state follows its automatic stop action on the VM Server.
                    if (vmInVMServer.HyperVShutdownAction == 1)
                    {
                        // A stop action of 1 maps to Suspended. Any other value maps to PowerOff
                        // below.
                        UpdateCmdbMachineStatus(vmMachine, PowerStatus.Suspended, OperatingSystemStatus.Stopped);
                    }
                    else
                    {
                        UpdateCmdbMachineStatus(vmMachine, PowerStatus.PowerOff, OperatingSystemStatus.Stopped);
                    }
                }
            }
        }

        /// <summary>
        /// Handles an exception of the operation by forcing the VM off.
        /// </summary>
        /// <param name="e">The exception that occurred.</param>
        /// <returns>The exception to report, or null when the forced power off succeeded.</returns>
        protected override Exception ResumeExceptionProcess(Exception e)
        {           
            // Thread aborts and COM errors are returned as they are, with no forced power off.
            if (e is System.Threading.ThreadAbortException)
                return e;

            if (e is System.Runtime.InteropServices.COMException)
                return e;

            // No VM was found, for example when a host shutdown failed, so there is nothing to power off.
            if (vm == null)
                return e;

            try
            {
                // Forced power off VM
                if (e is TimeoutException)
                {
                    // Output log
                    HyperVOperation.Error.Log("VM Shutdown operation timed out.");
                    // The doubled timeout applies to the forced power off that follows, so 60,000
                    // ms becomes 120,000 ms.
                    base.Timeout = base.Timeout * 2; // Increase the timeout.
                }


                HyperVOperation.Debug.Log(string.Format("Failed to shutdown(Reason: {0}). Try to forced power off.", e.Message) );
                // Uses the VM found by ShutdownVM.
                uint result = vm.PowerOff(out job); // forced power off VM.

                // Wait until job completed and Check the job result.
                WaitForJobCompleted(result);
            }
            catch (Exception ex)
            {
                // If the forced power off fails, its exception is reported instead of the original
                // one.
                return ex;
            }
            // Null means the forced power off succeeded and the original exception is not
            // reported.
            return null;
        }
        #endregion
    }
}

using ZenvoNor.Model;
using ZenvoNor.Provider;
using System.Diagnostics.CodeAnalysis;
using System.Management;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// This operation using to check the OS status.
    /// </summary>
    public class GetOperatingSystemStatus : HyperVPowerOperation, IGetOperatingSystemStatus
    {
        /// <summary>
        /// The value of operating system status of OperatingSystemStatus class
        /// </summary>
        private OperatingSystemStatus osStatus;

        /// <summary>
        /// Gets the value of operating system status.
        /// </summary>
        public OperatingSystemStatus OperatingSystemStatus
        {
            get { return osStatus; }
        }
        #region Construction
        /// <summary>
        /// Constructor of GetOperatingSystemStatus class
        /// </summary>
        /// <param name="manager">The instance of Manager class</param>
        /// <param name="machine">The instance of Machine class</param>
        public GetOperatingSystemStatus(Manager manager, Machine machine) : base(manager, machine) { }
        #endregion

        #region Worker Implementation
        /// <summary>
        /// Worker method, do the get the operating system status operation
        /// </summary>
        protected override void WorkerImpl()
        {
            // Check the operation object is born over child manager node.
            if (IsVM())
            {
                // Check the machine is in virtual machine manager.
                HyperVVM virtualMachine = SearchVM(RequiredVMInfo.StatusCheck);
                // get the operating system status on cloud management by HyperVVM class.
                osStatus = virtualMachine.GetOperatingSystemStatus();
                // Returning here skips the log line at the end of this method, so that line is
                // written only for the host path.
                HyperVOperation.Debug.Log("OS: {0}({1}) is {2}", this.Machine.Name, virtualMachine.Scope.Hostname, osStatus);
                return;
            }
            else
            {
                try
                {
                    // Check the machine is in virtual machine Server .
                    Manager machineManager = DaoUtility.GetHostManagerByHost(this.Machine);
                    // get the connection status of machine manager.
                    ConnectionStatus machineConnectionStatus = machineManager.ConnectionStatus;
                    // Get the scope of machine manager.
                    this.Scope = GetScope(machineManager, true);
                    // get the operating system status on cloud management by HyperVScope class.
                    this.osStatus = this.Scope.GetOperatingSystemStatus();
                    // The connection status was captured before GetScope. If the host manager was
                    // not connected beforehand and this operation's manager is a VM server,
                    // AdjustVMStatusStart runs after the status was read successfully.
                    if (machineConnectionStatus != ConnectionStatus.Connected && this.Manager.Type == ManagerType.VMServer)
                    {
                        AdjustVMStatusStart();
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // Thread aborts pass through; only the exception types below are turned into a
                    // status.
                    throw;
                }
                catch (ConnectionException)
                {
                    // An unreachable host is reported as OS Stopped instead of failing the
                    // operation.
                    this.osStatus = OperatingSystemStatus.Stopped;
                }
                catch (VMServerInitializingException)
                {
                    // A VM server that is still initializing is also reported as Stopped.
                    this.osStatus = OperatingSystemStatus.Stopped;
                }
                catch (CertificationException)
                {
                    // A certificate error means the host answered, so its OS is reported as
                    // Running.
                    this.osStatus = OperatingSystemStatus.Running;
                }
            }

            HyperVOperation.Debug.Log("OS: {0} is {1}", this.Machine.Name, osStatus);

        }

        /// <summary>
        /// The host answers again after it was not connected: the power and OS states of the
        /// virtual machines the CMDB holds on it are read from the host and written back. A VM the
        /// host does not hold keeps its recorded state.
        /// </summary>
        private void AdjustVMStatusStart()
        {
            Manager hostManager = DaoUtility.GetHostManagerByHost(this.Machine);
            foreach (Machine vmMachine in DaoUtility.GetMachines(hostManager))
            {
                if (!IsVM(vmMachine))
                {
                    continue;
                }
                try
                {
                    HyperVVM vm = this.Scope.GetVM(vmMachine, RequiredVMInfo.StatusCheck);
                    DaoUtility.UpdateMachineStatus(vmMachine, vm.GetPowerStatus(), vm.GetOperatingSystemStatus());
                }
                catch (OperationException e)
                {
                    HyperVOperation.Debug.Log("VM status not adjusted: {0} ({1})", vmMachine.Name, e.Message);
                }
            }
        }
        #endregion
    }
}

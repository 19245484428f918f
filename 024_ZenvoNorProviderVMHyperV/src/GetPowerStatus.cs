using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// This operation using to check the Power status.
    /// </summary>
    public class GetPowerStatus : HyperVPowerOperation, IGetPowerStatus
    {
        /// <summary>
        /// The value of power status of PowerStatus class
        /// </summary>
        private PowerStatus powerStatus;

        /// <summary>
        /// Gets the value of power status.
        /// </summary>
        /// <returns>The power status of the VM.</returns>
        public PowerStatus PowerStatus
        {
            // Holds the enum's default value until WorkerImpl has run.
            get { return powerStatus; }
        }

        #region Construction

        /// <summary>
        /// Constructor of "GetPowerStatus" operation class.
        /// </summary>
        /// <param name="manager">The instance of Manager</param>
        /// <param name="machine">The instance of Machine</param>
        public GetPowerStatus(Manager manager, Machine machine) : base(manager, machine) { }

        #endregion

        #region Worker Implementation

        /// <summary>
        /// Worker method, do the get the power status operation
        /// </summary>
        protected override void WorkerImpl ()
        {
            // Unlike GetOperatingSystemStatus, this operation has no host branch, so the power
            // status is read only for a VM.
            CheckVM(); // Check the operation object is born over child manager node.

            HyperVVM target = SearchVM(RequiredVMInfo.StatusCheck, true); // Check the machine is in virtual machine manager.

            // The result is kept for the PowerStatus property.
            powerStatus = target.GetPowerStatus(); // get the power status on cloud management
            HyperVOperation.Debug.Log("Power: {0}({1}) is {2}", Machine.Name, target.Scope.Hostname, powerStatus);
        }
        #endregion
    }
}

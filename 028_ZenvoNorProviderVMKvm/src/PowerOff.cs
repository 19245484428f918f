/*
 * Powers off a KVM VM and records Off for both power and OS status in the CMDB. The current status
 * is first checked against Suspended. A VM that is already off only has its record updated.
 * Otherwise the domain is powered off and its state checked before the record is written.
 */
using System.Xml.Serialization;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm {
    /// <summary>
    /// Power off process.
    /// </summary>
    public class PowerOff : KvmPowerOperation, IPowerOff {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">manager</param>
        /// <param name="machine">machine</param>
        public PowerOff(Manager manager, Machine machine)
            : base(manager, machine) {}

        /// <summary>
        /// Powers off the VM
        /// </summary>
        protected override void WorkerImpl() {

            CheckVM();
            SearchVM();

            PowerStatus currentPowerStatus = Domain.PowerStatus;
            CheckInvalidPowerStatus(currentPowerStatus, PowerStatus.Suspended);

            if(Domain.PowerStatus == PowerStatus.Off) {
                Debug.Log("already off.");
                UpdateCmdbMachineStatus(PowerStatus.Off, OperatingSystemStatus.Off);
                return;
            }

            Domain.PowerOff();
            // The CMDB update follows CheckPowerState for Off, so the record matches the checked
            // state.
            CheckPowerState(PowerStatus.Off);
            UpdateCmdbMachineStatus(PowerStatus.Off, OperatingSystemStatus.Off);
        }
    }
}

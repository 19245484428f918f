/*
 * Resets a KVM VM by powering it off and then on again. The current status is checked against Off
 * and Suspended first. The CMDB record is written after the power-off and again after the
 * power-on, and the CPU share is set last.
 */
using System.Xml.Serialization;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm {
    /// <summary>
    /// Reset process.
    /// </summary>
    public class Reset : KvmPowerOperation, IReset {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">manager</param>
        /// <param name="machine">machine</param>
        public Reset(Manager manager, Machine machine)
            : base(manager, machine) {}

        /// <summary>
        /// Resets the VM
        /// </summary>
        protected override void WorkerImpl() {

            CheckVM();
            SearchVM();

            PowerStatus currentPowerStatus = Domain.PowerStatus;
            CheckInvalidPowerStatus(currentPowerStatus, PowerStatus.Off);
            CheckInvalidPowerStatus(currentPowerStatus, PowerStatus.Suspended);

            Domain.PowerOff();
            CheckPowerState (PowerStatus.Off);
            UpdateCmdbMachineStatus(PowerStatus.Off, OperatingSystemStatus.Off);
            
            PowerOnVM();
            // The OS status is recorded as Off even though power is On; GetOperatingSystemStatus
            // reads the actual OS status from the domain.
            UpdateCmdbMachineStatus(PowerStatus.On, OperatingSystemStatus.Off);
            SetCpuShare();            
        }
    }
}

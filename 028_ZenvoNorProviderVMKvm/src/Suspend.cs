/*
 * Suspends a KVM VM and records Suspended power and Off OS status in the CMDB. The status is
 * checked against Off first. An already suspended VM skips the suspend call but still goes through
 * the state check and the record update.
 */
using System.Xml.Serialization;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm {
    /// <summary>
    /// Suspend process.
    /// </summary>
    public class Suspend : KvmPowerOperation, ISuspend {
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">manager</param>
        /// <param name="machine">machine</param>
        public Suspend(Manager manager, Machine machine)
            : base(manager, machine) {}

        /// <summary>
        /// Suspends the VM
        /// </summary>
        protected override void WorkerImpl() {

            CheckVM();
            SearchVM();

            PowerStatus currentPowerStatus = Domain.PowerStatus;
            CheckInvalidPowerStatus(currentPowerStatus, PowerStatus.Off);
            
            if(currentPowerStatus == PowerStatus.Suspended) {
                Debug.Log("already suspended.");
            } else {
                Domain.Suspend();
            }
            
            // Progress is reported as 20 before the state check and the CMDB update.
            ProgressPercentage = 20;
            CheckPowerState(PowerStatus.Suspended);
            UpdateCmdbMachineStatus(PowerStatus.Suspended, OperatingSystemStatus.Off);
        }
    }
}

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm {
    /// <summary>
    /// Get power status process
    /// </summary>
    public class GetPowerStatus : KvmPowerOperation, IGetPowerStatus {

        /// <summary>
        /// PowerStatus
        /// </summary>
        private PowerStatus powerStatus;
        
        /// <summary>
        /// PowerStatus
        /// </summary>
        public PowerStatus PowerStatus {
            get { return powerStatus; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">manager</param>
        /// <param name="machine">machine</param>
        public GetPowerStatus(Manager manager, Machine machine)
            : base(manager, machine) { }

        /// <summary>
        /// Gets the power status of the VM
        /// </summary>
        protected override void WorkerImpl() {

            // Status is read from the domain SearchVM finds; unlike the OS query there is no host
            // fallback, and nothing is written to the database.
            CheckVM();
            SearchVM();
            
            powerStatus = Domain.PowerStatus;

            Debug.Log("Power: {0} is {1}", new object[] { Machine.Name , powerStatus});
        }
    }
}

/*
 * Works out the operating system status of a machine and exposes it through the
 * OperatingSystemStatus property once WorkerImpl has run. For a VM, the status comes from the
 * libvirt domain found by SearchVM. For any other machine, a successful connection to its host
 * manager counts as Running and a failed one as Off. The result is written to the debug log in
 * every case.
 */
using System;
using System.Net.Sockets;
using System.Xml.Serialization;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm {
    /// <summary>
    /// Get OS Status process
    /// </summary>
    public class GetOperatingSystemStatus : KvmPowerOperation, IGetOperatingSystemStatus {

        /// <summary>
        /// OperatingSystemStatus
        /// </summary>
        private OperatingSystemStatus osStatus;
        
        /// <summary>
        /// OperatingSystemStatus
        /// </summary>
        public OperatingSystemStatus OperatingSystemStatus {
            get { return osStatus; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">manager</param>
        /// <param name="machine">machine</param>
        public GetOperatingSystemStatus(Manager manager, Machine machine)
            : base(manager, machine) { }

        /// <summary>
        /// Gets the operating system status of the machine
        /// </summary>
        protected override void WorkerImpl() {

            // The OperatingSystem flag is passed to SearchVM before Domain.OperatingSystemStatus
            // is read.
            if (IsVM()) {
                SearchVM(RequiredDomainInfo.OperatingSystem);
                osStatus = Domain.OperatingSystemStatus;                
            } else if (IsConnected()) {
                osStatus = OperatingSystemStatus.Running;
            } else {
                osStatus = OperatingSystemStatus.Off;
            }

            Debug.Log("OS: {0} is {1}", new object[] { Machine.Name, osStatus });
        }

        /// <summary>
        /// Connects to the host
        /// </summary>
        /// <returns>Connection success or fail</returns>
        private bool IsConnected() {
            
            // Any exception from the host lookup or the connection is logged and turned into
            // false, so WorkerImpl reports Off instead of failing.
            try {
                
                Manager vmServer = DaoUtility.GetHostManagerByHost(machine);
                // As a side effect, the connection is stored in Connection.
                Connection = GetConnection(vmServer, true);
                return true;

            } catch(Exception e) {
                Debug.Log("Failed to connect to VMServer[{0}]. {1}", new object[] { machine.Name, e.Message });
                return false;
            }
        }
    }
}

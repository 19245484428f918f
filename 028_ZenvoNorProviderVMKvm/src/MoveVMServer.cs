/*
 * Moves a VM server machine from its current datacenter to a given one in the CMDB, skipping the
 * move when both already have the same identifier. The work runs under the CMDB lock and then
 * under a lock on the connection.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Kvm
{
    public class MoveVMServer : KvmOperation, IMoveVMServer
    {
        private PhysicalGroup current;
        private Manager targetManager;
        private Machine targetMachine;
        private PhysicalGroup destination;

        public Manager VMServerManager
        {
            get { return targetManager; }
        }

        public Machine VMServerMachine
        {
            get { return targetMachine; }
        }

        public PhysicalGroup Datacenter
        {
            get { return destination; }
        }
        public MoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
            : base(manager)
        {
            targetManager = vmServerManager;
            targetMachine = vmServerMachine;
            destination = datacenter;
        }
        protected override void WorkerImpl()
        {
            Debug.Log("Called for {0}.", targetManager.HostName);
            ProgressPercentage = 10;

            lock (KvmMutex.Cmdb)
            {
                // The host manager is looked up from the machine rather than taken from the
                // constructor argument, and the connection is opened to that manager.
                Manager manager = DaoUtility.GetHostManagerByHost(targetMachine);
                Connection = GetConnection(manager, true);

                lock (Connection)
                {
                    current = DaoUtility.GetDatacenterByMachine(targetMachine);
                    // Datacenters are compared by Identifier, not by reference or name, so a
                    // destination with the current identifier leaves the CMDB unchanged.
                    if (current.Identifier != destination.Identifier)
                    {
                        Debug.Log("Move from {0} to {1}.", current.Name, destination.Name);
                        DaoUtility.MoveVMServer(targetMachine, current, destination);
                    }
                }
            }
        }
    }
}

/*
 * Moves a VM server's machine record to another datacenter in the CMDB. WorkerImpl holds the CMDB
 * lock, opens a scope on the machine's host manager and locks it, then reads the current
 * datacenter. It calls the move only when the current datacenter's identifier differs from the
 * destination's. The three properties expose the constructor arguments unchanged.
 */
using Microsoft.Win32;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// データセンタ配置転換を行うビジネスロジッククラス
    /// </summary>
    public class MoveVMServer : HyperVMachineOperation, IMoveVMServer
    {
        private PhysicalGroup current;
        private Model.Manager targetManager;
        private Model.Machine targetMachine;
        private PhysicalGroup destination;


        #region プロパティ
        public Model.Manager VMServerManager => targetManager;

        public Model.Machine VMServerMachine => targetMachine;

        public PhysicalGroup Datacenter => destination;
        #endregion


        public MoveVMServer(Model.Manager manager,
                              Model.Manager vmServerManager,
                              Model.Machine vmServerMachine,
                              PhysicalGroup datacenter)
            : base(manager)
        {
            targetManager = vmServerManager;
            targetMachine = vmServerMachine;

            destination = datacenter;
        }

        protected override void WorkerImpl()
        {
            Debug.Log("Called for {0}.", targetManager.HostName);

            // Progress is set to 10 before the locks are taken.
            ProgressPercentage = 10;

            // The CMDB lock is taken before the scope lock, and both are held from reading the
            // current datacenter through the move.
            lock (HyperVMutex.Cmdb)
            {
                Model.Manager parentManager = DaoUtility.GetHostManagerByHost(targetMachine);
                Scope = GetScope(parentManager, true);
                lock (Scope)
                {
                    current = DaoUtility.GetDatacenterByMachine(targetMachine);

                    // Comparing identifiers makes a move to the current datacenter a no-op.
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

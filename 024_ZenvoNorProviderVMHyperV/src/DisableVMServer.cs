using System;
using System.Threading;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Disables a Hyper-V host that stopped answering: the host is asked once more (forced
    /// connection); when it answers, its manager is recorded as connected, otherwise as
    /// disconnected, the state RecoverVMServer later brings back.
    /// </summary>
    public class DisableVMServer : HyperVOperation, IDisableVMServer
    {
        private Manager vmServerManager;
        private Machine vmServerMachine;

        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }

        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        public DisableVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
            : base(manager)
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
        }

        protected override void WorkerImpl()
        {
            Debug.Log("Called for {0}.", vmServerManager.HostName);
            ConnectionStatus status;
            try
            {
                GetScope(vmServerManager, true);
                status = ConnectionStatus.Connected;
            }
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                Debug.Log("The host {0} does not answer ({1}).", vmServerManager.HostName, e.Message);
                status = ConnectionStatus.Disconnected;
            }
            lock (HyperVMutex.Cmdb)
            {
                DaoUtility.UpdateManagerConnection(vmServerManager, status, true);
            }
            ProgressPercentage = 100;
        }
    }
}

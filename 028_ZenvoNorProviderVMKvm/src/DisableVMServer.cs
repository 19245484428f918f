/*
 * Probes the VM server's manager by opening a connection while holding the CMDB lock, and records
 * a connection error on that manager if the attempt throws.
 */
using System;

using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Kvm
{
    public class DisableVMServer : KvmOperation, IDisableVMServer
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
            // Held across both the connect attempt and the status write, so the error update is
            // not interleaved with other operations that take the same lock.
            lock (KvmMutex.Cmdb)
            {
                try
                {
                    Connection = GetConnection(vmServerManager);
                }
                catch (Exception)
                {
                    UpdateManagerConnectionStatus(vmServerManager, ConnectionStatus.Error, true);
                }
            }
        }
    }
}

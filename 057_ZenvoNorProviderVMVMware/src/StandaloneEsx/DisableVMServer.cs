/*
 * Refreshes the stored connection status of a standalone ESX host while holding the datacenter,
 * machine and template mutexes. If the connection attempt succeeds, Connected is written unless
 * the in-memory manager is already marked Disconnected. Any exception from the attempt is caught
 * and recorded as Disconnected, so the operation does not fail on an unreachable host.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    public class DisableVMServer : EntityOperation, IDisableVMServer
    {
        private Manager vmServerManager;

        public Manager VMServerManager
        {
            get { return vmServerManager; }
        }
        private Machine vmServerMachine;

        public Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        public DisableVMServer(Manager manager, Manager VMServerManager, Machine VMServerMachine)
            : base(manager, 60 * 60)
        {
            this.vmServerManager = VMServerManager;
            this.vmServerMachine = VMServerMachine;
        }
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + this.VMServerMachine.Name);
            lock (VMwareMutex.Datacenter)
            {
                lock (VMwareMutex.Machine)
                {
                    lock (VMwareMutex.Template)
                    {
                        try
                        {
                            GetConnection(this.VMServerManager, false);
                            // A manager already marked Disconnected in memory gets no database
                            // update, even when the connection succeeds.
                            if (this.VMServerManager.ConnectionStatus != ConnectionStatus.Disconnected)
                            {
                                // 接続できた場合は更新
                                DbUtil.UpdateManagerConnection(vmServerManager, ConnectionStatus.Connected);
                            }
                        }
                        catch (Exception)
                        {
                            DbUtil.UpdateManagerConnection(vmServerManager, ConnectionStatus.Disconnected, true);
                        }
                    }
                }
            }
            VMwareOperation.Trace.Log("ok : " + this.VMServerMachine.Name);
        }
    }
}

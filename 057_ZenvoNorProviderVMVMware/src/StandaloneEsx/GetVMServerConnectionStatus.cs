/*
 * Reports a host's connection status without storing it anywhere. A manager already marked
 * Disconnected is reported as Disconnected without any connection attempt. A successful connection
 * is reported as Connected, and any exception as Unconnected after its message is logged.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    public class GetVMServerConnectionStatus : EntityOperation, IGetConnectionStatus
    {
        private Manager VMServerManager;
        private ConnectionStatus connectionStatus;

        public ConnectionStatus ConnectionStatus
        {
            get { return connectionStatus; }
        }

        public GetVMServerConnectionStatus(Manager manager, Manager VMServerManager)
            : base(manager, 60 * 60)
        {
            this.VMServerManager = VMServerManager;
        }
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called");

            // This early return skips GetConnection, so a host marked disconnected is never
            // contacted here.
            if (this.VMServerManager.ConnectionStatus == ConnectionStatus.Disconnected)
            {
                connectionStatus = ConnectionStatus.Disconnected;
                this.ProgressPercentage = 100;
                VMwareOperation.Trace.Log("ok");
                return;
            }

            try
            {
                GetConnection(this.VMServerManager, false);
                connectionStatus = ConnectionStatus.Connected;
            }
            catch (Exception e)
            {
                VMwareOperation.Trace.Log(e.Message);
                connectionStatus = ConnectionStatus.Unconnected;
            }

            this.ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok");
        }
    }
}

/*
 * Waits, up to a default timeout of 1800, until the host agent of a VM server answers at the URL
 * built from its manager. Only vmServerManager is used by the wait; the machine and datacenter are
 * merely exposed as properties.
 */
using System;

using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// WaitForHostAgent
    /// </summary>
    public class WaitForHostAgent : EntityOperation, IWaitForHostAgent
    {
        private Manager vmServerManager;
        /// <summary>
        /// Provisioning対象のManager
        /// </summary>
        public Manager VMServerManager
        {
            get { return this.vmServerManager; }
        }

        private Machine vmServerMachine;
        /// <summary>
        /// ESXのMachine
        /// </summary>
        public Machine VMServerMachine
        {
            get { return this.vmServerMachine; }
        }

        private PhysicalGroup datacenter;
        /// <summary>
        /// Datacenter
        /// </summary>
        public PhysicalGroup Datacenter
        {
            get { return this.datacenter; }
        }

        /// <summary>
        /// Constractor
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="vmServerManager"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datacenter"></param>
        public WaitForHostAgent(Manager manager,
            Manager vmServerManager, Machine vmServerMachine,
                PhysicalGroup datacenter)
            : base(manager, VMwareOperation.GetTimeout("WaitForHostAgent", 1800))
        {
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datacenter = datacenter;
        }


        /// <summary>
        /// Worker
        /// </summary>
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called");

            var uri = VMwareOperation.BuildUrl(this.vmServerManager);
            // A manager from which BuildUrl cannot make a URL raises ArgumentException naming
            // vmServerManager.
            if (uri == null)
            {
                throw new ArgumentException("vmServerManager");
            }

            VMwareOperation.Trace.Log("Connecting = " + uri.ToString());

            this.ProgressPercentage = 5;
            // Progress starts at 5 with a limit of 99 during the wait; 100 is set only after the
            // watcher returns.
            this.ProgressLimit = 99;

            // The watcher receives the URI and all of the remaining time, so this call takes up
            // the rest of the timeout.
            WaitFor(new HostAliveWatcher(uri), this.TimeLeft);

            this.ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok");
        }
    }
}

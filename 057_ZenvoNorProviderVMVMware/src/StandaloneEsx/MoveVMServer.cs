/*
 * Moves a VM server's machine record from its current datacenter into the given destination
 * datacenter. Only the database is changed; the host is never contacted. The lookup and the
 * exchange run under the datacenter, machine and template mutexes.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    public class MoveVMServer : EntityOperation, IMoveVMServer
    {
        /// <summary>
        /// 操作の最大実行秒数
        /// </summary>
        private const int TIMEOUT = 60;

        private PhysicalGroup current;
        private Manager targetEsx;

        public Manager VMServerManager
        {
            get { return targetEsx; }
        }
        private Machine targetMachine;

        public Machine VMServerMachine
        {
            get { return targetMachine; }
        }
        private PhysicalGroup destination;

        public PhysicalGroup Datacenter
        {
            get { return destination; }
        }

        public MoveVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
            : base(manager, TIMEOUT)
        {
            this.targetEsx = vmServerManager;
            this.targetMachine = vmServerMachine;
            this.destination = datacenter;
        }
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called : " + targetEsx.HostName);
            this.ProgressPercentage = 10;
            lock (VMwareMutex.Datacenter)
            {
                lock (VMwareMutex.Machine)
                {
                    lock (VMwareMutex.Template)
                    {
                        // The current datacenter is read inside the locks, so it reflects the
                        // membership stored at the moment of the move.
                        this.current = DbUtil.GetDatacenterByMachine(this.targetMachine);
                        // Example: a host in datacenter A that is moved to A is left unchanged.
                        // Moved to B, it causes ExchangePhysicalGroup to be called with A and B.
                        if (this.current.Identifier != this.destination.Identifier)
                        {
                            //移動実施
                            VMwareOperation.Trace.Log(string.Format("move from {0} to {1}.", this.current.Name, this.destination.Name));
                            DbUtil.ExchangePhysicalGroup(targetMachine, current, destination);
                        }
                    }
                }
            }
            this.ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok");
        }
    }
}

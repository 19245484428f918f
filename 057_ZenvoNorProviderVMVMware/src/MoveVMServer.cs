/*
 * Moves an ESX host's compute resource into another datacenter's host folder in vCenter and
 * records the new datacenter in the database. The destination is found by name. If the host is
 * already in that datacenter, nothing is moved and the database is left unchanged. The move and
 * the database update run while the datacenter, machine and template locks are held.
 */
using System;
using ZenvoNor.Model;
using VimApi;

using ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware
{
    public class MoveVMServer : EntityOperation, IMoveVMServer
    {
        private const int TIMEOUT = 260;
		private PhysicalGroup current;

        // Fields
        private Manager targetEsx;
        private Machine targetMachine;
        private PhysicalGroup destination;

        // Properties
        public Manager VMServerManager
        {
            get { return targetEsx; }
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
            : base(manager, VMwareOperation.GetTimeout("MoveVMServer", TIMEOUT))
        {
            targetEsx = vmServerManager;
            targetMachine = vmServerMachine;
            destination = datacenter;
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called");

            Connection conn = GetConnection(Manager);
            ProgressPercentage = 5;

            HostSystem hs = FindHostSystem(conn, targetEsx);

            // The compute resource containing the host is what gets moved, not the host object
            // itself.
            ComputeResource cr = hs.GetParentComputeResource();

            Datacenter dst = ZenvoNor.Provider.VM.VMware.Datacenter.FindByName(conn, destination.Name);
            if (dst == null)
            {
                // An unknown datacenter name fails the operation before any lock is taken.
                throw new OperationException("Could not specified Datacenter");
            }
            dst.RefreshName();
            Folder hFolder = Folder.GetHostFolder(dst);

            ProgressLimit = 80;
            // The locks are taken in the order datacenter, machine, template; RemoveVMServer also
            // takes machine before template.
            lock (VMwareMutex.Datacenter)
            lock (VMwareMutex.Machine)
            lock (VMwareMutex.Template)
            {
                Datacenter src = ZenvoNor.Provider.VM.VMware.Datacenter.GetParentDatacenter(hs);
                src.RefreshName();
                // Datacenters are compared by managed object reference value, not by name.
                if (src.Self.Value != dst.Self.Value)
                {
                    Task task = hFolder.MoveIntoFolder(new ManagedEntity[] { cr });

                    WaitFor(task);

					// Read after the vCenter move but before the database exchange, so it still
					// returns the old datacenter.
					current = DbUtil.GetDatacenterByMachine(targetMachine);

                    VMwareOperation.Trace.Log(String.Format("move from {0} to {1}.", src.Name, dst.Name));

                    DbUtil.ExchangePhysicalGroup(targetMachine, current, destination);
                }
            }

            ProgressPercentage = 100;
            VMwareOperation.Trace.Log("ok");
        }
    }
}

/*
 * Models the object a VMware event points at, so a monitor can turn a raw event into a target
 * identifier and, where it can, a UUID looked up over a live connection. The base class leaves the
 * choice of concrete kind to the monitor. ESXi and vCenter targets hold no per-object references
 * and report empty UUIDs. The host target copies datacenter and host references and names from the
 * event, and the virtual machine target adds its own VM reference on top of them. UUID lookups
 * query the server on every call and fall back to Guid.Empty when a reference is missing or the
 * query throws.
 */
using System;
using ZenvoNor.Core;
using VimApi;
using Event = VimApi.Event;

namespace ZenvoNor.Provider.VM.VMware
{
    internal abstract class VMwareEventTargetBase
    {
        internal VMwareEventTargetBase() { }
        /// <summary>
        /// The base class does no type test itself; which subclass is built is decided entirely by
        /// monitor.CreateEventTarget.
        /// </summary>
        internal static VMwareEventTargetBase Create(VMwareEventMonitorBase monitor, VimApi.Event item)
        {
            return monitor.CreateEventTarget(item);
        }

        internal abstract ITargetIdentifier CreateTargetIdentifier(VMwareEventMonitorBase monitor);
        internal abstract Guid GetTargetUuid(Connection conn);
        internal abstract Guid GetTargetInstanceUuid(Connection conn);
    }

    internal class EsxiTarget : VMwareEventTargetBase
    {
        #region internal
        /// <summary>
        /// Ignores the event data and builds the identifier from the monitor's manager alone.
        /// </summary>
        internal override ITargetIdentifier CreateTargetIdentifier(VMwareEventMonitorBase monitor)
        {
            return new StandaloneEsx.Target(monitor.Manager);
        }

        /// <summary>
        /// Both UUID methods return Guid.Empty, so standalone ESXi events never carry a per-machine
        /// identity.
        /// </summary>
        internal override Guid GetTargetUuid(Connection conn)
        {
            return Guid.Empty;
        }

        internal override Guid GetTargetInstanceUuid(Connection conn)
        {
            return Guid.Empty;
        }
        #endregion

        public override string ToString()
        {
            return "ESXi Target";
        }
    }

    internal class HostSystemTarget : VMwareEventTargetBase
    {
        private ManagedObjectReference datacenterRef;
        private string                 datacenterName;
        private ManagedObjectReference hostRef;
        private string                 hostName;

        internal string DatacenterName { get { return this.datacenterName; } }
        internal string HostName { get { return this.hostName; } }

        #region internal
        /// <summary>
        /// Either part of the event may be null. The matching fields then stay null, which later
        /// makes GetHost return null and GetTargetUuid return Guid.Empty.
        /// </summary>
        internal HostSystemTarget(Event item)
        {
            if (item.datacenter != null)
            {
                this.datacenterRef   = item.datacenter.datacenter;
                this.datacenterName  = item.datacenter.name;
            }
            if (item.host != null)
            {
                this.hostRef   = item.host.host;
                this.hostName  = item.host.name;
            }
        }

        internal override ITargetIdentifier CreateTargetIdentifier(VMwareEventMonitorBase monitor)
        {
            // The UUID is fetched before the identifier is built, so each call costs a server
            // round trip. A failed lookup still yields an identifier, only with Guid.Empty.
            var uuid = this.GetTargetUuid(monitor.Conn);
            return new Target(
                monitor.Url.ToString(),
                this.DatacenterName, 
                this.HostName,
                uuid);
        }

        internal override Guid GetTargetUuid(Connection conn)
        {
            if (this.hostRef != null)
            {
                // Any exception from building, refreshing or reading the host is swallowed and
                // reported as Guid.Empty, so callers cannot tell a failure from a missing host.
                try
                {
                    var host = this.GetHost(conn);
                    host.RefreshHardware();
                    return host.GetUuid();
                }
                catch
                {
                    // not support
                }
            }
            return Guid.Empty;
        }

        internal override Guid GetTargetInstanceUuid(Connection conn)
        {
            return Guid.Empty;  // not support
        }

        internal HostSystem GetHost(Connection conn)
        {
            if (this.hostRef != null)
            {
                // A new HostSystem wrapper is built on each call; nothing is cached between calls.
                return new HostSystem(conn, this.hostRef);
            }
            return null;
        }
        #endregion
        public override string ToString()
        {
            return string.Format("DC[{0}] HOST[{1}]", this.DatacenterName, this.HostName);
        }
    }

    internal class VCenterTarget : VMwareEventTargetBase
    {
        #region internal
        internal string ClusterName { get { return this.clusterName; } }
        /// <summary>
        /// Starts empty rather than null, so ClusterName is never null even when the event names no
        /// cluster.
        /// </summary>
        string clusterName = string.Empty;

        internal VCenterTarget(Event item)
        {
            // Only a compute resource whose reference type equals ClusterComputeResource.CLASS
            // sets the name; any other compute resource leaves it empty.
            if (item.computeResource != null &&
                item.computeResource.computeResource.type == ClusterComputeResource.CLASS)
            {
                this.clusterName = item.computeResource.name;
            }
        }

        internal override ITargetIdentifier CreateTargetIdentifier(VMwareEventMonitorBase monitor)
        {
            // Identifies the vCenter by manager identifier and URL only; the cluster name is not
            // passed on.
            return new Target(monitor.Manager.Identifier, monitor.Url.ToString());
        }

        internal override Guid GetTargetUuid(Connection conn)
        {
            return Guid.Empty;
        }

        internal override Guid GetTargetInstanceUuid(Connection conn)
        {
            return Guid.Empty;
        }
        #endregion
        public override string ToString()
        {
            return "vCenter Target";
        }
    }

    internal class VirtualMachineTarget : HostSystemTarget
    {
        private ManagedObjectReference vmRef;
        private string                 vmName;

        internal string VmName { get { return this.vmName; } }

        #region internal
        /// <summary>
        /// base(item) fills the datacenter and host fields first, so a VM target also carries the
        /// host data that CreateTargetIdentifier passes along.
        /// </summary>
        internal VirtualMachineTarget(Event item)
            : base(item)
        {
            if (item.vm != null)
            {
                this.vmRef   = item.vm.vm;
                this.vmName  = item.vm.name;
            }
        }
        internal override ITargetIdentifier CreateTargetIdentifier(VMwareEventMonitorBase monitor)
        {
            var uuid = this.GetTargetUuid(monitor.Conn);
            return new Target(
                monitor.Url.ToString(),
                this.DatacenterName,
                this.HostName,
                this.VmName,
                uuid);
        }

        /// <summary>
        /// Replaces the host lookup with the VM's own UUID. If vm.Uuid is a string that new Guid
        /// cannot parse, the exception is caught and Guid.Empty is returned.
        /// </summary>
        internal override Guid GetTargetUuid(Connection conn)
        {
            if (this.vmRef != null)
            {
                try
                {
                    var vm = this.GetVm(conn);
                    vm.RefreshUuid();
                    return new Guid(vm.Uuid);
                }
                catch
                {
                    // not support
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Follows the same pattern with InstanceUuid; unlike the host target, a VM target can
        /// report an instance UUID.
        /// </summary>
        internal override Guid GetTargetInstanceUuid(Connection conn)
        {
            if (this.vmRef != null)
            {
                try
                {
                    var vm = this.GetVm(conn);
                    vm.RefreshInstanceUuid();
                    return new Guid(vm.InstanceUuid);
                }
                catch
                {
                    // not support
                }
            }
            return Guid.Empty;
        }

        internal VirtualMachine GetVm(Connection conn)
        {
            if (this.vmRef != null)
            {
                return new VirtualMachine(conn, this.vmRef);
            }
            return null;
        }

        /// <summary>
        /// Asks the server for the VM's host through RefreshHost instead of using the host
        /// reference copied from the event. Returns null when the event named no VM.
        /// </summary>
        internal HostSystem GetAssociateHost(Connection conn)
        {
            var vm = this.GetVm(conn);

            if (vm == null) { return null; }

            return new HostSystem(conn, vm.RefreshHost());
        }
        #endregion
        public override string ToString()
        {
            return string.Format("DC[{0}] HOST[{1}] VM[{2}]", 
                this.DatacenterName, this.HostName, this.VmName);
        }
    }
}

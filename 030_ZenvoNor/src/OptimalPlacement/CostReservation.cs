using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// Written from its callers (022 CreateVirtualMachine, MigrateVirtualMachine, SetVMCostAtRunning;
    /// 030 placement): the cost a VM server (its Manager) carries. A host machine's Capacity is the
    /// cost it can hold; each VM's Capacity is its cost. Powered-on VMs of the host (CMDB) count, and
    /// so do the VMs and amounts reserved here by operations still on their way (create, migrate,
    /// start). A reservation that would lift the host past its Capacity is refused.
    /// </summary>
    public class CostReservation
    {
        private static readonly CostReservation instance = new CostReservation();

        /// <summary>Reservations per host manager identifier.</summary>
        private readonly Dictionary<Guid, HostEntry> hosts = new Dictionary<Guid, HostEntry>();

        public static CostReservation Instance
        {
            get { return instance; }
        }

        /// <summary>Reserves the VM's cost on the host; false when the host would go past its Capacity.</summary>
        public bool Reserve(Manager host, Machine vm)
        {
            return Reserve(host, new List<Machine> { vm });
        }

        /// <summary>Reserves the cost of all the VMs together, or none of them.</summary>
        public bool Reserve(Manager host, List<Machine> vms)
        {
            lock (hosts)
            {
                HostEntry entry = GetEntry(host);
                TotalCost running = GetRunningCost(host, entry);
                int before = running.Total;
                foreach (Machine vm in vms)
                {
                    running.Add(vm);
                }
                if (running.Total > before && running.Total > GetCapacity(host))
                {
                    return false;
                }
                foreach (Machine vm in vms)
                {
                    entry.VMs[vm.Identifier] = vm;
                }
                return true;
            }
        }

        /// <summary>Reserves an amount of cost for a VM that does not exist yet.</summary>
        public bool Reserve(Manager host, int cost, out CostReservationTicket ticket)
        {
            lock (hosts)
            {
                ticket = null;
                HostEntry entry = GetEntry(host);
                TotalCost running = GetRunningCost(host, entry);
                if (cost > 0 && running.Total + cost > GetCapacity(host))
                {
                    return false;
                }
                ticket = new CostReservationTicket(host, cost);
                entry.Tickets.Add(ticket);
                return true;
            }
        }

        /// <summary>The VM now stands for the ticket's amount: the ticket ends and the VM is reserved.</summary>
        public bool UnreserveAndReserve(CostReservationTicket ticket, Machine vm)
        {
            lock (hosts)
            {
                if (ticket == null)
                {
                    return false;
                }
                Unreserve(ticket);
                return Reserve(ticket.Host, vm);
            }
        }

        public void Unreserve(Manager host, Machine vm)
        {
            lock (hosts)
            {
                HostEntry entry;
                if (host != null && vm != null && hosts.TryGetValue(host.Identifier, out entry))
                {
                    entry.VMs.Remove(vm.Identifier);
                }
            }
        }

        public void Unreserve(CostReservationTicket ticket)
        {
            lock (hosts)
            {
                HostEntry entry;
                if (ticket != null && hosts.TryGetValue(ticket.Host.Identifier, out entry))
                {
                    entry.Tickets.Remove(ticket);
                }
            }
        }

        /// <summary>
        /// Totals of the host: active = powered-on VMs; activeOrMaintenance = those and the VMs in
        /// maintenance; activeOrRunning = powered-on VMs and the reservations; the CPU and memory
        /// reservations and memory of the powered-on VMs (not read with costOnly).
        /// </summary>
        public void GetTotalCostAndResources(Manager host, bool costOnly, out TotalCost active, out TotalCost activeOrMaintenance, out TotalCost activeOrRunning, out TotalResources activeResources)
        {
            active = new TotalCost();
            activeOrMaintenance = new TotalCost();
            activeOrRunning = new TotalCost();
            activeResources = new TotalResources();
            lock (hosts)
            {
                using (MyTransaction tx = MyTransaction.Begin())
                {
                    foreach (Machine vm in tx.GetChildren(host))
                    {
                        bool on = vm.PowerStatus == PowerStatus.On;
                        if (on)
                        {
                            active.Add(vm);
                            activeOrRunning.Add(vm);
                            if (!costOnly)
                            {
                                int cpuReservation, memoryReservation;
                                tx.GetPartsReservation(vm, out cpuReservation, out memoryReservation);
                                activeResources.Add(vm, cpuReservation, memoryReservation, Math.Max(0, tx.GetMemorySize(vm)));
                            }
                        }
                        if (on || vm.MaintenanceStatus == MaintenanceStatus.Maintenance)
                        {
                            activeOrMaintenance.Add(vm);
                        }
                    }
                }
                HostEntry entry;
                if (hosts.TryGetValue(host.Identifier, out entry))
                {
                    entry.AddTo(activeOrRunning);
                }
            }
        }

        private HostEntry GetEntry(Manager host)
        {
            HostEntry entry;
            if (!hosts.TryGetValue(host.Identifier, out entry))
            {
                entry = new HostEntry();
                hosts[host.Identifier] = entry;
            }
            return entry;
        }

        private TotalCost GetRunningCost(Manager host, HostEntry entry)
        {
            TotalCost running = new TotalCost();
            using (MyTransaction tx = MyTransaction.Begin())
            {
                foreach (Machine vm in tx.GetChildren(host))
                {
                    if (vm.PowerStatus == PowerStatus.On)
                    {
                        running.Add(vm);
                    }
                }
            }
            entry.AddTo(running);
            return running;
        }

        private static int GetCapacity(Manager host)
        {
            using (MyTransaction tx = MyTransaction.Begin())
            {
                Machine machine = tx.GetInstalledMachine(host);
                return machine == null ? 0 : machine.Capacity;
            }
        }

        private class HostEntry
        {
            public readonly Dictionary<Guid, Machine> VMs = new Dictionary<Guid, Machine>();
            public readonly List<CostReservationTicket> Tickets = new List<CostReservationTicket>();

            public void AddTo(TotalCost total)
            {
                foreach (Machine vm in VMs.Values)
                {
                    total.Add(vm);
                }
                foreach (CostReservationTicket ticket in Tickets)
                {
                    total.Add(ticket.Cost);
                }
            }
        }
    }

    /// <summary>An amount of cost reserved on a host for a VM that is still being made.</summary>
    public class CostReservationTicket
    {
        public CostReservationTicket(Manager host, int cost)
        {
            Host = host;
            Cost = cost;
        }

        public Manager Host { get; private set; }

        public int Cost { get; private set; }
    }

    /// <summary>A sum of costs in which each machine counts once.</summary>
    public class TotalCost
    {
        private readonly HashSet<Guid> machines = new HashSet<Guid>();

        public int Total { get; private set; }

        public void Add(int cost)
        {
            Total += cost;
        }

        public void Add(Machine vm)
        {
            if (machines.Add(vm.Identifier))
            {
                Total += vm.Capacity;
            }
        }
    }

    /// <summary>Sums of CPU reservation, memory reservation and memory size, each machine counted once.</summary>
    public class TotalResources
    {
        private readonly HashSet<Guid> machines = new HashSet<Guid>();

        public int TotalCpuReservation { get; private set; }

        public int TotalMemoryReservation { get; private set; }

        public int TotalMemorySize { get; private set; }

        public void Add(int cpuReservation, int memoryReservation, int memorySize)
        {
            TotalCpuReservation += cpuReservation;
            TotalMemoryReservation += memoryReservation;
            TotalMemorySize += memorySize;
        }

        public void Add(Machine vm, int cpuReservation, int memoryReservation, int memorySize)
        {
            if (machines.Add(vm.Identifier))
            {
                Add(cpuReservation, memoryReservation, memorySize);
            }
        }
    }
}

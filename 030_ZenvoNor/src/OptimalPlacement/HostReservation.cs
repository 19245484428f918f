/*
 * Keeps a per-host record of CPU, memory and cost held for existing machines and for server
 * definitions, and merges those holds into host totals on request. A single shared instance maps
 * each host's identifier to a ReservedHost. A ReservedHost keeps one map of machine entries and
 * one map of definition entries, plus running sums of their amounts. Reserve calls create the host
 * entry on demand and add only positive amounts. Unreserve calls subtract an entry's stored
 * amounts and drop the host entry once both of its maps are empty. GetTotalCostAndResources takes
 * CostReservation's totals for a host and adds these holds to them.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement
{
    class HostReservation
    {
        /// <summary>
        /// Created eagerly when the class is first used. With the private constructor below, this
        /// is the only instance, so every caller shares one set of reservations.
        /// </summary>
        private static HostReservation instance = new HostReservation();

        /// <summary>
        /// Keyed by Manager.Identifier. The dictionary is also the lock object for every public
        /// method, so host lookup, entry creation and removal never interleave.
        /// </summary>
        Dictionary<Guid, ReservedHost> reservedHosts = new Dictionary<Guid, ReservedHost>();

        private HostReservation() { }

        public static HostReservation Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Holds amounts for an existing Machine on the given host. Repeated calls for the same
        /// machine add to its entry, and each Unreserve releases the whole accumulated sum.
        /// </summary>
        public void Reserve(Manager host, Machine vm, int cpu, int memory, int cpuReservation, int memoryReservation)
        {
            ReserveWork(host, (reserved) =>
            {
                reserved.Reserve(vm, cpu, memory, cpuReservation, memoryReservation);
            });
        }

        /// <summary>
        /// Same as the Machine overload, but the entry is keyed by the server definition's
        /// identifier.
        /// </summary>
        public void Reserve(Manager host, ServerDefinition vmDef, int cpu, int memory, int cpuReservation, int memoryReservation)
        {
            ReserveWork(host, (reserved) =>
            {
                reserved.Reserve(vmDef, cpu, memory, cpuReservation, memoryReservation);
            });
        }

        /// <summary>
        /// Holds only a cost for a definition. It shares the entry with the resource overload
        /// above, so one definition can carry both cost and resources, and one Unreserve releases
        /// both.
        /// </summary>
        public void Reserve(Manager host, ServerDefinition vmDef, int cost)
        {
            ReserveWork(host, (reserved) =>
            {
                reserved.Reserve(vmDef, cost);
            });
        }

        /// <summary>
        /// Looks up or creates the host entry and runs the delegate while still holding the
        /// host-map lock. Because of this, UnreserveWork cannot remove an entry between its
        /// creation and its first reservation. Locks are taken in this order: host map first, then
        /// the ReservedHost's own map.
        /// </summary>
        private void ReserveWork(Manager host, Action<ReservedHost> reserve)
        {
            // ホストごとに排他制御
            lock (reservedHosts)
            {
                ReservedHost reserved;
                if (!reservedHosts.TryGetValue(host.Identifier, out reserved))
                {
                    reserved = new ReservedHost(host);
                    reservedHosts[host.Identifier] = reserved;
                }

                reserve(reserved);

                EngineLogger.Trace1.Log("reserved host : {0}", reservedHosts.Count);
            }
        }

        /// <summary>
        /// Releases everything held for the machine on this host. It does nothing if the host has
        /// no entry.
        /// </summary>
        public void Unreserve(Manager host, Machine vm)
        {
            UnreserveWork(host, (reserved) =>
            {
                reserved.Unreserve(vm);
            });
        }

        public void Unreserve(Manager host, ServerDefinition vmDef)
        {
            UnreserveWork(host, (reserved) =>
            {
                reserved.Unreserve(vmDef);
            });
        }

        /// <summary>
        /// Unknown hosts return at once without logging. After the delegate runs, the host entry is
        /// removed only when it has no machine entries and no definition entries left. A definition
        /// that holds only a cost still keeps the host present.
        /// </summary>
        private void UnreserveWork(Manager host, Action<ReservedHost> unreserve)
        {
            // ホストごとに排他制御
            lock (reservedHosts)
            {
                ReservedHost reserved;
                if (!reservedHosts.TryGetValue(host.Identifier, out reserved))
                {
                    return;
                }

                unreserve(reserved);

                if (reserved.IsEmpty)
                {
                    reservedHosts.Remove(host.Identifier);
                }

                EngineLogger.Trace1.Log("reserved host : {0}", reservedHosts.Count);
            }
        }

        /// <summary>
        /// Returns 0 for a host with no entry. Otherwise it returns the CPU held by machine entries
        /// and definition entries together.
        /// </summary>
        public int GetReservedCpu(Manager host)
        {
            // ホストごとに排他制御
            lock (reservedHosts)
            {
                ReservedHost reserved;
                if (!reservedHosts.TryGetValue(host.Identifier, out reserved))
                {
                    return 0;
                }
                return reserved.ReservedCpu;
            }
        }

        /// <summary>
        /// Like GetReservedCpu, this returns 0 for an unknown host and otherwise the combined
        /// memory of both kinds of entry.
        /// </summary>
        public int GetReservedMemory(Manager host)
        {
            // ホストごとに排他制御
            lock (reservedHosts)
            {
                ReservedHost reserved;
                if (!reservedHosts.TryGetValue(host.Identifier, out reserved))
                {
                    return 0;
                }
                return reserved.ReservedMemory;
            }
        }

        /// <summary>
        /// For a host with no entry, this builds a throwaway ReservedHost that is never stored. The
        /// caller still gets CostReservation's totals with nothing added, and the query does not
        /// make the host appear reserved.
        /// </summary>
        public void GetTotalCostAndResources(Manager host, bool costOnly, out int costActive, out int costActiveOrMaintenance, out int costActiveOrRunning, out int cpuReservationActive, out int memoryReservationActive, out int memorySizeActive)
        {
            // ホストごとに排他制御
            lock (reservedHosts)
            {
                ReservedHost reserved;
                if (!reservedHosts.TryGetValue(host.Identifier, out reserved))
                {
                    reserved = new ReservedHost(host);
                }

                reserved.GetTotalCostAndResources(costOnly, out costActive, out costActiveOrMaintenance, out costActiveOrRunning, out cpuReservationActive, out memoryReservationActive, out memorySizeActive);
            }
        }

        /// <summary>
        /// Tracks holds for one host. Each entry's amounts are added to the host's running sums in
        /// the same step, and they are subtracted again when the entry is removed. The sums
        /// therefore equal the total over all current entries.
        /// </summary>
        class ReservedHost
        {
            public Manager Host
            {
                get;
                private set;
            }

            /// <summary>
            /// Each map is also the lock object for its own entries and for the running sums that
            /// its Reserve and Unreserve methods change.
            /// </summary>
            Dictionary<Guid, ReservedVM> reservedVMs = new Dictionary<Guid, ReservedVM>();
            Dictionary<Guid, ReservedVMDefinition> reservedVMDefs = new Dictionary<Guid, ReservedVMDefinition>();

            int reservedCpu;
            int reservedMemory;
            int reservedCpuReservation;
            int reservedMemoryReservation;

            /// <summary>
            /// Only definition entries carry a cost, so only the definition methods change this
            /// sum.
            /// </summary>
            int reservedCost;

            public int ReservedCpu
            {
                get { return reservedCpu; }
            }

            public int ReservedMemory
            {
                get { return reservedMemory; }
            }

            public int ReservedCpuReservation
            {
                get { return reservedCpuReservation; }
            }

            public int ReservedMemoryReservation
            {
                get { return reservedMemoryReservation; }
            }

            public int ReservedCost
            {
                get { return reservedCost; }
            }

            /// <summary>
            /// True only when both maps are empty. UnreserveWork uses it to decide whether to drop
            /// the host.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    // reservedVMs と reservedVMDefs を同時にロック
                    lock (reservedVMs)
                    lock (reservedVMDefs)
                    {
                        return (reservedVMs.Count <= 0 && reservedVMDefs.Count <= 0);
                    }
                }
            }

            public ReservedHost(Manager host)
            {
                Host = host;
            }

            /// <summary>
            /// Creates the machine's entry even when every amount is zero or negative. Example:
            /// Reserve(vm, 2, 1024, 0, -5) adds 2 CPU and 1024 memory to both the entry and the
            /// host sums, and leaves the two reservation fields unchanged. A second identical call
            /// brings the entry to 4 and 2048.
            /// </summary>
            public void Reserve(Machine vm, int cpu, int memory, int cpuReservation, int memoryReservation)
            {
                // vmごとに排他制御
                lock (reservedVMs)
                {
                    ReservedVM reserved;
                    if (!reservedVMs.TryGetValue(vm.Identifier, out reserved))
                    {
                        reserved = new ReservedVM(vm);
                        reservedVMs[vm.Identifier] = reserved;
                    }

                    // Non-positive amounts are skipped, so a caller cannot lower a hold by passing
                    // a negative value.
                    if (cpu > 0)
                    {
                        reserved.Cpu += cpu;
                        reservedCpu += cpu;
                    }

                    if (memory > 0)
                    {
                        reserved.Memory += memory;
                        reservedMemory += memory;
                    }

                    if (cpuReservation > 0)
                    {
                        reserved.CpuReservation += cpuReservation;
                        reservedCpuReservation += cpuReservation;
                    }

                    if (memoryReservation > 0)
                    {
                        reserved.MemoryReservation += memoryReservation;
                        reservedMemoryReservation += memoryReservation;
                    }

                    EngineLogger.Trace1.Log("reserved : vm={0}({1},{2},{3},{4}), host={5}({6},{7},{8},{9})", vm.Name, cpu, memory, cpuReservation, memoryReservation, Host.HostName, reservedCpu, reservedMemory, reservedCpuReservation, reservedMemoryReservation);
                }
            }

            /// <summary>
            /// Subtracts the entry's full accumulated amounts, not any single earlier request, and
            /// then removes the entry. Continuing the example above, the host sums drop by 4 CPU
            /// and 2048 memory.
            /// </summary>
            public void Unreserve(Machine vm)
            {
                // vmごとに排他制御
                lock (reservedVMs)
                {
                    ReservedVM reserved;
                    if (!reservedVMs.TryGetValue(vm.Identifier, out reserved))
                    {
                        EngineLogger.Trace1.Log("not reserved : vm={0}, host={1}", vm.Name, Host.HostName);
                        return;
                    }

                    reservedCpu -= reserved.Cpu;
                    reservedMemory -= reserved.Memory;

                    reservedCpuReservation -= reserved.CpuReservation;
                    reservedMemoryReservation -= reserved.MemoryReservation;

                    reservedVMs.Remove(vm.Identifier);

                    EngineLogger.Trace1.Log("unreserved : vm={0}, host={1}({2},{3},{4},{5})", vm.Name, Host.HostName, reservedCpu, reservedMemory, reservedCpuReservation, reservedMemoryReservation);
                }
            }

            /// <summary>
            /// Works the same way as the Machine overload, but on the definition map and its lock.
            /// Resource totals are shared, so a definition entry and a machine entry both count
            /// toward ReservedCpu and ReservedMemory.
            /// </summary>
            public void Reserve(ServerDefinition vmDef, int cpu, int memory, int cpuReservation, int memoryReservation)
            {
                // vmDefごとに排他制御
                lock (reservedVMDefs)
                {
                    ReservedVMDefinition reserved;
                    if (!reservedVMDefs.TryGetValue(vmDef.Identifier, out reserved))
                    {
                        reserved = new ReservedVMDefinition(vmDef);
                        reservedVMDefs[vmDef.Identifier] = reserved;
                    }

                    if (cpu > 0)
                    {
                        reserved.Cpu += cpu;
                        reservedCpu += cpu;
                    }

                    if (memory > 0)
                    {
                        reserved.Memory += memory;
                        reservedMemory += memory;
                    }

                    if (cpuReservation > 0)
                    {
                        reserved.CpuReservation += cpuReservation;
                        reservedCpuReservation += cpuReservation;
                    }

                    if (memoryReservation > 0)
                    {
                        reserved.MemoryReservation += memoryReservation;
                        reservedMemoryReservation += memoryReservation;
                    }

                    // The definition's HostName is logged in the vm position.
                    EngineLogger.Trace1.Log("reserved : vm={0}({1},{2},{3},{4}), host={5}({6},{7},{8},{9})", vmDef.HostName, cpu, memory, cpuReservation, memoryReservation, Host.HostName, reservedCpu, reservedMemory, reservedCpuReservation, reservedMemoryReservation);
                }
            }

            /// <summary>
            /// Adds only to the cost, and only when the cost is positive. The entry is still
            /// created when the cost is zero or negative.
            /// </summary>
            public void Reserve(ServerDefinition vmDef, int cost)
            {
                // vmDefごとに排他制御
                lock (reservedVMDefs)
                {
                    ReservedVMDefinition reserved;
                    if (!reservedVMDefs.TryGetValue(vmDef.Identifier, out reserved))
                    {
                        reserved = new ReservedVMDefinition(vmDef);
                        reservedVMDefs[vmDef.Identifier] = reserved;
                    }

                    if (cost > 0)
                    {
                        reserved.Cost += cost;
                        reservedCost += cost;
                    }

                    EngineLogger.Trace1.Log("reserved : vm={0}({1}), host={2}({3})", vmDef.HostName, cost, Host.HostName, reservedCost);
                }
            }

            /// <summary>
            /// Removes the definition's resource amounts and its cost together, then drops the
            /// entry.
            /// </summary>
            public void Unreserve(ServerDefinition vmDef)
            {
                // vmDefごとに排他制御
                lock (reservedVMDefs)
                {
                    ReservedVMDefinition reserved;
                    if (!reservedVMDefs.TryGetValue(vmDef.Identifier, out reserved))
                    {
                        EngineLogger.Trace1.Log("not reserved : vm={0}, host={1}", vmDef.HostName, Host.HostName);
                        return;
                    }

                    reservedCpu -= reserved.Cpu;
                    reservedMemory -= reserved.Memory;

                    reservedCpuReservation -= reserved.CpuReservation;
                    reservedMemoryReservation -= reserved.MemoryReservation;

                    reservedCost -= reserved.Cost;

                    reservedVMDefs.Remove(vmDef.Identifier);

                    EngineLogger.Trace1.Log("unreserved : vm={0}, host={1}({2},{3},{4},{5},{6})", vmDef.HostName, Host.HostName, reservedCpu, reservedMemory, reservedCpuReservation, reservedMemoryReservation, reservedCost);
                }
            }

            /// <summary>
            /// Both maps are read during the work below: definitions always, machines unless
            /// costOnly is set.
            /// </summary>
            public void GetTotalCostAndResources(bool costOnly, out int costActive, out int costActiveOrMaintenance, out int costActiveOrRunning, out int cpuReservationActive, out int memoryReservationActive, out int memorySizeActive)
            {
                // KeyCostのインスタンスが共通なので、VM定義リストとVMリストを同時にロック
                lock (reservedVMDefs)
                lock (reservedVMs)
                {
                    GetTotalCostAndResourcesWork(costOnly, out costActive, out costActiveOrMaintenance, out costActiveOrRunning, out cpuReservationActive, out memoryReservationActive, out memorySizeActive);
                }
            }

            /// <summary>
            /// Starts from CostReservation's base totals for this host. Definition holds are added
            /// to the activeOrMaintenance and activeOrRunning totals but never to active, so
            /// costActive does not include reservations. Machine holds add only resources. When
            /// costOnly is set, machine holds are skipped entirely and the three resource outputs
            /// are reported as 0.
            /// </summary>
            void GetTotalCostAndResourcesWork(bool costOnly, out int costActive, out int costActiveOrMaintenance, out int costActiveOrRunning, out int cpuReservationActive, out int memoryReservationActive, out int memorySizeActive)
            {
                TotalCost activeOrMaintenance;
                TotalCost activeOrRunning;
                TotalCost active;
                TotalResources activeResources;
                CostReservation.Instance.GetTotalCostAndResources(Host, costOnly, out active, out activeOrMaintenance, out activeOrRunning, out activeResources);

                AddReservedVMDefinition(costOnly, activeOrMaintenance, activeOrRunning, activeResources);

                costActive = active.Total;

                costActiveOrMaintenance = activeOrMaintenance.Total;
                costActiveOrRunning = activeOrRunning.Total;

                if (costOnly)
                {
                    cpuReservationActive = 0;
                    memoryReservationActive = 0;
                    memorySizeActive = 0;
                    return;
                }

                AddReservedVM(activeResources);

                cpuReservationActive = activeResources.TotalCpuReservation;
                memoryReservationActive = activeResources.TotalMemoryReservation;
                memorySizeActive = activeResources.TotalMemorySize;
            }

            /// <summary>
            /// For each definition entry, it looks up the definition's Machine inside a
            /// transaction. If no machine is found, the stored Cost and resource amounts are added
            /// directly. If a machine is found, the machine itself is passed to both cost totals
            /// instead of the stored Cost, and it is passed along with the stored amounts to the
            /// resource total. Resources are added only when costOnly is false.
            /// </summary>
            void AddReservedVMDefinition(bool costOnly, TotalCost activeOrMaintenance, TotalCost activeOrRunning, TotalResources activeResources)
            {
                using (MyTransaction tx = MyTransaction.Begin())
                {
                    foreach (ReservedVMDefinition reserved in reservedVMDefs.Values)
                    {
                        Machine vm = tx.GetMachine(reserved.VMDefinition);
                        if (vm == null)
                        {
                            activeOrMaintenance.Add(reserved.Cost);
                            activeOrRunning.Add(reserved.Cost);

                            if (!costOnly)
                            {
                                activeResources.Add(reserved.CpuReservation, reserved.MemoryReservation, reserved.Memory);
                            }

                            continue;
                        }

                        activeOrMaintenance.Add(vm);
                        activeOrRunning.Add(vm);

                        if (!costOnly)
                        {
                            activeResources.Add(vm, reserved.CpuReservation, reserved.MemoryReservation, reserved.Memory);
                        }
                    }
                }
            }

            /// <summary>
            /// Adds each held machine with its stored CPU reservation, memory reservation and
            /// memory. The plain Cpu amount is not passed, and no cost is added here.
            /// </summary>
            void AddReservedVM(TotalResources activeResources)
            {
                foreach (ReservedVM reserved in reservedVMs.Values)
                {
                    activeResources.Add(reserved.VM, reserved.CpuReservation, reserved.MemoryReservation, reserved.Memory);
                }
            }
        }

        /// <summary>
        /// Holds the accumulated amounts shared by both kinds of entry. All four start at zero and
        /// grow only through ReservedHost's Reserve methods.
        /// </summary>
        abstract class ReservedVMBase
        {
            public int Cpu
            {
                get;
                set;
            }

            public int Memory
            {
                get;
                set;
            }

            public int CpuReservation
            {
                get;
                set;
            }

            public int MemoryReservation
            {
                get;
                set;
            }

            protected ReservedVMBase()
            {
                this.Cpu = 0;
                this.Memory = 0;
                this.CpuReservation = 0;
                this.MemoryReservation = 0;
            }
        }

        /// <summary>
        /// An entry for a Machine that already exists. It keeps a reference to the Machine so that
        /// AddReservedVM can pass it on to the resource totals.
        /// </summary>
        class ReservedVM : ReservedVMBase
        {
            public Machine VM
            {
                get;
                set;
            }

            public ReservedVM(Machine vm)
            {
                this.VM = vm;
            }
        }

        /// <summary>
        /// An entry for a server definition. Besides the base amounts, it carries the cost added by
        /// the cost-only Reserve. The definition is kept so that AddReservedVMDefinition can look
        /// up its machine.
        /// </summary>
        class ReservedVMDefinition : ReservedVMBase
        {
            public ServerDefinition VMDefinition
            {
                get;
                set;
            }

            public int Cost
            {
                get;
                set;
            }

            public ReservedVMDefinition(ServerDefinition vmDefinition)
            {
                this.VMDefinition = vmDefinition;
                this.Cost = 0;
            }
        }
    }
}

/*
 * Collects a power and health status for each machine in a list, handling VMware hosts and VMware
 * virtual machines separately over one VimApi connection. The scope flags decide whether
 * performance properties are fetched as well. A memory overcommit ratio is read from the registry
 * on each run and exposed through MemoryOverCommitRatio. Each machine that resolves successfully
 * gets an entry in MachineStatus keyed by its Identifier. A machine that throws, or matches
 * neither kind, is only logged and left out, so callers must expect missing keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;


using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class GetMachineStatus : EntityOperation, IGetMachineStatus
    {
        public ICollection<ZenvoNor.Model.Machine> Machines { get { return this.machines; } }
        ICollection<ZenvoNor.Model.Machine> machines;

        /// <summary>
        /// Filled by WorkerImpl through the indexer, so a repeated Identifier in the input list
        /// overwrites the earlier entry instead of throwing.
        /// </summary>
        public Dictionary<Guid, MachineStatus> MachineStatus { get { return this.machineStatus; } }
        Dictionary<Guid, MachineStatus> machineStatus;

        const string RegMemoryOverCommitRatio = "MemoryOverCommitRatio";
        MachineStatusScope scope;

        /// <summary>
        /// True only when the Performance bit is set in scope, whatever other bits are also
        /// present.
        /// </summary>
        private bool IsPerformance { get { return (this.scope & MachineStatusScope.Performance) == MachineStatusScope.Performance; } }
        public double MemoryOverCommitRatio { get { return memoryOverCommitRatio; } }
        /// <summary>
        /// Starts at 1 so the property has a usable value before WorkerImpl has run.
        /// </summary>
        private double memoryOverCommitRatio = 1;

        /// <summary>
        /// The timeout is a fixed 180 here, unlike the snapshot operations, which read theirs
        /// through GetTimeout.
        /// </summary>
        public GetMachineStatus(ZenvoNor.Model.Manager manager, MachineStatusScope scope, ICollection<ZenvoNor.Model.Machine> machines)
            : base( manager, 180 )
        {
            this.machines = machines;
            this.scope = scope;
            this.machineStatus = new Dictionary<Guid, ZenvoNor.Provider.MachineStatus>();
        }

        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called");

            var connection = this.GetConnection( this.Manager );
            #region Progress 0 - 10 [%]
            this.ProgressPercentage = 10;
            #endregion

            // the oversubscription value used to determine allocatablememory
            string memoryOverCommitRatioString = (string)VMwareOperation.registry.GetRegistryValue(RegMemoryOverCommitRatio, "1.0");
            // The registry string is parsed with the invariant culture's number format. Any value
            // that does not parse falls back to a ratio of 1.
            if (!double.TryParse(memoryOverCommitRatioString, NumberStyles.Float, CultureInfo.InvariantCulture, out memoryOverCommitRatio))
            {
                // TryParse leaves 0 in the out field when parsing fails, so the ratio must be set
                // back to 1 here. For example "1.5" yields 1.5, but "1,5" fails because
                // NumberStyles.Float allows no thousands separator, so the ratio becomes 1.
                memoryOverCommitRatio = 1;
            }

            // Each machine is handled inside its own try block, so a failure on one machine does
            // not stop the rest of the list.
            foreach (var machine in this.machines )
            {
                try
                {
                    if (IsVMwareVMServer(machine))
                    {
                        #region VM Server
                        var server = this.FindHostSystem(connection, machine);

                        // The base set covers connection state, datastores, maintenance and power.
                        // Performance scope appends the hardware summary and quick stats before
                        // the single Refresh call.
                        string[] properties = new string[] {
                            HostSystem.PROP_ConnectionState,
                            HostSystem.PROP_Datastores,
                            HostSystem.PROP_InMaintenance,
                            HostSystem.PROP_PowerState,
                        };

                        var propertyList = new List<string>(properties);
                        if (IsPerformance)
                        {
                            string[] performanceProperties = new string[] {
                                HostSystem.PROP_HardwareSummary,
                                HostSystem.PROP_QuickStats,
                            };
                            propertyList.AddRange(performanceProperties);
                        }
                        server.Refresh(propertyList.ToArray());

                        var machineStatus = server.GetMachineStatus();

                        this.machineStatus[machine.Identifier] = machineStatus;
                        #endregion
                        // continue skips the failure log at the end of the loop. Reaching that log
                        // means an exception was thrown or the machine was neither a VMware host
                        // nor a VMware VM.
                        continue;
                    }

                    if (IsVMwareVirtualMachine(machine))
                    {
                        #region VM
                        var vm = this.FindVirtualMachine( connection, machine );
                        VMwareOperation.Trace.AssertNotNull(vm, "vm");
                        string[] properties = new string[] {
                            VirtualMachine.PROP_GuestState,
                            VirtualMachine.PROP_HeartbeatStatus,
                            VirtualMachine.PROP_ToolsStatus,
                            VirtualMachine.PROP_PowerState,
                        };

                        var propertyList = new List<string>(properties);
                        if (IsPerformance)
                        {
                            string[] performanceProperties = new string[] {
                                VirtualMachine.PROP_CPU,
                                VirtualMachine.PROP_Host,
                                VirtualMachine.PROP_QuickStats,
                            };
                            propertyList.AddRange(performanceProperties);
                        }
                        vm.Refresh(propertyList.ToArray());

                        // Outside performance scope host stays null, and that null is what
                        // vm.GetMachineStatus receives. In performance scope the VM's host
                        // reference is wrapped and its hardware summary refreshed first.
                        HostSystem host = null;
                        if (IsPerformance)
                        {
                            host = new HostSystem(connection, vm.Host);
                            host.RefreshHardwareSummary();
                        }

                        var machineStatus = vm.GetMachineStatus(host);

                        this.machineStatus[machine.Identifier] = machineStatus;
                        #endregion
                        continue;
                    }
                }
                catch (Exception)
                {
                }
                VMwareOperation.Verbose.Log("failed to get machine status : " + machine.Name);
            }
            #region Progress
            this.ProgressPercentage = 100;
            #endregion
            VMwareOperation.Trace.Log("end");
        }
    }
}

/*
 * Builds one status entry per machine, keyed by machine identifier, for ESX hosts and for the
 * virtual machines on them. It first reads a memory over-commit ratio from the registry, falling
 * back to 1 when the value does not parse. A host is reported as powered on and able to shut down
 * when its stored power status is On and a connection to it succeeds. A virtual machine is queried
 * live only when the machine its manager is installed on is stored as powered on; when the scope
 * includes Performance, CPU, host and quick-stats properties are added. Connection failures
 * produce an unknown status, while other failures and unrecognized machines produce no entry at
 * all.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    public class GetMachineStatus : EntityOperation, IGetMachineStatus
    {
        /// <summary>
        /// This is the registry value name. The default passed for it is the string "1.0".
        /// </summary>
        private const string RegMemoryOverCommitRatio = "MemoryOverCommitRatio";

        private ICollection<Machine> machines;

        public ICollection<Machine> Machines
        {
            get { return machines; }
        }

        private Dictionary<Guid, MachineStatus> machineStatus;

        public Dictionary<Guid, MachineStatus> MachineStatus
        {
            get { return machineStatus; }
        }
        private double memoryOverCommitRatio = 1;
        private MachineStatusScope scope;

        private bool IsPerformance
        {
            get
            {
                // The scope is a flag set, so Performance counts whenever its bit is set, whatever
                // other bits are present.
                return (scope & MachineStatusScope.Performance) == MachineStatusScope.Performance;
            }
        }
        public double MemoryOverCommitRatio
        {
            get
            {
                return memoryOverCommitRatio;
            }
        }

        public GetMachineStatus(Manager manager, MachineStatusScope scope, ICollection<Machine> machines)
            : base(manager, 60 * 3)
        {
            this.machines = machines;
            this.scope = scope;
            machineStatus = new Dictionary<Guid, MachineStatus>();
        }
        protected override void WorkerImpl()
        {
            VMwareOperation.Trace.Log("called");

            string memoryOverCommitRatioString = (string)VMwareOperation.registry.GetRegistryValue(RegMemoryOverCommitRatio, "1.0");
            // TryParse uses the current culture. When parsing fails, the ratio is reset to 1
            // instead of keeping the 0 that TryParse writes.
            if (!double.TryParse(memoryOverCommitRatioString, out memoryOverCommitRatio))
            {
                memoryOverCommitRatio = 1;
            }

            foreach (Machine machine in machines)
            {
                Manager manager = null;
                try
                {
                    manager = DbUtil.GetVmsManager(machine);
                    if (IsVMwareVMServer(machine))
                    {
                        // ESXホスト
                        MachineStatus status = SetUnknownStatus(machine);
                        // Only the stored power status is consulted. A host stored as off keeps
                        // the unknown status and is never contacted.
                        if (machine.PowerStatus == PowerStatus.On)
                        {
                            // ホストとの接続を確認する
                            this.GetConnection(manager);
                            status.PowerStatus = PowerStatus.On;
                            status.OperatingSystemStatus = OperatingSystemStatus.Normal;
                            status.AllowShutdown = true;
                        }
                        machineStatus[machine.Identifier] = status;
                        continue;
                    }
                    if (IsVMwareVirtualMachine(machine))
                    {
                        // 仮想OS
                        MachineStatus status = SetUnknownStatus(machine);
                        Machine installedMachine = DbUtil.ReadMachine(manager.InstalledMachineId);
                        // The live query runs only when the manager's installed machine exists and
                        // is stored as powered on. Otherwise the virtual machine keeps the unknown
                        // status.
                        if (installedMachine != null && installedMachine.PowerStatus == PowerStatus.On)
                        {
                            Connection connection = this.GetConnection(manager);
                            VirtualMachine vm = FindVirtualMachine(connection, machine);
                            VMwareOperation.Trace.AssertNotNull(vm, "vm");
                            // The four guest, heartbeat, tools and power properties are always
                            // refreshed. Performance adds CPU, host and quick stats.
                            List<string> referenceProperties = new List<string>(new string[] {
                                VirtualMachine.PROP_GuestState,
                                VirtualMachine.PROP_HeartbeatStatus,
                                VirtualMachine.PROP_ToolsStatus,
                                VirtualMachine.PROP_PowerState });
                            if (IsPerformance)
                            {
                                referenceProperties.AddRange(new string[] {
                                VirtualMachine.PROP_CPU,
                                VirtualMachine.PROP_Host,
                                VirtualMachine.PROP_QuickStats });
                            }
                            vm.Refresh(referenceProperties.ToArray());
                            HostSystem host = null;
                            // With Performance, a HostSystem is built from the virtual machine's
                            // host reference and its hardware summary is refreshed before it is
                            // passed to GetMachineStatus. Without Performance, null is passed.
                            if (IsPerformance)
                            {
                                // ハードウェアサマリは別途取る
                                host = new HostSystem(connection, vm.Host);
                                host.RefreshHardwareSummary();
                            }
                            status = vm.GetMachineStatus(host);
                        }
                        machineStatus[machine.Identifier] = status;
                        continue;
                    }
                }
                catch (ConnectionException)
                {
                    // 接続に失敗→認識不能として返したいので例外吸収
                    if (manager != null)
                    {
                        VMwareOperation.Verbose.Log("Could not connect  : " + manager.HostName);
                    }
                    MachineStatus status = SetUnknownStatus(machine);
                    machineStatus[machine.Identifier] = status;
                    continue;
                }
                catch (Exception)
                {
                }
                // Reached for machines that are neither VMware hosts nor VMware virtual machines,
                // and after any exception other than ConnectionException. Neither case adds a
                // status entry.
                VMwareOperation.Verbose.Log("failed to get machine status : " + machine.Name);
            }
            this.ProgressPercentage = 100;
            VMwareOperation.Trace.Log("end");
        }

        /// <summary>
        /// 状態を不明に設定する
        /// </summary>
        private MachineStatus SetUnknownStatus(Machine machine)
        {
            MachineStatus status = new MachineStatus();
            status.CpuCount = 0;
            status.CpuUsage = 0;
            status.MemoryUsage = -1;
            status.PowerStatus = PowerStatus.NoSupport;
            status.OperatingSystemStatus = OperatingSystemStatus.NoSupport;
            // AllowShutdown is set explicitly only for hosts. For virtual machines it keeps the
            // MachineStatus default.
            if (IsVMwareVMServer(machine))
            {
                status.AllowShutdown = false;
            }
            return status;
        }
    }
}

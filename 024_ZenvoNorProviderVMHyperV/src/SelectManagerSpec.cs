/*
 * Pairs one host with one virtual machine status reported on it. It keeps the host's machine
 * record for that VM and a copy of the VM's power, OS and operational status. SetVirtualMachine
 * has to be called before SetInfo, because SetInfo reads the status it stores.
 * SelectManagerSpecList.Add then classifies the entry on the copied values.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    class SelectManagerSpec
    {
        VirtualMachineStatus virtualMachine;
        internal VirtualMachineStatus VirtualMachine
        {
            get { return virtualMachine; }
        }

        Machine machine;

        internal Machine Machine
        {
            get { return machine; }
        }

        PowerStatus powerStatus;

        internal PowerStatus PowerStatus
        {
            get { return powerStatus; }
        }

        OperatingSystemStatus operatingSystemStatus;

        internal OperatingSystemStatus OperatingSystemStatus
        {
            get { return operatingSystemStatus; }
        }

        OperationalStatus operationalStatus;

        internal OperationalStatus OperationalStatus
        {
            get { return operationalStatus; }
        }

        HostSystemSpec hostSpec;

        internal HostSystemSpec HostSpec
        {
            get { return hostSpec; }
        }

        internal SelectManagerSpec(HostSystemSpec HostSpec)
        {
            hostSpec = HostSpec;
        }

        internal void SetVirtualMachine(VirtualMachineStatus VirtualMachine)
        {
            virtualMachine = VirtualMachine;
            // Matches the status Name GUID against the GUID in each machine's WMI path, ignoring
            // case. Machine stays null when the host's list has no such VM. VmArray builds a new
            // array from the host's list on every access.
            this.machine = Array.Find<Machine>(HostSpec.VmArray, delegate(Machine target) {
                return this.virtualMachine.Name.ToString().Equals(HyperVWMIBase.GetGuidFromWMIPath(target.Path), StringComparison.OrdinalIgnoreCase);
                });
        }

        internal void SetInfo()
        {
            this.powerStatus = this.VirtualMachine.PowerStatus;
            this.operatingSystemStatus = this.VirtualMachine.OperatingSystemStatus;
            this.operationalStatus = this.VirtualMachine.OperationalStatus;
        }
    }
}

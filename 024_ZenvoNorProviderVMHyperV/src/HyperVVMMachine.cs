/*
 * Assembles a VM machine structure from the machine model, the installed OS and a parts group with
 * CPU, memory, NICs and disks. It adds one configuration entry per machine configuration on the
 * VM. HyperVHostManager calls it for each VM, and RefreshMachine calls it for a single VM.
 */
using System;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVVMMachine : VMStructure
    {
        private HyperVVMMachine(Machine model)
            : base(model)
        { }

        internal static HyperVVMMachine Convert(HyperVVM vm)
        {
            Logger.TraceAll.Log("Convert VM: {0}({1})", vm.Uuid, vm.ElementName);
            HyperVVMMachine structure = new HyperVVMMachine(Converter.ToMachine(vm));
            structure.InstalledSoftware = HyperVInstalledSoftware.Convert(vm);
            structure.PartsGroup = HyperVPartsGroup.Convert(vm);

            foreach (MachineConfiguration machineConf in vm.MachineConfigurations)
            {
                structure.MachineConfigurationCollection.Add(HyperVMachineConfigurationStructure.Convert(machineConf));
            }
            return structure;
        }
    }
}

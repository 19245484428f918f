/*
 * Wraps an existing machine configuration model as it is, without conversion. HyperVVMMachine adds
 * one of these for each configuration listed on a VM.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVMachineConfigurationStructure : MachineConfigurationStructure
    {
        private HyperVMachineConfigurationStructure(MachineConfiguration model)
            : base(model)
        { }
        internal static HyperVMachineConfigurationStructure Convert(MachineConfiguration machineConf)
        {
            HyperVMachineConfigurationStructure structure = new HyperVMachineConfigurationStructure(machineConf);
            return structure;
        }
    }
}

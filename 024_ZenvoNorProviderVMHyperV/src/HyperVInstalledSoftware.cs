/*
 * Wraps the installed operating system model of a host scope or a VM, both of which are passed as
 * IHyperVMachine. The OS name is traced only when present, and the conversion runs either way.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVInstalledSoftware : InstalledSoftwareStructure
    {
        private HyperVInstalledSoftware(InstalledSoftware model)
            : base(model)
        { }
        internal static HyperVInstalledSoftware Convert(IHyperVMachine machine)
        {
            if (machine.OSName != null)
            {
                Logger.TraceAll.Log("Convert OS: {0}", machine.OSName);
            }
            InstalledSoftware software = Converter.ToInstalledSoftware(machine);
            return new HyperVInstalledSoftware(software);
        }
    }
}

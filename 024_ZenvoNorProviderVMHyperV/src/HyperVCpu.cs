/*
 * Wraps CPU part models made by Converter. One overload builds the entry for one logical processor
 * of a host scope, chosen by index. The other builds the CPU entry of a virtual machine.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVCpu : PartsStructure
    {
        private HyperVCpu(Parts model)
            : base(model)
        { }
        internal static HyperVCpu Convert(HyperVScope scope, ulong cpuIndex)
        {
            HyperVCpu cpu = new HyperVCpu(Converter.ToPartsCpu(scope, cpuIndex));
            return cpu;
        }
        internal static HyperVCpu Convert(HyperVVM vm)
        {
            HyperVCpu cpu = new HyperVCpu(Converter.ToPartsCpu(vm));
            return cpu;
        }
    }
}

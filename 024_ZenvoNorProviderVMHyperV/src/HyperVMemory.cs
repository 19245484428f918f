/*
 * Wraps the memory part model converted from a host scope or a VM, both passed as IHyperVMachine.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class HyperVMemory : PartsStructure
    {
        private HyperVMemory(Parts model)
            : base(model) 
        { }
        internal static HyperVMemory Convert(IHyperVMachine m)
        {
            HyperVMemory mem = new HyperVMemory(Converter.ToPartsMemory(m));
            return mem;
        }
    }
}

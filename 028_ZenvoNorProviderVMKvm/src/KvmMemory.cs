/*
 * Wraps memory part models from Converter, for either a host node or a libvirt domain.
 * KvmPartsGroup adds a single memory part per host or VM, right after the CPU parts.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// メモリクラスです
    /// </summary>
    public class KvmMemory : PartsStructure
    {
        private KvmMemory(Model.Parts model)
            : base(model)
        {
        }

        internal static KvmMemory Convert(LibvirtNode host)
        {
            var obj = new KvmMemory(Converter.ToPartsMemory(host));
            return obj;
        }

        internal static KvmMemory Convert(LibvirtDomain vm)
        {
            var obj = new KvmMemory(Converter.ToPartsMemory(vm));
            return obj;
        }
    }
}

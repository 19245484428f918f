/*
 * Wraps CPU part models built by Converter, either for one socket index of a host connection or
 * for a libvirt domain. The private constructor leaves these factories as the only way to build
 * one.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// CPUクラスです
    /// </summary>
    public class KvmCpu : PartsStructure
    {
        private KvmCpu(Model.Parts model)
            : base(model)
        {
        }

        internal static KvmCpu Convert(KvmConnection connection, uint cpuIndex)
        {
            var obj = new KvmCpu(Converter.ToPartsCpu(connection, cpuIndex));
            return obj;
        }

        internal static KvmCpu Convert(LibvirtDomain vm)
        {
            var obj = new KvmCpu(Converter.ToPartsCpu(vm));
            return obj;
        }
    }
}

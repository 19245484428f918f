/*
 * Wraps installed software models from Converter, one overload describing the host reached through
 * a connection and the other a libvirt domain. KvmHostMachine and KvmVMMachine set the result as
 * their InstalledSoftware.
 */
using System;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// 導入ソフトクラスです
    /// </summary>
    public class KvmInstalledSoftware : InstalledSoftwareStructure
    {
        private KvmInstalledSoftware(Model.InstalledSoftware model) : base(model) { }

        internal static KvmInstalledSoftware Convert(KvmConnection machine)
        {
            var model = Converter.ToInstalledSoftware(machine);
            return new KvmInstalledSoftware(model);
        }

        internal static KvmInstalledSoftware Convert(LibvirtDomain vm)
        {
            var model = Converter.ToInstalledSoftware(vm);
            return new KvmInstalledSoftware(model);
        }
    }
}

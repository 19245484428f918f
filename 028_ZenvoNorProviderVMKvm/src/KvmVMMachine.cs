/*
 * Assembles one VM's configuration from a libvirt domain: the machine model, installed software, a
 * parts group with CPU, memory, NICs and disks, and one machine configuration. KvmHostManager
 * calls this for each domain and catches any exception it throws, skipping only that VM.
 */
using System;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// 仮想マシン構成情報クラスです
    /// </summary>
    public class KvmVMMachine : VMStructure
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">機器モデルクラス</param>
        private KvmVMMachine(Model.Machine model)
            : base(model)
        {
        }

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        internal static KvmVMMachine Convert(LibvirtDomain vm)
        {
            var obj = new KvmVMMachine(Converter.ToMachine(vm));
            obj.InstalledSoftware = KvmInstalledSoftware.Convert(vm);
            obj.PartsGroup = KvmPartsGroup.Convert(vm);
            obj.MachineConfigurationCollection.Add(KvmMachineConfiguration.Convert(vm));
            return obj;
        }
    }
}

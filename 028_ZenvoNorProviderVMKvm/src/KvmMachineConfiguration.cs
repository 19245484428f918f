/*
 * Wraps the machine-specific settings that Converter.ToMachineConfiguration derives from a libvirt
 * domain. KvmVMMachine adds one such configuration to each VM's MachineConfigurationCollection,
 * and the private constructor leaves Convert as the only way to build one.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Converter = ZenvoNor.Provider.VM.Kvm.Converter;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// 機器固有設定クラスです
    /// </summary>
    public class KvmMachineConfiguration : MachineConfigurationStructure
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model">機器モデルクラス</param>
        private KvmMachineConfiguration(Model.MachineConfiguration model)
            : base(model)
        {
        }

        /// <summary>
        /// 機器情報取得
        /// </summary>
        /// <param name="vm">対象VM</param>
        /// <returns>設定情報</returns>
        internal static KvmMachineConfiguration Convert(LibvirtDomain vm)
        {
            var obj = new KvmMachineConfiguration(Converter.ToMachineConfiguration(vm));
            return obj;
        }
    }
}

using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// VMware の仮想マシンに対しモデルの変更操作を行います。
    /// </summary>
    public class ModifyVM : ModifyVMBase
    {
        /// <summary>
        /// <see cref="ModifyVM"/>クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">変更対象マシンが存在する VMware 管理プログラム。</param>
        /// <param name="machine">変更対象マシン</param>
        /// <param name="machineProfile">変更する情報</param>
        /// <exception cref="InvalidOperationException">
        /// プロバイダの種別が '<see cref="VMware"/>'と異なります。
        /// </exception>
        public ModifyVM(Manager manager, Machine machine, MachineProfile machineProfile)
            : base(manager, machine, machineProfile, VMwareOperation.GetTimeout("Modify", 320))
        {
        }
    }
}

using System;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
    /// <summary>
    /// 対象サーバに関する拡張メソッドを定義します。
    /// </summary>
    public static partial class ModelExtensions
    {
        /// <summary>
        /// KVM モデルを所有しているかチェックします。
        /// </summary>
        /// <param name="machine">サーバの情報。</param>
        /// <returns>KVM モデルを所有している場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsKvm(this Machine machine)
        {
            if (machine == null) { return false; }
            // A flag test, so a machine with further flags besides Kvm still returns true.
            return machine.Type.IsSet(MachineType.Kvm);
        }

        /// <summary>
        /// VMware モデルを所有しているかチェックします。
        /// </summary>
        /// <param name="machine">サーバの情報。</param>
        /// <returns>VMware モデルを所有している場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsVMware(this Machine machine)
        {
            if (machine == null) { return false; }
            return machine.Type.IsSet(MachineType.VMware);
        }

        /// <summary>
        /// 仮想性を有しているかチェックします。
        /// </summary>
        /// <param name="machine">サーバの情報。</param>
        /// <returns>仮想マシンとして定義している場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        /// <remarks>
        /// 稼働しているかどうかを問いません。仮想マシンとして定義しているかどうかをチェックします。さらに利便性のため、
        /// 仮想ファイルが存在しないために活性化を解除していて、実質上仮想マシンとして扱えないサーバに対しても<c>true</c>を返します。
        /// </remarks>
        public static Boolean IsVM(this Machine machine)
        {
            if (machine == null) { return false; }
            // LostVirtualMachine counts too, so machines whose virtual files are gone are still
            // treated as VMs.
            return machine.Type.IsSet(MachineType.VirtualMachine) || machine.Type.IsSet(MachineType.LostVirtualMachine);
        }

        /// <summary>
        /// 仮想マシンを配置する能力を有しているかチェックします。
        /// </summary>
        /// <param name="machine">サーバの情報。</param>
        /// <returns>仮想マシンを配置する能力を有している場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsVMServer(this Machine machine)
        {
            if (machine == null) { return false; }
            return machine.Type.IsSet(MachineType.VMServer);
        }

        /// <summary>
        /// ルートのリソースプールかどうかをチェックします。
        /// </summary>
        /// <param name="src">リソースプールの情報。</param>
        /// <returns>リソースプールが最上位の場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public static Boolean IsRootResourcePool(this ResourcePoolCompound src)
        {
            // A pool with an empty parent identifier is the top of its hierarchy.
            return src.ParentId.IsEmpty();
        }
    }
}

using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 仮想マシンのファイル形式の取得
    /// </summary>
    internal class GetVirtualMachineFormatByType : OperationContract<VirtualMachineFormat> {

        /// <summary>
        /// ファイル形式
        /// </summary>
        private FileExtensionType type;

        /// <summary>
        /// 権限を取得
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.General; } }

        /// <summary>
        /// インスタンスを生成
        /// </summary>
        /// <param name="type">VMファイル種別</param>
        internal GetVirtualMachineFormatByType(FileExtensionType type) {
             this.type = type;
        }

        /// <summary>
        /// 仮想マシンのファイル形式の取得
        /// </summary>
        /// <returns>仮想マシンのファイル形式</returns>
        protected override VirtualMachineFormat InvokeImpl() {
            // No transaction is opened; the lookup depends only on the file type.
            return VirtualMachineFormatUtility.Get(type);
        }

    }
}

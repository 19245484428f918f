namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// 仮想マシンの構成を変更する操作の規定です。
    /// </summary>
    public interface IModifyVM : IOperation {

        /// <summary>
        /// 操作対象の仮想マシンモデルオブジェクトを取得します。
        /// </summary>
        Machine VM { get; }

        /// <summary>
        /// 変更した内容を含んだマシンプロファイルを取得します。
        /// </summary>
        MachineProfile MachineProfile { get; }

    }

    /// <summary>
    /// IModifyVMを作成する方法を規定します。
    /// </summary>
    public interface IModifyVMFactory : IOperationFactory {

        /// <summary>
        /// ModifyVMを作成します。
        /// </summary>
        /// <param name="manager">操作対象の仮想マシンを管理するマネージャです。</param>
        /// <param name="vm">操作対象の仮想マシンの Machine モデルオブジェクトです。</param>
        /// <param name="machineProfile">テンプレートのマシンプロファイルを指定します。</param>
        IModifyVM ModifyVM( Manager manager, Machine vm, MachineProfile machineProfile );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// 初期起動に関する操作です。
    /// </summary>
    public interface IInitialStartupVM : IOperation {

        /// <summary>
        /// 操作対象の仮想マシンモデルオブジェクトを取得します。
        /// </summary>
        Machine VM { get; }

        /// <summary>
        /// カスタムプロファイルを取得します。
        /// </summary>
        CustomProfile CustomProfile { get; }

    }

    /// <summary>
    /// IInitialStartupVMを作成する方法を規定します。
    /// </summary>
    public interface IInitialStartupVMFactory : IOperationFactory {

        /// <summary>
        /// InitialStartupVMを作成します。
        /// </summary>
        /// <param name="manager">操作対象の仮想マシンを管理するマネージャです。</param>
        /// <param name="vm">操作対象の仮想マシンの Machine モデルオブジェクトです。</param>
        /// <param name="customProfile">クローン対象のカスタムプロファイルです。null が指定された場合、仮想マシンの初期化は行われません。</param>
        IInitialStartupVM InitialStartupVM( Manager manager, Machine vm, CustomProfile customProfile );

    }

}

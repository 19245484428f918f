namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// 仮想マシンのリビルトメソッドを実行す操作の規定です。
    /// </summary>
    public interface IReconstructVM : IOperation {

        /// <summary>
        /// 操作対象の仮想マシンモデルオブジェクトを取得します。
        /// </summary>
        Machine VM { get; }

        /// <summary>
        /// レプリカの仮想マシンの Machine モデルオブジェクトを取得します。
        /// </summary>
        Machine ReplicaVM { get; }

        /// <summary>
        /// カスタムプロファイルを取得します。
        /// </summary>
        CustomProfile CustomProfile { get; }

        /// <summary>
        /// マシンプロファイルを取得します。
        /// </summary>
        MachineProfile MachineProfile { get; }

        /// <summary>
        /// テンプレートを取得します。
        /// </summary>
        Scenario Template { get; }
    }

    /// <summary>
    /// リビルトメソッドを実行するファクトリを規定したインターフェースです。
    /// </summary>
    public interface IReconstructVMFactory : IOperationFactory {

        /// <summary>
        /// ReconstructVM を作成します。
        /// </summary>
        /// <param name="manager">操作対象の仮想マシンを管理するマネージャです。</param>
        /// <param name="vm">操作対象の仮想マシンの Machine モデルオブジェクトです。</param>
        /// <param name="replicaVM">操作対象のレプリカの仮想マシンの Machine モデルオブジェクトです。</param>
        /// <param name="customProfile">カスタムプロファイルです。</param>
        /// <param name="machineProfile">テンプレートのマシンプロファイルです。</param>
        /// <param name="template">テンプレートです。</param>
        IReconstructVM ReconstructVM( Manager manager, Machine vm, Machine replicaVM, CustomProfile customProfile, MachineProfile machineProfile, Scenario template );

    }
}

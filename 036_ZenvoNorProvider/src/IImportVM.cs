namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IImportVMの作成を規定したインターフェースです。
    /// </summary>
    public interface IImportVM : ICreateVMOperation {

        /// <summary>
        /// 取り込み用コンテンツを取得します。
        /// </summary>
        DirectoryContents Contents { get; }

        /// <summary>
        /// マシンプロファイルを取得します。
        /// </summary>
        MachineProfile MachineProfile { get; }

        /// <summary>
        /// カスタムプロファイルを取得します。
        /// </summary>
        CustomProfile CustomProfile { get; }

    }

    /// <summary>
    /// IImportVMの作成を規定したインターフェースです。
    /// </summary>
    public interface IImportVMFactory : IOperationFactory {

        /// <summary>
        /// IImportvMを作成します。
        /// </summary>
        /// <param name="manager">仮想マシンを管理するマネージャです。</param>
        /// <param name="vm">操作対象の仮想マシンのモデルオブジェクトです。</param>
        /// <param name="contents">取り込み対象のモデルオブジェクトです。</param>
        /// <param name="machineProfile">テンプレートのマシンプロファイルを指定します。</param>
        /// <param name="customProfile">テンプレートのカスタムプロファイルを指定します。</param>
        /// <param name="vmServerManager">仮想サーバへ対して操作するマネージャを指定。</param>
        /// <param name="vmServerMachine">仮想サーバに対応したマシンを指定。</param>
        /// <param name="datastore">データストアを指定します。</param>
        IImportVM ImportVM( Manager manager, Machine vm, DirectoryContents contents, MachineProfile machineProfile, CustomProfile customProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// フルクローンを実行す操作の規定です。
    /// </summary>
    public interface IFullCloneVM : ICloneFromVMScenario {

        /// <summary>
        /// カスタムプロファイルです。
        /// </summary>
        CustomProfile CustomProfile { get; }

    }

    /// <summary>
    /// IFullCloneVMを作成する方法を規定します。
    /// </summary>
    public interface IFullCloneVMFactory : IOperationFactory {

        /// <summary>
        /// FullCloneVMを作成します。
        /// </summary>
        /// <param name="manager">仮想マシンを管理するマネージャです。</param>
        /// <param name="vm">クローン対象の仮想マシンモデルオブジェクトです。</param>
        /// <param name="template">クローン元のテンプレートモデルオブジェクトです。</param>
        /// <param name="sourceVM">クローン元の仮想マシンモデルオブジェクトです。</param>
        /// <param name="customProfile">クローン対象のカスタムプロファイルです。</param>
        /// <param name="machineProfile">クローン対象のマシンプロファイルです。</param>
        /// <param name="vmServerManager">クローン対象の仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">クローン対象の仮想サーバの Machine モデルオブジェクトです。</param>
        /// <param name="datastore">クローン対象のデータストアの DiskPartition モデルオブジェクトです。</param>
        IFullCloneVM FullCloneVM( Manager manager, Machine vm, Scenario template, Machine sourceVM, CustomProfile customProfile, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// ILinkedCreateVMを作成する方法を規定します。
    /// </summary>
    public interface ILinkedCreateVMFactory : IOperationFactory {

        /// <summary>
        /// LinkedCreateVMを作成します。
        /// </summary>
        /// <param name="manager">操作対象のテンプレートを管理するマネージャです。</param>
        /// <param name="vm">クローン対象の仮想マシンモデルオブジェクトです。</param>
        /// <param name="template">クローン元のテンプレートモデルオブジェクトです。</param>
        /// <param name="sourceVM">クローン元の仮想マシンモデルオブジェクトです。null が指定された場合、クローン元の仮想マシンはtemplateのsourceIdからストレージ上で特定されます。</param>
        /// <param name="customProfile">クローン対象のカスタムプロファイルです。</param>
        /// <param name="machineProfile">クローン対象のマシンプロファイルです。</param>
        /// <param name="vmServerManager">クローン対象の仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">クローン対象の仮想サーバの Machine モデルオブジェクトです。</param>
        /// <param name="datastore">クローン対象のデータストアの DiskPartition モデルオブジェクトです。</param>
        /// <param name="autoOn">クローン後、仮想マシンを AutoPowerOn の状態を維持するかどうかを有する値です。</param>
        ILinkedCreateVM LinkedCreateVM( Manager manager, Machine vm, Scenario template, Machine sourceVM, CustomProfile customProfile, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool autoOn );

    }

}

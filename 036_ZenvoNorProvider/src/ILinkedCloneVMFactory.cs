namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// ILinkedCloneVMを作成する方法を規定します。
    /// </summary>
    public interface ILinkedCloneVMFactory : IOperationFactory {

        /// <summary>
        /// LinkedCloneVMを作成します。
        /// </summary>
        /// <param name="manager">操作対象のテンプレートを管理するマネージャです。</param>
        /// <param name="vm">クローン対象の仮想マシンモデルオブジェクトです。</param>
        /// <param name="template">クローン元のテンプレートモデルオブジェクトです。</param>
        /// <param name="sourceVM">クローン元の仮想マシンモデルオブジェクトです。null が指定された場合、クローン元の仮想マシンはtemplateのsourceIdからデータストア上で特定されます。</param>
        /// <param name="machineProfile">クローン対象のマシンプロファイルです。</param>
        /// <param name="vmServerManager">クローン対象の仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">クローン対象の仮想サーバの Machine モデルオブジェクトです。</param>
        /// <param name="datastore">クローン対象のデータストアの DiskPartition モデルオブジェクトです。</param>
        ILinkedCloneVM LinkedCloneVM( Manager manager, Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// 仮想サーバを移動する操作の規定です。
    /// </summary>
    public interface IMoveVMServer : IOperation {

        /// <summary>
        /// 移動先のマネージャを取得します。
        /// </summary>
        Manager VMServerManager { get; }

        /// <summary>
        /// 移動する仮想サーバの Machine モデルオブジェクトを取得します。
        /// </summary>
        Machine VMServerMachine { get; }

        /// <summary>
        /// 移動先のデータセンターを取得します。
        /// </summary>
        PhysicalGroup Datacenter { get; }
    }

    /// <summary>
    /// IMoveVMServeを作成する方法を規定します。
    /// </summary>
    public interface IMoveVMServerFactory : IOperationFactory {

        /// <summary>
        /// IMoveVMServerを作成します。
        /// </summary>
        /// <param name="manager">仮想マシンを管理するマネージャです。</param>
        /// <param name="vmServerManager">仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">仮想サーバの Machine モデルオブジェクトです。</param>
        /// <param name="datacenter">移動先のデータセンターのオブジェクトです。</param>
        IMoveVMServer MoveVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine,PhysicalGroup datacenter );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IRemoveVMServerの作成を規定したインターフェースです。
    /// </summary>
    public interface IRemoveVMServer : IOperation {

        /// <summary>
        /// 仮想サーバを管理するマネージャを取得します。
        /// </summary>
        Manager VMServerManager { get; }

        /// <summary>
        /// 取得した VMServerManager に関連付けられたマシンオブジェクトを取得します。
        /// </summary>
        Machine VMServerMachine { get; }

    }

    /// <summary>
    /// IRemoveVMServerの作成を規定したインターフェースです。
    /// </summary>
    public interface IRemoveVMServerFactory : IOperationFactory {

        /// <summary>
        /// IRemoveVMServerを作成します。
        /// </summary>
        /// <param name="manager">仮想マシンを管理するマネージャです。</param>
        /// <param name="vmServerManager">仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">仮想サーバの Machine モデルオブジェクトです。</param>
        IRemoveVMServer RemoveVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine );

    }

}

using ZenvoNor.Model;

namespace ZenvoNor.Provider {

    /// <summary>
    /// IReplaceVMServerの作成に関する規定をしたインターフェースです。
    /// </summary>
    public interface IReplaceVMServer : IOperation {

        /// <summary>
        /// 仮想サーバを管理するマネージャを取得します。
        /// </summary>
        Manager VMServerManager { get; }

        /// <summary>
        /// 取得した VMServerManager に関連付けられたマシンオブジェクトを取得します。
        /// </summary>
        Machine VMServerMachine { get; }

        /// <summary>
        /// 入れ替え先の仮想サーバのマネージャを取得します。
        /// </summary>
        Manager DestinationVMServerManager { get; }

        /// <summary>
        /// 入れ替え先の仮想サーバの Machine モデルオブジェクトを取得します。
        /// </summary>
        Machine DestinationVMServerMachine { get; }
    }

    /// <summary>
    /// IReplaceVMServerの作成に関する規定をしたインターフェースです。
    /// </summary>
    public interface IReplaceVMServerFactory : IOperationFactory {

        /// <summary>
        /// IReplaceVMServerを作成します。
        /// </summary>
        /// <param name="manager">仮想マシンを管理するマネージャです。</param>
        /// <param name="vmServerManager">仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">仮想サーバの Machine モデルオブジェクトです。</param>
        /// <param name="destinationVMServerManager">入れ替え先の仮想サーバを管理するマネージャです。</param>
        /// <param name="destinationVMServerMachine">入れ替え先の仮想サーバの Machine モデルオブジェクトです。</param>
        IReplaceVMServer ReplaceVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine, Manager destinationVMServerManager, Machine destinationVMServerMachine );

    }

}

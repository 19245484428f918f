namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IRecoverVMServerの作成に関する規定をしたインターフェースです。
    /// </summary>
    public interface IRecoverVMServer : IOperation {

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
    /// IRecoverVMServerの作成に関する規定をしたインターフェースです。
    /// </summary>
    public interface IRecoverVMServerFactory : IOperationFactory {

        /// <summary>
        /// IRecoverVMServerを作成します。
        /// </summary>
        /// <param name="manager">仮想マシンを管理するマネージャです。</param>
        /// <param name="vmServerManager">仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">仮想サーバの Machine モデルオブジェクトです。</param>
        IRecoverVMServer RecoverVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine );

    }

}

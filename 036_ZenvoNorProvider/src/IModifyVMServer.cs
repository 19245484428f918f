namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IModifyVMServerの作成を規定したインターフェースです。
    /// </summary>
    public interface IModifyVMServer : IOperation {

        /// <summary>
        /// 仮想サーバを管理するマネージャを取得します。
        /// </summary>
        Manager VMServerManager { get; }

        /// <summary>
        /// 変更対象の仮想サーバの Machine モデルオブジェクトを取得します。
        /// </summary>
        Machine VMServerMachine { get; }

    }

    /// <summary>
    /// IModifyVMServerの作成を規定したインターフェースです。
    /// </summary>
    public interface IModifyVMServerFactory : IOperationFactory {

        /// <summary>
        /// IModifyVMServerを作成します。
        /// </summary>
        /// <param name="manager">仮想マシンを管理するマネージャです。</param>
        /// <param name="vmServerManager">複数の仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">修正対象のサーバのマシンです。</param>
        IModifyVMServer ModifyVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IInitializeVMServerの作成に関する規定をしたインターフェースです。
    /// </summary>
    public interface IInitializeVMServer : IOperation {

        /// <summary>
        /// 仮想サーバを管理するマネージャを取得します。
        /// </summary>
        Manager VMServerManager { get; }

        /// <summary>
        /// 取得した VMServerManager に関連付けられたマシンオブジェクトを取得します。
        /// </summary>
        Machine VMServerMachine { get; }

        /// <summary>
        /// 仮想サーバの定義情報を取得します。
        /// </summary>
        ServerDefinition ServerDefinition { get; }

        /// <summary>
        /// 仮想サーバのカスタムプロファイルを取得します。
        /// </summary>
        CustomProfile CustomProfile { get; }

    }

    /// <summary>
    /// IInitializeVMServerの操作を規定したインターフェースです。
    /// </summary>
    public interface IInitializeVMServerFactory : IOperationFactory {

        /// <summary>
        /// IInitializeVMServerを作成します。
        /// </summary>
        /// <param name="manager">仮想マシンを管理するマネージャです。</param>
        /// <param name="vmServerManager">仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">仮想サーバの Machine モデルオブジェクトです。</param>
        /// <param name="serverDefinition">仮想サーバの定義情報です。</param>
        /// <param name="customProfile">カスタムプロファイルです。</param>
        IInitializeVMServer InitializeVMServer( Manager manager, Manager vmServerManager, Machine vmServerMachine, ServerDefinition serverDefinition, CustomProfile customProfile );

    }

}

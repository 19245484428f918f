namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IGetConnectionStatusの取得を規定したインターフェースです。
    /// </summary>
    public interface IGetConnectionStatus : IOperation {

        /// <summary>
        /// 仮想マシンの接続状況を返します。
        /// </summary>
        ConnectionStatus ConnectionStatus { get; }

    }

    /// <summary>
    /// IGetConnectionStatusの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetConnectionStatusFactory : IOperationFactory {

        /// <summary>
        /// IGetConnectionStatusを作成します。
        /// </summary>
        /// <param name="manager">仮想マシンを制御するマネージャです。</param>
        IGetConnectionStatus GetConnectionStatus( Manager manager );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IGetProtocolsの取得を規定したインターフェースです。
    /// </summary>
    public interface IGetProtocols : IOperation {

        /// <summary>
        /// ExecuteModeRequestsでModeRequestsに指定したオブジェクトを取得します。
        /// </summary>
        Machine Machine { get; }

        /// <summary>
        /// ExecuteModeRequestsでModeRequestsに指定したオブジェクトを取得します。
        /// </summary>
        ConnectType ConnectType { get; }

        /// <summary>
        /// オペレーション対象仮想マシンがサポートしているプロトコルのリストを返します。
        /// </summary>
        Protocol[] SupportProtocols { get; }

    }

    /// <summary>
    /// IGetProtocolsの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetProtocolsFactory : IOperationFactory {

        /// <summary>
        /// IGetProtocolsを作成します。
        /// </summary>
        IGetProtocols GetProtocols( Machine machine, ConnectType connectType );

    }

}

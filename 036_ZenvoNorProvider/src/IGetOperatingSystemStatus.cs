namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IGetOperatingSystemStatusの取得を規定したインターフェースです。
    /// </summary>
    public interface IGetOperatingSystemStatus : IOperation {

        /// <summary>
        /// ExecuteModeRequestsでModeRequestsに指定したオブジェクトを取得します。
        /// </summary>
        Machine Machine { get; }

        /// <summary>
        /// OS内のOperatingSystemの状態を返します。
        /// </summary>
        OperatingSystemStatus OperatingSystemStatus { get; }
    }

    /// <summary>
    /// IGetOperatingSystemStatusの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetOperatingSystemStatusFactory : IOperationFactory {

        /// <summary>
        /// IGetOperatingSystemStatusを作成します。
        /// </summary>
        IGetOperatingSystemStatus GetOperatingSystemStatus( Manager manager, Machine machine );

    }

}

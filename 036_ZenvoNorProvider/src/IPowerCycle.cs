namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IPowerCycleの取得を規定したインターフェースです。
    /// </summary>
    public interface IPowerCycle : IOperation {

        /// <summary>
        /// ExecuteModeRequestsでModeRequestsに指定したオブジェクトを取得します。
        /// </summary>
        Machine Machine { get; }

    }

    /// <summary>
    /// IPowerCycleの作成を規定したインターフェースです。
    /// </summary>
    public interface IPowerCycleFactory : IOperationFactory {

        /// <summary>
        /// IPowerCycleを作成します。
        /// </summary>
        IPowerCycle PowerCycle( Manager manager, Machine machine );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IGetWattageの取得を規定したインターフェースです。
    /// </summary>
    public interface IGetWattage : IOperation {

        /// <summary>
        /// ExecuteModeRequestsでModeRequestsに指定したオブジェクトを取得します。
        /// </summary>
        Machine Machine { get; }

        /// <summary>
        /// 仮想マシンの電力を返します。
        /// nullはその機能のサポート外か、あるいは指定が明示的に存在していないか、非活性状態であることを示します。
        /// </summary>
        double? Wattage { get; }

    }

    /// <summary>
    /// IGetWattageの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetWattageFactory : IOperationFactory {

        /// <summary>
        /// IGetWattageを作成します。
        /// </summary>
        IGetWattage GetWattage( Manager manager, Machine machine );

    }

}

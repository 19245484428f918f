namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IGetPowerStatusの取得を規定したインターフェースです。
    /// </summary>
    public interface IGetPowerStatus : IOperation {

        /// <summary>
        /// ExecuteModeRequestsでModeRequestsに指定したオブジェクトを取得します。
        /// </summary>
        Machine Machine { get; }

        /// <summary>
        /// 仮想マシンの電源状態を返します。
        /// </summary>
        PowerStatus PowerStatus { get; }

    }

    /// <summary>
    /// IGetPowerStatusの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetPowerStatusFactory : IOperationFactory {

        /// <summary>
        /// IGetPowerStatusを作成します。
        /// </summary>
        IGetPowerStatus GetPowerStatus( Manager manager, Machine machine );

    }

}

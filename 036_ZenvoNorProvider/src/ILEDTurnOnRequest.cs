namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// 仮想マシンのLED点灯要求を取得するインターフェース
    /// </summary>
    public interface ILEDTurnOnRequest : IOperation {

        /// <summary>
        /// 仮想マシンのLED点灯要求を取得します。
        /// </summary>
        Machine Machine { get; }

    }

    /// <summary>
    /// 仮想マシンのLED点灯要求実行の作成を規定したインターフェース
    /// </summary>
    public interface ILEDTurnOnRequestFactory : IOperationFactory {

        /// <summary>
        /// ILEDTurnOnRequestを作成します。
        /// </summary>
        ILEDTurnOnRequest LEDTurnOnRequest( Manager manager, Machine machine );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// 仮想マシンのLED消灯要求を取得するインターフェース
    /// </summary>
    public interface ILEDTurnOffRequest : IOperation {

        /// <summary>
        /// 仮想マシンのLED消灯要求を取得します。
        /// </summary>
        Machine Machine { get; }

    }

    /// <summary>
    /// 仮想マシンのLED消灯要求実行の作成を規定したインターフェース
    /// </summary>
    public interface ILEDTurnOffRequestFactory : IOperationFactory {

        /// <summary>
        /// ILEDTurnOffRequestを作成します。
        /// </summary>
        ILEDTurnOffRequest LEDTurnOffRequest( Manager manager, Machine machine );

    }

}

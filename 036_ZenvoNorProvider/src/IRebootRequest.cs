namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IRebootのリブート要求部分の生成を規定したインターフェースです。
    /// </summary>
    public interface IRebootRequest : IOperation {

        /// <summary>
        /// Rebootを行う仮想マシンを取得します。
        /// </summary>
        Machine Machine { get; }

    }

    /// <summary>
    /// IRebootRequest作成を規定したインターフェースです。
    /// </summary>
    public interface IRebootRequestFactory : IOperationFactory {

        /// <summary>
        /// IRebootRequestを作成します。
        /// </summary>
        /// <param name="manager">Rebootを行う仮想マシンを管理するマネージャです。</param>
        /// <param name="machine">Rebootを行う仮想マシンです。</param>
        IRebootRequest RebootRequest( Manager manager, Machine machine );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IQuickStartupのパワーオン要求部分の生成を規定したインターフェースです。
    /// </summary>
    public interface IPowerOnRequest : IOperation {

        /// <summary>
        /// QuickStartupを行う仮想マシンを取得します。
        /// </summary>
        Machine Machine { get; }

    }

    /// <summary>
    /// IPowerOnRequest作成を規定したインターフェースです。
    /// </summary>
    public interface IPowerOnRequestFactory : IOperationFactory {

        /// <summary>
        /// IPowerOnRequestを作成します。
        /// </summary>
        /// <param name="manager">QuickStartupを行う仮想マシンを管理するマネージャです。</param>
        /// <param name="machine">QuickStartupを行う仮想マシンです。</param>
        IPowerOnRequest PowerOnRequest( Manager manager, Machine machine );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IPowerOn生成を規定したインターフェースです。
    /// </summary>
    public interface IPowerOn : IOperation {

        /// <summary>
        /// パワーオンを行う仮想マシンを取得します。
        /// </summary>
        Machine Machine { get; }

    }

    /// <summary>
    /// IPowerOn作成を規定したインターフェースです。
    /// </summary>
    public interface IPowerOnFactory : IOperationFactory {

        /// <summary>
        /// IPowerOnを作成します。
        /// </summary>
        /// <param name="manager">パワーオンを行う仮想マシンを管理するマネージャです。</param>
        /// <param name="machine">パワーオンを行う仮想マシンです。</param>
        IPowerOn PowerOn( Manager manager, Machine machine );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IPowerOff生成を規定したインターフェースです。
    /// </summary>
    public interface IPowerOff : IOperation {

        /// <summary>
        /// パワーオフを行う仮想マシンを取得します。
        /// </summary>
        Machine Machine { get; }

    }

    /// <summary>
    /// IPowerOff作成を規定したインターフェースです。
    /// </summary>
    public interface IPowerOffFactory : IOperationFactory {

        /// <summary>
        /// IPowerOffを作成します。
        /// </summary>
        /// <param name="manager">パワーオフを行う仮想マシンを管理するマネージャです。</param>
        /// <param name="machine">パワーオフを行う仮想マシンです。</param>
        IPowerOff PowerOff( Manager manager, Machine machine );

    }

}

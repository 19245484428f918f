namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// 仮想マシン再起動を規定したインターフェースです。
    /// </summary>
    public interface IReboot : IOperation {

        /// <summary>
        /// 再起動を行う仮想マシンを取得します。
        /// </summary>
        Machine Machine { get; }

    }

    /// <summary>
    /// <see cref="IReboot" /> のインスタンスを作成するファクトリを規定したインターフェースです。
    /// </summary>
    public interface IRebootFactory : IOperationFactory {

        /// <summary>
        /// IReboot を作成します。
        /// </summary>
        IReboot Reboot( Manager manager, Machine machine );

    }

}

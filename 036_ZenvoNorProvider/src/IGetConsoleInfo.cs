namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IGetConsoleInfoの取得を規定したインターフェースです。
    /// </summary>
    public interface IGetConsoleInfo : IOperation {

        /// <summary>
        /// ExecuteModeRequestsでModeRequestsに指定したオブジェクトを取得します。
        /// </summary>
        Machine Machine { get; }

        /// <summary>
        /// コンソール(VMのディスプレイ)の情報を返します。
        /// </summary>
        ConsoleInfo ConsoleInfo { get; }

        /// <summary>
        /// 仮想マシンのコンソール(ディスプレイ)の有効な情報を返します。
        /// </summary>
        ConsoleInfo[] CandidateConsoleInfo { get; }

    }

    /// <summary>
    /// IGetConsoleInfoの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetConsoleInfoFactory : IOperationFactory {

        /// <summary>
        /// IGetConsoleInfoを作成します。
        /// </summary>
        IGetConsoleInfo GetConsoleInfo( Manager manager, Machine machine );

    }

}

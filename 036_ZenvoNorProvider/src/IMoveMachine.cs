namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IMoveMachineの取得を規定したインターフェースです。
    /// </summary>
    public interface IMoveMachine : IOperation {

        /// <summary>
        /// 移動対象の仮想マシンのモデルオブジェクトを取得します。
        /// </summary>
        Machine Machine { get; }

    }

    /// <summary>
    /// IMoveMachineの作成を規定したインターフェースです。
    /// </summary>
    public interface IMoveMachineFactory : IOperationFactory {

        /// <summary>
        /// IMoveMachineを作成します。
        /// </summary>
        /// <param name="manager">移動を行うグループのマネージャです。</param>
        /// <param name="machine">移動対象の仮想マシンのモデルオブジェクトです。</param>
        IMoveMachine MoveMachine( Manager manager, Machine machine );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IInvestigateMachineの取得を規定したインターフェースです。
    /// </summary>
    public interface IInvestigateMachine : IOperation {

        /// <summary>
        /// 取得対象対象のモデルオブジェクトを取得します。
        /// </summary>
        Machine Machine { get; }

        /// <summary>
        /// 調査情報の取得の結果または、セットする値を反映したものを取得します。
        /// </summary>
        InvestigateResult Result { get; }

    }

    /// <summary>
    /// IInvestigateMachineの作成を規定したインターフェースです。
    /// </summary>
    public interface IInvestigateMachineFactory : IOperationFactory {

        /// <summary>
        /// IInvestigateMachineを作成します。
        /// </summary>
        IInvestigateMachine InvestigateMachine( Manager manager, Machine machine, InvestigateTargetType targetType, params object[] investigateParam );

    }

}

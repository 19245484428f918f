namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// IRefreshMachineを作成する方法を規定します。
    /// </summary>
    public interface IRefreshMachineFactory : ICollectOperationFactory {

        /// <summary>
        /// IRefreshMachineを作成します。
        /// </summary>
        /// <param name="machine">操作対象の装置種別です。null が指定された場合、全ての装置の configuration 情報、hardware 情報が収集されます。</param>
        /// <param name="collectTargetRequest">収集対象を指定するコレクションです。</param>
        /// <param name="reserveMachineRequest">指定したマシンの情報を完全に上書きするかどうか。</param>
        IRefreshMachine RefreshMachine( Machine machine, CollectTargetMap collectTargetRequest, bool reserveMachineRequest );

    }

}

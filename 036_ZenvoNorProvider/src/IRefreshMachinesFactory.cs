namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// IRefreshMachinesの作成を規定したインターフェースです。
    /// </summary>
    public interface IRefreshMachinesFactory : ICollectOperationFactory {

        /// <summary>
        /// IRefreshMachinesを作成します。
        /// </summary>
        /// <param name="machines">操作対象の装置種別です。null が指定された場合、すべて装置のインベントリ情報が収集されます。</param>
        /// <param name="collectTargetRequest">収集対象を指定するコレクションです。</param>
        /// <param name="reserveMachineRequest">指定したマシンの情報を完全に上書きするかどうか。</param>
        IRefreshMachines RefreshMachines( Machine[] machines, CollectTargetMap collectTargetRequest, bool reserveMachineRequest );
    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// IRemoveStorageの作成を規定したインターフェースです。
    /// </summary>
    public interface IRemoveStorageFactory : IOperationFactory {

        /// <summary>
        /// IRemoveStorageを作成します。
        /// </summary>
        /// <param name="manager">ストレージを管理するマネージャです。</param>
        /// <param name="machineProfile">テンプレートのマシンプロファイルを指定します。</param>
        IRemoveStorage RemoveStorage( Manager manager, MachineProfile machineProfile );

    }

}

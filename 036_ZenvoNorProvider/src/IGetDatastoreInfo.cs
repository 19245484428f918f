namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IGetDatastoreInfoの取得を規定したインターフェースです。
    /// </summary>
    public interface IGetDatastoreInfo : IOperation {

        /// <summary>
        /// VMServerManagerを取得します。
        /// </summary>
        Manager VMServerManager { get; }

        /// <summary>
        /// VMServerMachineを取得します。
        /// </summary>
        Machine VMServerMachine { get; }

        /// <summary>
        /// データストア情報を取得します。
        /// </summary>
        StorageProfile[] DatastoreInfo { get; }

    }

    /// <summary>
    /// IGetStorageInfoの作成を規定したインターフェースです。
    /// </summary>
    public interface IGetDatastoreInfoFactory : IOperationFactory {

        /// <summary>
        /// IGetStorageInfoを作成します。
        /// </summary>
        /// <param name="manager">仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerManager">対象仮想サーバのマネージャです。</param>
        /// <param name="vmServerMachine">対象仮想サーバのマシンです。</param>
        IGetDatastoreInfo GetDatastoreInfo( Manager manager, Manager vmServerManager, Machine vmServerMachine );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IMountDatastoreの作成を規定したインターフェースです。
    /// </summary>
    public interface IMountDatastore : IOperation {

        /// <summary>
        /// VMServerManagerを取得します。
        /// </summary>
        Manager VMServerManager { get; }

        /// <summary>
        /// VMServerMachineを取得します。
        /// </summary>
        Machine VMServerMachine { get; }

        /// <summary>
        /// マウントするデータストアの情報を取得します。
        /// </summary>
        StorageProfile DatastoreInfo { get; }

    }

    /// <summary>
    /// IMountDatastoreの作成を規定したインターフェースです。
    /// </summary>
    public interface IMountDatastoreFactory : IOperationFactory {

        /// <summary>
        /// IMountDatastoreを作成します。
        /// </summary>
        /// <param name="manager">仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerManager">仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">対象仮想サーバのマネージャです。</param>
        /// <param name="datastoreInfo">マウントするデータストアの情報を指定します。</param>
        IMountDatastore MountDatastore( Manager manager, Manager vmServerManager, Machine vmServerMachine, StorageProfile datastoreInfo );

    }

}

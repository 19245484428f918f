namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// 仮想マシンを移動する操作の規定です。
    /// </summary>
    public interface IMoveVM : IOperation {

        /// <summary>
        /// 操作対象の仮想マシンのモデルオブジェクトを取得します。
        /// </summary>
        Machine VM { get; }

        /// <summary>
        /// 移動先の仮想サーバのマネージャを取得します。
        /// </summary>
        Manager VMServerManager { get; }

        /// <summary>
        /// 移動先の仮想サーバのマシンを取得します。
        /// </summary>
        Machine VMServerMachine { get; }

        /// <summary>
        /// データストアを取得します。
        /// </summary>
        DiskPartition Datastore { get; }

        /// <summary>
        /// VM内をシャットダウンして通知するかどうかを取得します。
        /// </summary>
        bool WithShutdown { get; }

        /// <summary>
        /// データストアに配置されたオンライン状態のシステムディスクのみ移動するかどうかを取得します。
        /// </summary>
        bool OnlySystemDisk { get; }

    }

    /// <summary>
    /// IMoveVMを作成する方法を規定します。
    /// </summary>
    public interface IMoveVMFactory : IOperationFactory {

        /// <summary>
        /// IMoveVMを作成します。
        /// </summary>
        /// <param name="manager">操作対象の仮想マシンを管理するマネージャです。</param>
        /// <param name="vm">操作対象の仮想マシンの Machine モデルオブジェクトです。</param>
        /// <param name="vmServerManager">移動先の仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">移動先のマシンです。</param>
        /// <param name="datastore">データストアを指定します。</param>
        /// <param name="withShutdown">VM内をシャットダウンして通知するかどうかを指定します。</param>
        /// <param name="onlySystemDisk">データストアに配置されたオンライン状態のシステムディスクのみ移動するかどうか。</param>
        IMoveVM MoveVM( Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool withShutdown, bool onlySystemDisk );

    }

}

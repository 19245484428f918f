using ZenvoNor;
using ZenvoNor.Model;
namespace ZenvoNor.Provider {

    /// <summary>
    /// IMigrateVMの取得を規定したインターフェースです。
    /// </summary>
    public interface IMigrateVM : IOperation {

        /// <summary>
        /// VMを取得します。
        /// </summary>
        Machine VM { get; }

        /// <summary>
        /// VMServerManagerを取得を規定したインターフェースです。
        /// </summary>
        Manager VMServerManager { get; }

        /// <summary>
        /// VMServerMachineを取得を規定したインターフェースです。
        /// </summary>
        Machine VMServerMachine { get; }

        /// <summary>
        /// 中断するかどうか。
        /// </summary>
        bool WithSuspend { get; }
    }

    /// <summary>
    /// IMigrateVMの作成を規定したインターフェースです。
    /// </summary>
    public interface IMigrateVMFactory : IOperationFactory {

        /// <summary>
        /// IMigrateVMを作成します。
        /// </summary>
        /// <param name="manager">仮想マシンを管理するマネージャです。</param>
        /// <param name="vm">移動対象のVMです。</param>
        /// <param name="vmServerManager">移動先仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">移動先仮想サーバです。</param>
        /// <param name="withSuspend">一時停止するかどうか。</param>
        IMigrateVM MigrateVM( Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, bool withSuspend );

    }

}

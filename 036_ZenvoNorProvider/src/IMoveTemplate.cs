namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// テンプレートを移動する操作の規定です。
    /// </summary>
    public interface IMoveTemplate : IOperation {

        /// <summary>
        /// 操作対象のテンプレートのモデルオブジェクトです。
        /// </summary>
        Scenario Template { get; }

        /// <summary>
        /// 移動先のテンプレートを管理するマネージャを取得します。
        /// </summary>
        Manager VMServerManager { get; }

        /// <summary>
        /// 移動先のテンプレートが存在する仮想サーバのマシンを取得します。
        /// </summary>
        Machine VMServerMachine { get; }

        /// <summary>
        /// 移動先のデータストアを取得します。
        /// </summary>
        DiskPartition Datastore { get; }
    }

    /// <summary>
    /// IMoveTemplateを作成する方法を規定します。
    /// </summary>
    public interface IMoveTemplateFactory : IOperationFactory {

        /// <summary>
        /// IMoveTemplateを作成します。
        /// </summary>
        /// <param name="manager">操作対象のテンプレートを管理するマネージャです。</param>
        /// <param name="template">操作対象のテンプレートです。</param>
        /// <param name="vmServerManager">移動先の仮想サーバを管理するマネージャです。</param>
        /// <param name="vmServerMachine">移動先の仮想サーバのマシンです。</param>
        /// <param name="datastore">移動先のデータストアを指定します。</param>
        IMoveTemplate MoveTemplate( Manager manager, Scenario template, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore );

    }

}

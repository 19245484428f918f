namespace ZenvoNor.Provider {
    using ZenvoNor.Model;

    /// <summary>
    /// スナップショットを修正する操作の規定です。
    /// </summary>
    public interface IModifySnapshot : IOperation {

        /// <summary>
        /// 操作対象の仮想マシンモデルオブジェクトを取得します。
        /// </summary>
        Machine VM { get; }

        /// <summary>
        /// 操作対象のスナップショットのモデルオブジェクトを取得します。
        /// </summary>
        Snapshot Snapshot { get; }

        /// <summary>
        /// 操作対象のスナップショットを修正するモデルオブジェクトを取得します。
        /// </summary>
        Snapshot NewSnapshot { get; }

    }

    /// <summary>
    /// IModifySnapshotを作成する方法を規定します。
    /// </summary>
    public interface IModifySnapshotFactory : IOperationFactory {

        /// <summary>
        /// ModifySnapshotを作成します。
        /// </summary>
        /// <param name="manager">操作対象の仮想マシンを管理するマネージャです。</param>
        /// <param name="vm">操作対象の仮想マシンの Machine モデルオブジェクトです。</param>
        /// <param name="snapshot">操作対象のスナップショットです。</param>
        /// <param name="newSnapshot">修正するスナップショットです。</param>
        IModifySnapshot ModifySnapshot( Manager manager, Machine vm, Snapshot snapshot, Snapshot newSnapshot );

    }

}

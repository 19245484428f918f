namespace ZenvoNor.Provider {

    using System.Collections.Generic;
    using ZenvoNor.Model;

    /// <summary>
    /// スナップショットツリーを取得する操作です。
    /// </summary>
    public interface IGetSnapshots : IOperation {

        /// <summary>
        /// 操作対象の仮想マシンモデルオブジェクトを取得します。
        /// </summary>
        Machine VM { get; }

        /// <summary>
        /// 仮想マシンに登録され、利用可能なスナップショットを取得します。
        /// </summary>
        IList<Snapshot> Snapshots { get; }

    }

    /// <summary>
    /// IGetSnapshotsを作成する方法を規定します。
    /// </summary>
    public interface IGetSnapshotsFactory : IOperationFactory {

        /// <summary>
        /// IGetSnapshotsを作成します。
        /// </summary>
        /// <param name="manager">操作対象のスナップショットを有する仮想マシンを管理するマネージャです。</param>
        /// <param name="vm">操作対象の仮想マシンの Machine モデルオブジェクトです。</param>
        IGetSnapshots GetSnapshots( Manager manager, Machine vm );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// 並列実行を制御するインターフェースです。
    /// </summary>
    public interface IMultiMachineOperation {

        /// <summary>
        /// 操作対象機械を取得します。
        /// </summary>
        Machine[] TargetMachines { get; }

        /// <summary>
        /// Collectが完了した操作対象機械を取得します。
        /// </summary>
        Machine[] CollectCompletedMachines { get; }

    }

}

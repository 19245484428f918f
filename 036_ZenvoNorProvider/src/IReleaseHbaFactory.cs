namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// IReleaseHbaを作成するファクトリです。
    /// </summary>
    public interface IReleaseHbaFactory : IOperationFactory {

        /// <summary>
        /// IReleaseHbaを作成します。
        /// </summary>
        IReleaseHba ReleaseHba( Parts parts, DiskController diskController );

    }

}

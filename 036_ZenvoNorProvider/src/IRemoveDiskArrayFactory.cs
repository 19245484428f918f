namespace ZenvoNor.Provider {

    using ZenvoNor.Model;

    /// <summary>
    /// IRemoveDiskArrayの作成を規定したインターフェースです。
    /// </summary>
    public interface IRemoveDiskArrayFactory : IOperationFactory {

        /// <summary>
        /// IRemoveDiskArrayを作成します。
        /// </summary>
        /// <param name="diskArray">ディスクアレイです。</param>
        IRemoveDiskArray RemoveDiskArray( DiskArray diskArray );

    }

}

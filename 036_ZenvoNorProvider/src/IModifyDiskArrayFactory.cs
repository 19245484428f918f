namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IModifyDiskArrayの作成を規定したインターフェースです。
    /// </summary>
    public interface IModifyDiskArrayFactory : IOperationFactory {

        /// <summary>
        /// IModifyDiskArrayを作成します。
        /// </summary>
        /// <param name="diskArray">ディスクアレイです。</param>
        /// <param name="updatePassword">パスワードも更新するかどうか。</param>
        IModifyDiskArray ModifyDiskArray( DiskArray diskArray, bool updatePassword );

    }

}

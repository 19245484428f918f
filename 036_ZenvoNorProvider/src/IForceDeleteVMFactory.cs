namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IForceDeleteVMの作成を規定したインターフェースです。
    /// </summary>
    public interface IForceDeleteVMFactory : IOperationFactory {

        /// <summary>
        /// IForceDeleteVMを作成します。
        /// </summary>
        IDeleteVM ForceDeleteVM( Manager manager, Machine vm, bool deleteVirtualDisk );

    }

}

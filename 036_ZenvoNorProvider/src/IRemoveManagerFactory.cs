namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IRemoveManagerの作成を規定したインターフェースです。
    /// </summary>
    public interface IRemoveManagerFactory : IOperationFactory {

        /// <summary>
        /// IRemoveManagerを作成します。
        /// </summary>
        /// <param name="manager">マネージャです。</param>
        IRemoveManager RemoveManager( Manager manager );

    }

}

namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IModifyManagerの作成を規定したインターフェースです。
    /// </summary>
    public interface IModifyManager : IOperation {

        /// <summary>
        /// パスワードも更新するかどうか。
        /// </summary>
        bool UpdatePassword { get; }

    }

    /// <summary>
    /// IModifyManagerの作成を規定したインターフェースです。
    /// </summary>
    public interface IModifyManagerFactory : IOperationFactory {

        /// <summary>
        /// IModifyManagerを作成します。
        /// </summary>
        /// <param name="manager">マネージャです。</param>
        /// <param name="updatePassword">パスワードも更新するかどうか。</param>
        IModifyManager ModifyManager( Manager manager, bool updatePassword );

    }

}

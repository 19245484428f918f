namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IRefreshAllの作成を規定したインターフェースです。
    /// </summary>
    public interface IRefreshAllFactory : IOperationFactory {

        /// <summary>
        /// IRefreshAllを作成します。
        /// </summary>
        IRefreshAll RefreshAll();

    }

}

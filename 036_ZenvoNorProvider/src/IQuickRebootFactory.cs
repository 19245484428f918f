namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IRebootを作成するファクトリです。
    /// </summary>
    public interface IQuickRebootFactory : IOperationFactory {

        /// <summary>
        /// IQuickReboot を作成します。
        /// </summary>
        IReboot QuickReboot( Manager manager, Machine machine );

    }

}

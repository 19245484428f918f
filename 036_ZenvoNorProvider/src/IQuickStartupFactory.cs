namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// IStartupを作成するファクトリです。
    /// </summary>
    public interface IQuickStartupFactory : IOperationFactory {

        /// <summary>
        /// IQuickStartup を作成します。
        /// </summary>
        IStartup QuickStartup( Manager manager, Machine machine );

    }

}

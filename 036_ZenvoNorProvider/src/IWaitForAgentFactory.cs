using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// エージェントの立ち上がりを待つ操作を生成するファクトリを表します。
    /// </summary>
    public interface IWaitForAgentFactory : IOperationFactory
    {
        /// <summary>
        /// エージェントの立ち上がりを待つ操作を表すインスタンスを生成します。
        /// </summary>
        IWaitForAgent WaitForAgent(Manager manager, Machine machine);

        /// <summary>
        /// エージェントの立ち上がりを待つ操作を表すインスタンスを生成します。
        /// </summary>
        IWaitForAgent WaitForAgent(Manager manager, Machine machine, int timeout);
    }
}

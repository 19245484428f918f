/*
 * Takes the operation's manager, then the VM server's manager and machine, and the physical group
 * given as datacenter.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// ホストエージェントの立ち上がりを待つ操作を生成するファクトリを表します。
    /// </summary>
    public interface IWaitForHostAgentFactory : IOperationFactory
    {
        IWaitForHostAgent WaitForHostAgent(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter);
    }
}

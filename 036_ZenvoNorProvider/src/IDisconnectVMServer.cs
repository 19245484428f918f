/*
 * Has the same members as IConnectVMServer: the VM server's manager and machine.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDisconnectVMServer : IOperation
    {
        Manager VMServerManager { get; }
        Machine VMServerMachine { get; }
    }
}

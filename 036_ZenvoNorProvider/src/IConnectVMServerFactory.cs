/*
 * Factory contract building an IConnectVMServer from a manager plus the VM server's manager and
 * machine.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IConnectVMServerFactory : IOperationFactory
    {
        IConnectVMServer ConnectVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine);
    }
}

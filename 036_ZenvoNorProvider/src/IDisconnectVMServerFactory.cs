/*
 * Factory contract with IConnectVMServerFactory's parameter list, returning an IDisconnectVMServer
 * instead.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDisconnectVMServerFactory : IOperationFactory
    {
        IDisconnectVMServer DisconnectVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine);
    }
}

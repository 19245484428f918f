/*
 * Factory contract building an IDisableVMServer from a manager plus the VM server's manager and
 * machine.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDisableVMServerFactory : IOperationFactory
    {
        IDisableVMServer DisableVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine);
    }
}

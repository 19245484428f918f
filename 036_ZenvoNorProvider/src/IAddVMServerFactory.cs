/*
 * Factory contract taking a manager plus the VM server's manager and machine and a datacenter to
 * build an IAddVMServer.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IAddVMServerFactory : IOperationFactory
    {
        IAddVMServer AddVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter);
    }
}

/*
 * Creates an IShutdownRequest from a manager and a target machine.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IShutdownRequestFactory : IOperationFactory
    {
        IShutdownRequest ShutdownRequest(Manager manager, Machine machine);
    }
}

/*
 * Creates an IShutdown from a manager and a target machine.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IShutdownFactory : IOperationFactory
    {
        IShutdown Shutdown(Manager manager, Machine machine);
    }
}

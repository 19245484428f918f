/*
 * Creates a safe shutdown for a machine, typed as the plain IShutdown operation.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ISafeShutdownFactory : IOperationFactory
    {
        IShutdown SafeShutdown(Manager manager, Machine machine);
    }
}

/*
 * Creates an ISuspend from a manager and a target machine.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ISuspendFactory : IOperationFactory
    {
        ISuspend Suspend(Manager manager, Machine machine);
    }
}

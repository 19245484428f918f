/*
 * Creates an IStartup from a manager and a target machine.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IStartupFactory : IOperationFactory
    {
        IStartup Startup(Manager manager, Machine machine);
    }
}

/*
 * Factory contract building an IAcpiShutdown from a manager and a machine.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IAcpiShutdownFactory : IOperationFactory
    {
        IAcpiShutdown AcpiShutdown(Manager manager, Machine machine);
    }
}

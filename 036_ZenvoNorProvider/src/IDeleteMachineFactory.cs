/*
 * Factory contract building an IDeleteMachine from a manager and a machine.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteMachineFactory : IOperationFactory
    {
        IDeleteMachine DeleteMachine(Manager manager, Machine machine);
    }
}

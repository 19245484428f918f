/*
 * Factory contract building an ICreateMachine; isAlreadyPower has no matching interface property.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateMachineFactory : IOperationFactory
    {
        ICreateMachine CreateMachine(Manager manager, Machine machine, bool isAlreadyPower);
    }
}

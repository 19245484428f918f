/*
 * Factory contract building an ICollectMachineRelations from one machine, with no Manager
 * argument.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICollectMachineRelationsFactory : IOperationFactory
    {
        ICollectMachineRelations CollectMachineRelations(Machine machine);
    }
}

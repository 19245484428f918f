/*
 * Builds an IReset operation for one machine through a given manager.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IResetFactory : IOperationFactory
    {
        IReset Reset(Manager manager, Machine machine);
    }
}

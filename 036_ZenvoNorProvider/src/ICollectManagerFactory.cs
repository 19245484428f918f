/*
 * Factory contract building an ICollectManager from a single Manager argument.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICollectManagerFactory : IOperationFactory
    {
        ICollectManager CollectManager(Manager manager);
    }
}

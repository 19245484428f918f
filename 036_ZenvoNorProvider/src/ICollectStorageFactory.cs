/*
 * Parameterless factory contract that returns an ICollectStorage operation.
 */
namespace ZenvoNor.Provider
{
    public interface ICollectStorageFactory : IOperationFactory
    {
        ICollectStorage CollectStorage();
    }
}

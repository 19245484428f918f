/*
 * Parameterless factory contract that returns an ICollectAll operation.
 */
namespace ZenvoNor.Provider
{
    public interface ICollectAllFactory : IOperationFactory
    {
        ICollectAll CollectAll();
    }
}

/*
 * Factory contract exposing a CollectTargetMap named CollectableInformation; it declares no
 * creation method.
 */
namespace ZenvoNor.Provider
{
    public interface ICollectOperationFactory : IOperationFactory
    {
        CollectTargetMap CollectableInformation { get; }
    }
}

/*
 * Operation contract exposing two CollectTargetMap values, named for requested and completed
 * targets.
 */
namespace ZenvoNor.Provider
{
    public interface ICollectOperation : IOperation
    {
        CollectTargetMap CollectTargetRequest { get; }
        CollectTargetMap CollectTargetCompleted { get; }
    }
}

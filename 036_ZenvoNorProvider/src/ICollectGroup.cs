/*
 * Operation contract exposing the PhysicalGroup it acts on, read-only.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICollectGroup : IOperation
    {
        PhysicalGroup Group { get; }
    }
}

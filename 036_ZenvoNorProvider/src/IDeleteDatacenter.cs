/*
 * Operation contract exposing only the datacenter PhysicalGroup, read-only.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteDatacenter : IOperation
    {
        PhysicalGroup Datacenter { get; }
    }
}

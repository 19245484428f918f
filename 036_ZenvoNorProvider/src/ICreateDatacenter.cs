/*
 * Operation contract exposing the datacenter PhysicalGroup, read-only.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateDatacenter : IOperation
    {
        PhysicalGroup Datacenter { get; }
    }
}

/*
 * Factory contract building an IDeleteDatacenter from a manager and a datacenter group.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteDatacenterFactory : IOperationFactory
    {
        IDeleteDatacenter DeleteDatacenter(Manager manager, PhysicalGroup datacenter);
    }
}

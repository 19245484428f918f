/*
 * Factory contract building an ICreateDatacenter from a manager and a datacenter group.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateDatacenterFactory : IOperationFactory
    {
        ICreateDatacenter CreateDatacenter(Manager manager, PhysicalGroup datacenter);
    }
}

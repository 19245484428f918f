/*
 * Factory contract building an ICollectGroup from a manager and a physical group.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICollectGroupFactory : IOperationFactory
    {
        ICollectGroup CollectGroup(Manager manager, PhysicalGroup physicalGroup);
    }
}

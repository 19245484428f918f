/*
 * Factory contract building an IEditGroup from a manager, a group path and a server group.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IEditGroupFactory : IOperationFactory
    {
        IEditGroup EditGroup(Manager manager, string groupPath, ServerGroup serverGroup);
    }
}

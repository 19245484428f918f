/*
 * Factory contract building an IAddStorage from a manager and a machine profile.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IAddStorageFactory : IOperationFactory
    {
        IAddStorage AddStorage(Manager manager, MachineProfile machineProfile);
    }
}

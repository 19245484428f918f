/*
 * Factory contract building an IConfigureStorage from a manager and a machine profile.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IConfigureStorageFactory : IOperationFactory
    {
        IConfigureStorage ConfigureStorage(Manager manager, MachineProfile machineProfile);
    }
}

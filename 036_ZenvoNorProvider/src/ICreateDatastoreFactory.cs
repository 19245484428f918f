/*
 * Factory contract building an ICreateDatastore; its CustomProperty array has no matching property
 * on that interface.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateDatastoreFactory : IOperationFactory
    {
        ICreateDatastore CreateDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, StorageProfile datastoreInfo, CustomProperty[] properties);
    }
}

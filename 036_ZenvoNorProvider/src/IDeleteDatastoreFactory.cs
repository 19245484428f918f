/*
 * Factory contract building an IDeleteDatastore from a manager, the VM server's manager and
 * machine, and a datastore.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteDatastoreFactory : IOperationFactory
    {
        IDeleteDatastore DeleteDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore);
    }
}

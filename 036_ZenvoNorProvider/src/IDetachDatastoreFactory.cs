/*
 * Factory contract building an IDetachDatastore from a manager, the VM server's manager and
 * machine, and a disk volume.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDetachDatastoreFactory : IOperationFactory
    {
        IDetachDatastore DetachDatastore(Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskVolume disk);
    }
}

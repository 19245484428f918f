/*
 * Factory contract building an ICreateReplicaVM from a manager, target VM, master VM, snapshot, VM
 * server manager and machine, and datastore.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateReplicaVMFactory : IOperationFactory
    {
        ICreateReplicaVM CreateReplicaVM(
            Manager manager,
            Machine vm,
            Machine masterVM,
            Snapshot snapshot,
            Manager vmServerManager, 
            Machine vmServerMachine,
            DiskPartition datastore);
    }
}

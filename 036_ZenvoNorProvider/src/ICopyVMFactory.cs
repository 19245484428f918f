/*
 * Factory contract building an ICopyVM; the isReplica boolean comes last, after the VM server,
 * machine and datastore arguments.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICopyVMFactory : IOperationFactory
    {
        ICopyVM CopyVM(Manager manager, Machine vm, Machine sourceVM, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore, bool isReplica);
    }
}

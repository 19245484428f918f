/*
 * Creates an IRevertVM from a manager, the VM and a snapshot.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IRevertVMFactory : IOperationFactory
    {
        IRevertVM RevertVM(Manager manager, Machine vm, Snapshot snapshot);
    }
}

/*
 * Factory contract building an IDeleteVM from a manager, a VM and a deleteVirtualDisk flag.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteVMFactory : IOperationFactory
    {
        IDeleteVM DeleteVM(Manager manager, Machine vm, bool deleteVirtualDisk);
    }
}

/*
 * Factory contract building an IAddDiskArray from a manager and a disk array.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IAddDiskArrayFactory : IOperationFactory
    {
        IAddDiskArray AddDiskArray(Manager manager, DiskArray diskArray);
    }
}

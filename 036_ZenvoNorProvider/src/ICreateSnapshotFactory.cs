/*
 * Factory contract building an ICreateSnapshot from a manager, a VM and a snapshot.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateSnapshotFactory : IOperationFactory
    {
        ICreateSnapshot CreateSnapshot(Manager manager, Machine vm, Snapshot snapshot);
    }
}

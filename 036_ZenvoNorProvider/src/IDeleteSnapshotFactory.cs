/*
 * Factory contract building an IDeleteSnapshot from a manager, a VM and a snapshot.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteSnapshotFactory : IOperationFactory
    {
        IDeleteSnapshot DeleteSnapshot(Manager manager, Machine vm, Snapshot snapshot);
    }
}

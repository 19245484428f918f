/*
 * Factory contract building an IDeleteAllSnapshots from a manager and a VM.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteAllSnapshotsFactory : IOperationFactory
    {
        IDeleteAllSnapshots DeleteAllSnapshots(Manager manager, Machine vm);
    }
}

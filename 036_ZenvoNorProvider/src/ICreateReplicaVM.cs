/*
 * Extends ICreateVMOperation with a MasterVM machine and a Snapshot.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateReplicaVM : ICreateVMOperation
    {
        Machine MasterVM { get; }
        Snapshot Snapshot { get; }
    }
}

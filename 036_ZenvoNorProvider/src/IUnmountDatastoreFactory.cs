/*
 * Takes the operation's manager, then the VM server's manager and machine, and the datastore
 * partition.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// データストアの切り放し操作を生成します。
    /// </summary>
    public interface IUnmountDatastoreFactory : IOperationFactory
    {
        IUnmountDatastore UnmountDatastore( Manager manager, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore );
    }
}

/*
 * Datastore unmount operation exposing the VM server's manager and machine, and the disk partition
 * that stands for the datastore.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// データストアの切り離し操作を管理するためのインターフェイスを表します。
    /// </summary>
    public interface IUnmountDatastore : IOperation
    {
        Manager VMServerManager
        {
            get;
        }

        Machine VMServerMachine
        {
            get;
        }

        DiskPartition Datastore
        {
            get;
        }
    }
}

/*
 * Operation contract exposing the VM server's manager and machine plus the datastore partition.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteDatastore : IOperation
    {
        Manager VMServerManager { get; }
        Machine VMServerMachine { get; }
        DiskPartition Datastore { get; }
    }
}

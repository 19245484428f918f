/*
 * Operation contract exposing the VM server's manager and machine plus a StorageProfile named
 * DatastoreInfo.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateDatastore : IOperation
    {
        Manager VMServerManager { get; }
        Machine VMServerMachine { get; }
        StorageProfile DatastoreInfo { get; }
    }
}

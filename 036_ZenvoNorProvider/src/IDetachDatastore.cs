/*
 * Operation contract exposing the VM server's manager and machine plus a DiskVolume rather than a
 * partition.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDetachDatastore : IOperation
    {
        Manager VMServerManager { get; }
        Machine VMServerMachine { get; }
        DiskVolume Disk { get; }
    }
}

/*
 * Operation contract exposing the VM server's manager and machine plus the datacenter group, all
 * read-only.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IAddVMServer : IOperation
    {
        Manager VMServerManager { get; }
        Machine VMServerMachine { get; }
        PhysicalGroup Datacenter { get; }
    }
}

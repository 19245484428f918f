/*
 * Operation contract exposing the VM server's Manager and Machine, both read-only.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IConnectVMServer : IOperation
    {
        Manager VMServerManager { get; }
        Machine VMServerMachine { get; }
    }
}

/*
 * Operation contract exposing a VM plus the VM server's manager and machine.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IFailoverVM : IOperation
    {
        Machine VM { get; }
        Manager VMServerManager { get; }
        Machine VMServerMachine { get; }
    }
}

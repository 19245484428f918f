/*
 * Operation contract exposing a machine, a machine account and a protocol, all read-only.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICheckProtocol : IOperation
    {
        Machine Machine { get; }
        MachineAccount Account { get; }
        Protocol Protocol { get; }
    }
}

/*
 * Factory contract building an ICheckProtocol from a manager, a machine, an account and a
 * protocol.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICheckProtocolFactory : IOperationFactory
    {
        ICheckProtocol CheckProtocol(Manager manager, Machine machine, MachineAccount account, Protocol protocol);
    }
}

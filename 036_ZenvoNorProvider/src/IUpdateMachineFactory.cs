/*
 * Creates an IUpdateMachine; its parameters match the IUpdateMachine properties by name and type.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IUpdateMachineFactory : IOperationFactory
    {
        IUpdateMachine UpdateMachine(Manager manager,
            Machine machine,
            bool isUuid,
            string keyValue,
            string newValue
        );
    }
}

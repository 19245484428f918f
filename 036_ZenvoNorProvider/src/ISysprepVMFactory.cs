/*
 * Creates an ISysprepVM from a manager, the VM and both profiles.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ISysprepVMFactory : IOperationFactory
    {
        ISysprepVM SysprepVM(Manager manager, Machine vm, CustomProfile customProfile, MachineProfile machineProfile);
    }
}

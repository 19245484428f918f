/*
 * Factory contract building an ICloneVM; unlike ICloneEmptyVMFactory, it takes no source VM
 * argument.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICloneVMFactory : IOperationFactory
    {
        ICloneVM CloneVM(Manager manager, Machine vm, Scenario template, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore);
    }
}

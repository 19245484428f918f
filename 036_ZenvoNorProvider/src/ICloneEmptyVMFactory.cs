/*
 * Factory contract building an ICloneEmptyVM from a manager, target VM, template, source VM,
 * machine profile, VM server manager and machine, and datastore.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICloneEmptyVMFactory : IOperationFactory
    {
        ICloneEmptyVM CloneEmptyVM(Manager manager, Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore);
    }
}

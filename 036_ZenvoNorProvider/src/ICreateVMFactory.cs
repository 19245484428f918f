/*
 * Factory contract building an ICreateVM; after the manager, the target VM comes first and the
 * autoOn boolean last, with the template, profiles, VM server and datastore in between.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateVMFactory : IOperationFactory
    {
        ICreateVM CreateVM(
            Manager manager, 
            Machine vm, 
            Scenario template, 
            CustomProfile customProfile,
            MachineProfile machineProfile, 
            Manager vmServerManager, 
            Machine vmServerMachine, 
            DiskPartition datastore,
            bool autoOn);
    }
}

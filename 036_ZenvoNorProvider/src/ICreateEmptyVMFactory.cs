/*
 * Factory contract building an ICreateEmptyVM; the OsNameInformation argument comes before the VM
 * server and datastore arguments.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateEmptyVMFactory : IOperationFactory
    {
        ICreateEmptyVM CreateEmptyVM(Manager manager, Machine vm, MachineProfile machineProfile, OsNameInformation osNameInfo, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore);
    }
}

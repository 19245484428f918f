/*
 * Factory contract building an ICreateTemplate; the arguments after the manager follow the same
 * order as ICreateTemplate's six properties.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateTemplateFactory : IOperationFactory
    {
        ICreateTemplate CreateTemplate(
            Manager manager,
            Scenario template,
            CustomProfile customProfile,
            Machine sourceVM,
            Manager vmServerManager, 
            Machine vmServerMachine,
            DiskPartition datastore);
    }
}

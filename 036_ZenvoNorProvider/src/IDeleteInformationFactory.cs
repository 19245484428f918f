/*
 * Factory contract building an IDeleteInformation from a manager and a machine.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteInformationFactory : IOperationFactory
    {
        IDeleteInformation DeleteInformation(Manager manager, Machine machine);
    }
}

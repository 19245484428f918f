/*
 * Factory contract building an IDumpRequest from a manager and a machine.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDumpRequestFactory : IOperationFactory
    {
        IDumpRequest DumpRequest(Manager manager, Machine machine);
    }
}

/*
 * Creates an IResetRequest from a manager and a target machine.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IResetRequestFactory : IOperationFactory
    {
        IResetRequest ResetRequest(Manager manager, Machine machine);
    }
}

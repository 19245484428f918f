/*
 * Factory contract building an ICreateParameter from a manager, a target, a source and a custom
 * profile.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateParameterFactory : IOperationFactory
    {
        ICreateParameter CreateParameter(Manager manager, Machine target, Machine source, CustomProfile customProfile);
    }
}

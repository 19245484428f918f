/*
 * Factory contract building an IDeleteTemplate from a manager and a template scenario.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteTemplateFactory : IOperationFactory
    {
        IDeleteTemplate DeleteTemplate(Manager manager, Scenario template);
    }
}

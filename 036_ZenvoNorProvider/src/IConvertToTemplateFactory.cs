/*
 * Factory contract building an IConvertToTemplate from a manager, a VM, a template and a custom
 * profile.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IConvertToTemplateFactory : IOperationFactory
    {
        IConvertToTemplate ConvertToTemplate(Manager manager, Machine vm, Scenario template, CustomProfile customProfile);
    }
}

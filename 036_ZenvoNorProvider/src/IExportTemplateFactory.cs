/*
 * Factory contract building an IExportTemplate from a manager, a template, a format and directory
 * contents.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IExportTemplateFactory : IOperationFactory
    {
        IExportTemplate ExportTemplate(Manager manager, Scenario template, VirtualMachineFormat format, DirectoryContents contents);
    }
}

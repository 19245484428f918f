/*
 * Factory contract building an IExportVM; its Snapshot argument has no matching IExportVM
 * property.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IExportVMFactory : IOperationFactory
    {
        IExportVM ExportVM(Manager manager, Machine vm, VirtualMachineFormat format, DirectoryContents contents, Snapshot snapshot);
    }
}

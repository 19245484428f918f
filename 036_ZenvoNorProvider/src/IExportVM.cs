/*
 * Extends IExportEntity with a VM and a virtual machine format.
 */
namespace ZenvoNor.Provider
{
    public interface IExportVM : IExportEntity
    {
        ZenvoNor.Model.Machine VM { get; }
        ZenvoNor.Model.VirtualMachineFormat Format { get; }
    }
}

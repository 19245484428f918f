/*
 * Extends IExportEntity with a template scenario and a virtual machine format.
 */
namespace ZenvoNor.Provider
{
    public interface IExportTemplate : IExportEntity
    {
        ZenvoNor.Model.Scenario Template { get; }
        ZenvoNor.Model.VirtualMachineFormat Format { get; }
    }
}

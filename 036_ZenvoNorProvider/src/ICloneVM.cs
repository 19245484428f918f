/*
 * Extends ICreateVMOperation with a template Scenario and a MachineProfile, both read-only.
 */
namespace ZenvoNor.Provider
{
    public interface ICloneVM : ICreateVMOperation
    {
        ZenvoNor.Model.Scenario Template { get; }

        Model.MachineProfile MachineProfile { get; }
    }
}

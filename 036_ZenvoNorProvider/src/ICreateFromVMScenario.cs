/*
 * Extends ICreateVM with a SourceVM machine, adding one read-only property.
 */
namespace ZenvoNor.Provider
{
    public interface ICreateFromVMScenario : ICreateVM
    {
        ZenvoNor.Model.Machine SourceVM { get; }
    }
}

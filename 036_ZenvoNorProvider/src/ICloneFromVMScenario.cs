/*
 * Extends ICloneVM with a SourceVM machine, adding one read-only property.
 */
namespace ZenvoNor.Provider
{
    public interface ICloneFromVMScenario : ICloneVM
    {
        ZenvoNor.Model.Machine SourceVM { get; }
    }
}

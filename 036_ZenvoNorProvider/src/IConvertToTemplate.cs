/*
 * Operation contract exposing a VM, a template scenario and a custom profile, all read-only.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IConvertToTemplate : IOperation
    {
        Machine VM { get; }
        Scenario Template { get; }
        CustomProfile CustomProfile { get; }
    }
}

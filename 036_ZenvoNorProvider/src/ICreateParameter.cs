/*
 * Operation contract exposing target and source machines plus a custom profile.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateParameter : IOperation
    {
        Machine TargetMachine { get; }
        Machine SourceMachine { get; }
        CustomProfile CustomProfile { get; }
    }
}

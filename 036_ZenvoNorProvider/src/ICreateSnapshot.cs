/*
 * Operation contract exposing a VM and a Snapshot, both read-only.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateSnapshot : IOperation
    {
        Machine VM { get; }
        Snapshot Snapshot { get; }
    }
}

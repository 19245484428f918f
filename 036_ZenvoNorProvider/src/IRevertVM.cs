/*
 * Operation exposing, read-only, a VM machine and the snapshot used for the revert.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IRevertVM : IOperation
    {
        Machine VM { get; }
        Snapshot Snapshot { get; }
    }
}

/*
 * Operation contract exposing only the VM it acts on, read-only.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteAllSnapshots : IOperation
    {
        Machine VM { get; }
    }
}

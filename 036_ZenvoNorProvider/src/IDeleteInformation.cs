/*
 * Operation contract exposing only the Machine it acts on, read-only.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteInformation : IOperation
    {
        Machine Machine { get; }
    }
}

/*
 * Operation contract exposing the Machine it acts on, read-only.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface ICreateMachine : IOperation
    {
        Machine Machine { get; }
    }
}

/*
 * Operation contract whose sole added member is the target Machine, read-only.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IAcpiShutdown : IOperation
    {
        Machine Machine { get; }
    }
}

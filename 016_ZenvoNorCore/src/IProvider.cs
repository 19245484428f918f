/*
 * Contract for a provider that reports whether it is manager based and which managers it handles.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    public interface IProvider
    {
        bool IsManagerBased { get; }
        bool IsResponsible(Manager manager);
    }
}

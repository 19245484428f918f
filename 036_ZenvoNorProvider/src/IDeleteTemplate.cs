/*
 * Operation contract exposing only the template Scenario, read-only.
 */
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IDeleteTemplate : IOperation
    {
        Scenario Template { get; }
    }
}

/*
 * Operation contract exposing a group path string and a ServerGroup.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IEditGroup : IOperation
    {
        string GroupPath { get; }
        ServerGroup ServerGroup { get; }
    }
}

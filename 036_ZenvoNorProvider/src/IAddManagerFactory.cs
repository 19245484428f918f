/*
 * Factory contract building an IAddManager operation from a single Manager argument.
 */
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IAddManagerFactory : IOperationFactory
    {
        IAddManager AddManager(Manager manager);
    }
}

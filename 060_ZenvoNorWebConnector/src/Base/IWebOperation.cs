/*
 * Generic operation whose Invoke returns a T, extending the non-generic IWebOperation.
 */
namespace ZenvoNor.WebConnector.Base
{
    public interface IWebOperation<T> : IWebOperation
    {
        T Invoke();
    }
}

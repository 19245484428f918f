/*
 * Declares the contract for an operation that runs and returns a T.
 */
namespace ZenvoNor.UniversalConnector {
    interface IOperationContract<T> {
        T Invoke();
    }
}

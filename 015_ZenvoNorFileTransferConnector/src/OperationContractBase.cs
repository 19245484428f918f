namespace ZenvoNor.FileTransferConnector
{
    /// <summary>
    /// Base class for methods implementing OperationContract
    /// </summary>
    internal abstract class OperationContractBase<ResultType>
    {
        /// <summary>
        /// implement the method itself
        /// </summary>
        public abstract ResultType Invoke();    // abstract class
    }
}

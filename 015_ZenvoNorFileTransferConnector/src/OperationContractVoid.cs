/*
 * Lets operations without a result run under OperationContractMethod<bool, T>: Invoke calls
 * InvokeVoid and then returns true.
 */
namespace ZenvoNor.FileTransferConnector
{
    internal abstract class OperationContractVoid : OperationContractBase<bool>
    {
        public sealed override bool Invoke()
        {
            InvokeVoid();
            return true;
        }

        protected abstract void InvokeVoid();
    }
}

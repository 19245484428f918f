/*
 * Implements the control contract hosted by FileTransferServer's control ServiceHost. Each call
 * builds a one-shot operation object and runs it through OperationContractMethod, which logs any
 * exception and rethrows it as a FaultException. The five Report methods share NotifyProcess and
 * differ only in the lambda that tells the found FileTransferInfo what happened to the fragment.
 */
using ZenvoNor.FileTransfer;
using ZenvoNor.FileTransferService;

namespace ZenvoNor.FileTransferConnector
{
    internal class FileTransferCtrl : IFileTransferCtrl
    {
        /// <summary>
        /// Has no body, so a call succeeds without touching any transfer.
        /// </summary>
        public void Connect()
        {
        }

        public void Completed(string ticket)
        {
            var work = new Completed(ticket);
            // The bool result type matches OperationContractVoid, whose Invoke returns true; this
            // method drops that value.
            var operation = new OperationContractMethod<bool, Completed>() { InvokeMethod = work };
            operation.Invoke();
        }

        public FileTransferContext WaitForFileTransferContext(string ticket, int timeoutSecond)
        {
            var work = new WaitForFileTransferContext(ticket, timeoutSecond);
            var operation = new OperationContractMethod<FileTransferContext, WaitForFileTransferContext>() { InvokeMethod = work };
            // Returns null rather than failing when the ticket does not appear within
            // timeoutSecond seconds.
            return operation.Invoke();
        }

        public void CancelRequest(string ticket)
        {
            var work = new CancelRequest(ticket);
            var operation = new OperationContractMethod<bool, CancelRequest>() { InvokeMethod = work };
            // An unknown ticket reaches the caller as a FaultException<ArgumentException>.
            operation.Invoke();
        }

        public void ReportTransferStarted(FileTransferFragment fragment, FileTransferContext context)
        {
            var work = new NotifyProcess(fragment, context, (info) =>
            {
                // The lambda captures fragment and runs only if context.Id names a known transfer;
                // otherwise the report is dropped silently.
                info.TransferStarted(fragment);
            });
            var operation = new OperationContractMethod<bool, NotifyProcess>() { InvokeMethod = work };
            operation.Invoke();
        }

        public void ReportProgressChanged(FileTransferFragment fragment, FileTransferContext context)
        {
            var work = new NotifyProcess(fragment, context, (info) =>
            {
                info.ProgressChanged(fragment);
            });
            var operation = new OperationContractMethod<bool, NotifyProcess>() { InvokeMethod = work };
            operation.Invoke();
        }

        public void ReportTransferSuccessed(FileTransferFragment fragment, FileTransferContext context)
        {
            var work = new NotifyProcess(fragment, context, (info) =>
            {
                info.TransferSuccessed(fragment);
            });
            var operation = new OperationContractMethod<bool, NotifyProcess>() { InvokeMethod = work };
            operation.Invoke();
        }

        public void ReportTransferFailed(FileTransferFragment fragment, FileTransferContext context)
        {
            var work = new NotifyProcess(fragment, context, (info) =>
            {
                info.TransferFailed(fragment);
            });
            var operation = new OperationContractMethod<bool, NotifyProcess>() { InvokeMethod = work };
            operation.Invoke();
        }

        public void ReportTransferCompleted(FileTransferFragment fragment, FileTransferContext context)
        {
            var work = new NotifyProcess(fragment, context, (info) =>
            {
                info.TransferCompleted(fragment);
            });
            var operation = new OperationContractMethod<bool, NotifyProcess>() { InvokeMethod = work };
            operation.Invoke();
        }
    }
}

/*
 * Marks a transfer as fully done when the client reports completion, by finding its ticket and
 * calling TransferAllCompleted on it.
 */
using ZenvoNor.FileTransfer;
using ZenvoNor.FileTransferService;

namespace ZenvoNor.FileTransferConnector
{
    internal sealed class Completed : OperationContractVoid
    {
        /// <summary>
        /// to identify FileTransfer
        /// </summary>
        private string Ticket { get; set; }

        public Completed(string ticket)
        {
            this.Ticket = ticket;
        }

        protected sealed override void InvokeVoid()
        {
            FileTransferInfo info = null;
            // An unknown ticket is ignored without error, unlike in CancelRequest, so a repeated
            // or late completion call returns normally.
            if (FileTransferInfo.Find(Ticket, out info))
            {
                Logger.Out.Trace1("Ticket[{0}]", Ticket);
                info.TransferAllCompleted();
            }
        }
    }
}

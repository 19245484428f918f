/*
 * Handles a client's cancel call. It looks the ticket up among the active transfers and flags that
 * transfer through CancelRequestFromClient. An unknown ticket throws ArgumentException, which the
 * wrapping OperationContractMethod sends back to the client as a fault.
 */
using ZenvoNor.FileTransfer;
using ZenvoNor.FileTransferService;
using System;

namespace ZenvoNor.FileTransferConnector
{
    internal sealed class CancelRequest : OperationContractVoid
    {
        /// <summary>
        /// to identify FileTransfer
        /// </summary>
        private string Ticket { get; set; }

        public CancelRequest(string ticket)
        {
            this.Ticket = ticket;
        }

        protected sealed override void InvokeVoid()
        {
            FileTransferInfo info = null;
            if (FileTransferInfo.Find(Ticket, out info))
            {
                info.CancelRequestFromClient();
                Logger.Out.Trace1("Ticket[{0}]", Ticket);
            }
            else
            {
                throw new ArgumentException("ticket");
            }
        }
    }
}

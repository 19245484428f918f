/*
 * Lets a client wait for a transfer ticket to appear, polling once per second up to the timeout.
 * It then binds the caller's callback channel to that transfer and returns the transfer's context.
 */
using ZenvoNor.FileTransfer;
using ZenvoNor.FileTransferService;
using System;
using System.ServiceModel;
using System.Threading;

namespace ZenvoNor.FileTransferConnector
{
    internal sealed class WaitForFileTransferContext : OperationContractBase<FileTransferContext>
    {
        /// <summary>
        /// to identify FileTransfer
        /// </summary>
        private string Ticket { get; set; }

        /// <summary>
        /// runtime
        /// </summary>
        private int TimeoutSecond { get; set; }

        public WaitForFileTransferContext(string ticket, int timeoutSecond)
        {
            this.Ticket = ticket;
            this.TimeoutSecond = timeoutSecond;
        }

        public sealed override FileTransferContext Invoke()
        {
            // Set timeout
            var start = DateTime.UtcNow;

            // FileTransfer must exist
            FileTransferInfo info = null;
            // A timeout of zero or less skips the loop and returns null; with a timeout of 3, Find
            // runs at roughly 0, 1 and 2 seconds before giving up.
            while ((DateTime.UtcNow - start).TotalSeconds < TimeoutSecond)
            {
                if (FileTransferInfo.Find(Ticket, out info))
                {
                    break;
                }
                Thread.Sleep(1000);
            }

            // open
            if (info != null)
            {
                // Must run inside a service operation whose contract has an IFileTransferCallback
                // callback; the transfer receives that channel through Assign.
                var callback = OperationContext.Current.GetCallbackChannel<IFileTransferCallback>();
                info.Assign(callback);
                Logger.Out.Trace1("Ticket[{0}] : {1}", Ticket, "OK");
                return info.Context;
            }
            // fail
            else
            {
                Logger.Out.Trace1("Ticket[{0}] : {1}", Ticket, "NG");
                // A ticket that never appears is reported with null, not with a fault.
                return null;
            }
        }
    }
}

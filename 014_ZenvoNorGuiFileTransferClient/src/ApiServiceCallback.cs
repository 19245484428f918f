/*
 * Receives file-transfer notifications from a WCF duplex service and re-raises each one as a .NET
 * event, while letting a caller block until the transfer is ready or cancelled. Every callback
 * first stores the context it receives in currentContext, then raises its event through
 * IgnoreException so a failing handler is only logged. TransferReady and
 * CancelRequestFromRemoteServer set transferReadyEvent, which WaitForReady waits on. Canceled sets
 * canceledEvent, which WaitForCanceled waits on. Neither wait handle is reset in this class, so
 * once one is set, later waits on it return at once.
 */
using System;
using System.ServiceModel;
using System.Threading;
using ZenvoNor.FileTransfer;
using ZenvoNor.Gui.Logger;

namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// With the synchronization context turned off, WCF runs these callbacks on its own threads
    /// rather than the UI thread, so handlers that touch UI must marshal the call themselves.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    sealed class ApiServiceCallback : IApiServiceCallback
    {
        private static readonly ILogger logger = LogManager.Default.GetLogger(typeof(ApiServiceCallback));

        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check even when
        /// nothing has subscribed.
        /// </summary>
        public event EventHandler<FileTransferEventArgs> OnTransferStarted = delegate { };
        public event EventHandler<FileTransferEventArgs> OnProgressChanged = delegate { };
        public event EventHandler<FileTransferEventArgs> OnTransferSuccessed = delegate { };
        public event EventHandler<FileTransferEventArgs> OnTransferFailed = delegate { };
        public event EventHandler<FileTransferEventArgs> OnTransferCompleted = delegate { };
        public event EventHandler<FileTransferEventArgs> OnTransferReady = delegate { };
        public event EventHandler<FileTransferEventArgs> OnCanceled = delegate { };
        public event EventHandler<FileTransferEventArgs> OnCancelRequestFromRemoteServer = delegate { };

        private ManualResetEventSlim transferReadyEvent;
        private ManualResetEventSlim canceledEvent;

        /// <summary>
        /// Holds the last context seen from any callback. WaitForReady returns this, so a later
        /// callback that arrives before the read replaces it.
        /// </summary>
        private FileTransferContext currentContext;

        /// <summary>
        /// Set only by CancelRequestFromRemoteServer and never cleared here, so once it is true
        /// every later WaitForReady call throws.
        /// </summary>
        public bool RequestedCancelFromRemoteServer { get; private set; }

        public ApiServiceCallback()
            : base()
        {
            transferReadyEvent = new ManualResetEventSlim();
            canceledEvent = new ManualResetEventSlim();
        }

        public void TransferStarted(FileTransferFragment fragment, FileTransferContext context)
        {
            this.currentContext = context;
            IgnoreException(() => { OnTransferStarted(this, new FileTransferEventArgs() { Fragment = fragment, Context = context }); });
        }

        public void ProgressChanged(FileTransferFragment fragment, FileTransferContext context)
        {
            this.currentContext = context;
            IgnoreException(() => { OnProgressChanged(this, new FileTransferEventArgs() { Fragment = fragment, Context = context }); });
        }

        public void TransferSuccessed(FileTransferFragment fragment, FileTransferContext context)
        {
            this.currentContext = context;
            IgnoreException(() => { OnTransferSuccessed(this, new FileTransferEventArgs() { Fragment = fragment, Context = context }); });
        }

        public void TransferFailed(FileTransferFragment fragment, FileTransferContext context)
        {
            this.currentContext = context;
            IgnoreException(() => { OnTransferFailed(this, new FileTransferEventArgs() { Fragment = fragment, Context = context }); });
        }

        public void TransferCompleted(FileTransferFragment fragment, FileTransferContext context)
        {
            this.currentContext = context;
            IgnoreException(() => { OnTransferCompleted(this, new FileTransferEventArgs() { Fragment = fragment, Context = context }); });
        }

        public void TransferReady(FileTransferContext context)
        {
            logger.Info("Ticket={0} JobID={1}", context.Id, context.JobId);

            this.currentContext = context;
            IgnoreException(() => { OnTransferReady(this, new FileTransferEventArgs() { Fragment = null, Context = context }); });
            // Set after the handler has run, so subscribers see the ready state before a waiting
            // caller resumes. It is set even if the handler threw, because IgnoreException
            // swallows the error.
            transferReadyEvent.Set();
        }

        public void Canceled(FileTransferContext context)
        {
            logger.Info("Ticket={0} JobID={1}", context.Id, context.JobId);

            this.currentContext = context;
            IgnoreException(() => { OnCanceled(this, new FileTransferEventArgs() { Fragment = null, Context = context }); });
            canceledEvent.Set();
        }

        public void CancelRequestFromRemoteServer(FileTransferContext context)
        {
            logger.Info("Ticket={0} JobID={1}", context.Id, context.JobId);

            // The flag is raised before the wait handle is set, so a waiter woken below finds it
            // already true.
            this.RequestedCancelFromRemoteServer = true;
            this.currentContext = context;
            IgnoreException(() => { OnCancelRequestFromRemoteServer(this, new FileTransferEventArgs() { Fragment = null, Context = context }); });
            // Wakes a caller already blocked in WaitForReady so it reports the server cancel.
            transferReadyEvent.Set();
        }

        /// <summary>
        /// Returns the ready context, returns null on timeout, or throws if the server asked to
        /// cancel. The cancel flag is checked both before and after waiting. For example,
        /// timeoutSecond 30 waits up to 30000 ms, and 0 only checks the current state without
        /// blocking.
        /// </summary>
        public FileTransferContext WaitForReady(int timeoutSecond)
        {
            if (this.RequestedCancelFromRemoteServer)
            {
                throw new Exception(Properties.Resources.Msg_Cancel_From_Server);
            }

            if (transferReadyEvent.Wait(timeoutSecond * 1000))
            {
                if (this.RequestedCancelFromRemoteServer)
                {
                    throw new Exception(Properties.Resources.Msg_Cancel_From_Server);
                }
                return currentContext;
            }
            else
            {
                return null;
            }
        }

        public bool WaitForCanceled(int timeoutSecond)
        {
            return canceledEvent.Wait(timeoutSecond * 1000);
        }

        /// <summary>
        /// Logs and swallows any exception from a handler, so it never propagates back into the
        /// service call and the Set that follows still runs.
        /// </summary>
        private void IgnoreException(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                logger.Exception(e, "{0}", "Callback Failed.");
            }
        }

    }
}

/*
 * Waits until the callback reports that the transfer is ready and stores the returned context in
 * the session. Each poll passes 5 to the callback. The loop stops on a non-null result or throws
 * on cancellation.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    using ConsoleBase.Tools;
    using FileTransfer = ZenvoNor.FileTransfer;

    internal sealed class WaitForReadeyCommand : AsyncCommand {
        ISession Session { get; set; }
        public WaitForReadeyCommand(ISession session)
            : base(true) {
            Assertion.CheckNull(session, "session");
            Assertion.CheckNull(session.ApiService, "session.ApiService");
            this.Session = session;
        }

        protected sealed override void ExecuteImpl(object parameter) {
            FileTransfer.FileTransferContext context = null;
            while (context == null) {
                // Checking cancellation before each wait keeps the loop interruptible even if the
                // callback keeps returning null.
                this.ThrowIfCancellationRequested();
                context = this.Session.Callback.WaitForReady(5);
            }
            this.Session.Update(context);
        }
        public sealed override bool CanExecute(object parameter) { return true; }
    }
}

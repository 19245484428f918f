/*
 * Waits for the service to deliver a file transfer context and stores it in the session. Each poll
 * passes 5 to the service. The loop stops on a non-null result or throws on cancellation.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    using ConsoleBase.Tools;
    using FileTransfer = ZenvoNor.FileTransfer;

    internal sealed class GetContextCommand : AsyncCommand {
        ISession Session { get; set; }

        public GetContextCommand(ISession session)
            : base(true) {
            Assertion.CheckNull(session, "session");
            Assertion.CheckNull(session.ApiService, "session.ApiService");
            this.Session = session;
        }

        protected sealed override void ExecuteImpl(object parameter) {
            FileTransfer.FileTransferContext context = null;
            while (context == null) {
                // Checking cancellation before each wait keeps the loop interruptible even if the
                // service keeps returning null.
                this.ThrowIfCancellationRequested();
                context = this.Session.ApiService.WaitForFileTransferContext(5);
            }
            this.Session.Update(context);
        }
        public sealed override bool CanExecute(object parameter) { return true; }
    }
}

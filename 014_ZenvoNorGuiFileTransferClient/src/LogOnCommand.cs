/*
 * Opens a session with credentials. It creates a service and callback pair from the ticket, the
 * endpoint and the credential info, then hands both to the session. The constructor checks and
 * stores the inputs. The command is enabled only when an account name and a password are present.
 * A cancel request is honoured only after the open has completed.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    using ConsoleBase.Tools;
    using FileTransfer = ZenvoNor.FileTransfer;

    internal sealed class LogOnCommand<serviceT, callbackT> : AsyncCommand
            where serviceT : IApiService, new()
            where callbackT : IApiServiceCallback, new() {

        string Ticket { get; set; }
        IEndpoint Endpoint { get; set; }
        ICredentialInfo CredentialInfo { get; set; }
        ISession Session { get; set; }

        public LogOnCommand(string ticket, IEndpoint endpoint, ICredentialInfo credentialInfo, ISession session)
            : base(true) {
            Assertion.CheckNull(ticket, "ticket");
            Assertion.CheckNull(endpoint, "endpoint");
            Assertion.CheckNull(endpoint.RemoteHostOrIp, "endpoint.RemoteHostOrIp");
            Assertion.CheckNull(credentialInfo, "credentialInfo");
            Assertion.CheckNull(session, "connection");
            Assertion.CheckNotNull(session.ApiService, "connection.ApiService");
            Assertion.CheckNotNull(session.Callback, "connection.Callback");
            this.Ticket = ticket;
            this.CredentialInfo = credentialInfo;
            this.Endpoint = endpoint;
            this.Session = session;
        }
        protected sealed override void ExecuteImpl(object parameter) {
            IApiServiceCallback callback = null;
            // This is the same flow as in ConnectCommand, except that the credential info is also
            // passed to the factory.
            var service = ServiceFactory.Create<serviceT, callbackT>(this.Ticket, this.Endpoint, this.CredentialInfo, out callback);

            this.Session.Open(service, callback);
            // Cancellation is observed only after the session has been opened.
            base.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// The command is enabled only when the account name is not blank and the password is
        /// non-null with at least one character. Both values are re-read on every call.
        /// </summary>
        public sealed override bool CanExecute(object parameter) {
            return !string.IsNullOrWhiteSpace(this.CredentialInfo.AccountName) &&
                   this.CredentialInfo.Password != null && this.CredentialInfo.Password.Length > 0;
        }
    }
}

/*
 * Opens a session by creating a service and callback pair for the given ticket and endpoint. The
 * command stores its inputs after checking them in the constructor. When it runs, it builds the
 * service through the factory and hands both objects to the session. It honours a cancel request
 * only after the open has completed.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    using ConsoleBase.Tools;

    internal sealed class ConnectCommand<serviceT, callbackT> : AsyncCommand
            where serviceT : IApiService, new()
            where callbackT : IApiServiceCallback, new() {
        string Ticket { get; set; }
        IEndpoint Endpoint { get; set; }
        ISession Session { get; set; }

        public ConnectCommand(string ticket, IEndpoint endpoint, ISession session)
            : base(true) {
            Assertion.CheckNull(ticket, "ticket");
            Assertion.CheckNull(endpoint, "endpoint");
            Assertion.CheckNull(endpoint.RemoteHostOrIp, "endpoint.RemoteHostOrIp");
            Assertion.CheckNull(session, "connection");
            Assertion.CheckNotNull(session.ApiService, "connection.ApiService");
            Assertion.CheckNotNull(session.Callback, "connection.Callback");
            this.Ticket = ticket;
            this.Endpoint = endpoint;
            this.Session = session;
        }
        protected sealed override void ExecuteImpl(object parameter) {
            IApiServiceCallback callback = null;
            // The factory returns the service and fills in the matching callback through the out
            // parameter. The session needs both objects to open.
            var service = ServiceFactory.Create<serviceT, callbackT>(this.Ticket, this.Endpoint, out callback);

            this.Session.Open(service, callback);
            // The cancel check comes after Open, so an open that has already started always runs
            // to completion before the cancellation is raised.
            base.ThrowIfCancellationRequested();
        }
        public sealed override bool CanExecute(object parameter) { return true; }
    }
}

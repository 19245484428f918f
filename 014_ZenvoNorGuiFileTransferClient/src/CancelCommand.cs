/*
 * Cancels a running asynchronous command when the user chooses to. If a session with a service is
 * supplied, it first asks the remote service to cancel, and then it cancels the target command
 * locally.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    using System;

    using ZenvoNor.Gui.ConsoleBase.Tools;

    internal sealed class CancelCommand : AsyncCommand {
        AsyncCommand Target { get; set; }
        ISession Session { get; set; }

        public CancelCommand(AsyncCommand target, ISession session = null)
            : base(true) {
            Assertion.CheckNull(target, "target");
            this.Target = target;
            this.Session = session;
        }
        /// <summary>
        /// Any exception from the remote cancel request is swallowed, so the local cancel of the
        /// target still runs even if the service call fails.
        /// </summary>
        protected sealed override void ExecuteImpl(Object parameter) {
            if (this.Session != null && this.Session.ApiService != null)
                try { this.Session.ApiService.CancelRequest(); } catch { }
            this.Target.Cancel();
        }
        /// <summary>
        /// The button is enabled only while the target reports itself as cancelable.
        /// </summary>
        public sealed override Boolean CanExecute(Object parameter) {
            return this.Target.Cancelable;
        }
    }
}

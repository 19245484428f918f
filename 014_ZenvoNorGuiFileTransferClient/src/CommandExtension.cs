/*
 * Fluent helpers that attach event handlers to commands and return the same command instance.
 * Callers can chain them to describe a command's behaviour. That behaviour includes confirming
 * before it starts, showing message boxes, moving the state manager to a next state, and finishing
 * or closing the session when the command fails or is cancelled. Because each helper returns the
 * object it was given, a cast of the result back to the concrete command type succeeds.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;

    using ConsoleBase.Tools;
    using ZenvoNor.Gui.Models;

    internal static class CommandExtension {

        /// <summary>
        /// The state change is posted through the event's dispatcher rather than being run directly
        /// inside the success handler.
        /// </summary>
        public static ObservableCommand NextOnSuccessed<T>(this ObservableCommand self, IStateManager manager)
                where T : IState, new() {
            self.OnSuccessed += (o, e) => {
                e.Dispatcher.Do(() => {
                    manager.UpdateNext<T>();
                });
            };
            return self;
        }

        /// <summary>
        /// The state moves to T only for failures whose exception satisfies the predicate; any
        /// other failure leaves the state unchanged.
        /// </summary>
        public static ObservableCommand NextOnFailed<T>(this ObservableCommand self, IStateManager manager, Func<Exception, bool> predicate)
                where T : IState, new() {
            self.OnFailed += (o, e) => {
                if (predicate(e.Exception))
                    e.Dispatcher.Do(() => {
                        manager.UpdateNext<T>();
                    });
            };
            return self;
        }

        /// <summary>
        /// The predicate is evaluated when the command starts. If it returns true and the user
        /// picks anything other than OK, a CancelCommandException stops the command before it runs.
        /// </summary>
        public static ObservableCommand Confirm(this ObservableCommand self, string title, string message, Func<bool> predicate) {
            self.OnStarting += (o, e) => {
                if (predicate()) {
                    var result = MessageBox.Show(message, title, MessageBoxButton.OKCancel);
                    if (result != MessageBoxResult.OK)
                        throw new CancelCommandException();
                }
            };
            return self;
        }

        public static ObservableCommand Confirm(this ObservableCommand self, string title, string message) {
            return self.Confirm(title, message, () => true);
        }

        public static ObservableCommand ShowMessageIfSuucess(this ObservableCommand self, string message) {
            self.OnSuccessed += (o, e) => {
                MessageBox.Show(message);
            };
            return self;
        }

        /// <summary>
        /// The optional actions run immediately before and after the error message box, and each is
        /// skipped when it is null.
        /// </summary>
        public static ObservableCommand ShowMessageIfFailed(this ObservableCommand self, string caption, Action before = null, Action after = null) {
            self.OnFailed += (o, e) => {
                if (before != null) before();
                MessageBox.Show(e.Exception.Message, caption);
                if (after != null) after();
            };
            return self;
        }

        public static AsyncCommand ShowMessageIfCanceled(this AsyncCommand self, string message) {
            self.OnCanceled += (o, e) => {
                MessageBox.Show(message);
            };
            return self;
        }

        public static ObservableCommand ShowMessageIfCompleted(this ObservableCommand self, string message) {
            self.OnCompleted += (o, e) => {
                MessageBox.Show(message);
            };
            return self;
        }

        /// <summary>
        /// On failure, the remote request is cancelled first, with any error ignored, and then the
        /// service is marked completed. On a cancel, only the completion step runs.
        /// </summary>
        public static AsyncCommand CompletedOnNotSuccessed(this AsyncCommand self, ISession session) {
            self.OnFailed += (o, e) => {
                try { session.ApiService.CancelRequest(); } catch { }
                session.ApiService.Completed();
            };
            self.OnCanceled += (o, e) => {
                session.ApiService.Completed();
            };
            return self;
        }

        /// <summary>
        /// The session is closed on both failure and cancellation, but not on success.
        /// </summary>
        public static AsyncCommand CloseSessionOnNotSuccessed(this AsyncCommand self, ISession session) {
            self.OnFailed += (o, e) => {
                session.Close();
            };
            self.OnCanceled += (o, e) => {
                session.Close();
            };
            return self;
        }
    }
}

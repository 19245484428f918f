/*
 * Base for commands that report each run through a fixed set of events and expose CanExecute,
 * Execute and CanExecuteChanged. Subclasses call the Raise methods, which build CommandEventArgs
 * with this command as Source, and wrap handler calls in IgnoreExceptionWithEvent so a failing
 * handler becomes an OnCallbackFailed event instead of breaking the run. Each event starts with an
 * empty handler, so it is never null and the null checks in RaiseEvent pass even without
 * subscribers.
 */
using System;
using System.Windows.Input;

namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    public abstract class ObservableCommand : IObservableCommand
    {
        /****************
         * define event.
         */

        /// <summary>実行 開始時に発生するイベント.</summary>
        public event EventHandler<CommandEventArgs> OnStarting = (o, a) => { };
        /// <summary>実行 開始後に発生するイベント.</summary>
        public event EventHandler<CommandEventArgs> OnStarted = (o, a) => { };
        /// <summary>実行 成功後に発生するイベント.</summary>
        public event EventHandler<CommandEventArgs> OnSuccessed = (o, a) => { };
        /// <summary>実行 失敗後に発生するイベント.</summary>
        public event EventHandler<CommandErrorEventArgs> OnFailed = (o, a) => { };
        /// <summary>実行 完了後に発生するイベント.</summary>
        public event EventHandler<CommandEventArgs> OnCompleted = (o, a) => { };
        /// <summary>OnStarting以外のハンドラ内で発生した例外を検知した場合に発生するイベント.</summary>
        public event EventHandler<CommandErrorEventArgs> OnCallbackFailed = (o, a) => { };

        /****************
         * raise event.
         */
        protected void RaiseOnStarting(object parameter)
        {
            RaiseEvent(OnStarting, parameter);
        }

        protected void RaiseOnStarted(object parameter)
        {
            RaiseEvent(OnStarted, parameter);
        }

        protected void RaiseOnSuccessed(object parameter)
        {
            RaiseEvent(OnSuccessed, parameter);
        }

        protected void RaiseOnFailed(object parameter, Exception e)
        {
            RaiseEvent(OnFailed, parameter, e);
        }

        protected void RaiseOnCompleted(object parameter)
        {
            RaiseEvent(OnCompleted, parameter);
        }

        protected void RaiseOnCallbackFailed(object parameter, Exception e)
        {
            RaiseEvent(OnCallbackFailed, parameter, e);
        }

        protected void RaiseEvent(EventHandler<CommandEventArgs> evt, object parameter)
        {
            Assertion.CheckNull(evt, "evt");

            // Handlers run synchronously on the raising thread; an exception from any handler
            // propagates to the Raise caller.
            evt.Invoke(this, new CommandEventArgs() { Source = this, Parameter = parameter, });
        }

        protected void RaiseEvent(EventHandler<CommandErrorEventArgs> evt, object parameter, Exception e)
        {
            Assertion.CheckNull(evt, "evt");
            // The exception is required; a null one throws ArgumentNullException before any
            // handler runs.
            Assertion.CheckNull(e, "e");

            evt.Invoke(this, new CommandErrorEventArgs() { Source = this, Parameter = parameter, Exception = e, });
        }

        protected void IgnoreExceptionWithEvent(Action action)
        {
            Assertion.CheckNull(action, "action");

            try
            {
                action();
            }
            catch (Exception e)
            {
                // The failure is reported with a null parameter; with a SyncDispatcher it runs
                // inline, so an exception thrown by an OnCallbackFailed handler escapes this
                // method.
                Dispatcher.Create(this).Do(() => RaiseOnCallbackFailed(null, e));
            }
        }

        /****
         * abstract method of ICommand impl.
         */
        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);

        /****
         * forward wpf RequerySuggested Event of CommandManager.
         */
        public event EventHandler CanExecuteChanged
        {
            // Subscribers go to CommandManager.RequerySuggested, so they fire whenever WPF
            // suggests requerying, not when this command's own state changes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}

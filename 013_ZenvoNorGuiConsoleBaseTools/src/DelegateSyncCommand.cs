/*
 * Runs a command body on the calling thread with the same lifecycle events as AsyncCommand:
 * OnStarting, OnStarted, then OnSuccessed or OnFailed, and always OnCompleted. DelegateSyncCommand
 * supplies the body and the CanExecute check through subscribable delegates.
 */
using System;

namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    public abstract class SyncCommand : ObservableCommand
    {
        public sealed override void Execute(object parameter)
        {
            // A CancelCommandException from an OnStarting handler stops execution silently; other
            // exceptions reach the caller.
            try { RaiseOnStarting(parameter); } catch (CancelCommandException) { return; }

            IgnoreExceptionWithEvent(() => RaiseOnStarted(parameter));

            // Failures of the body are not rethrown: they are reported through OnFailed, and the
            // finally still raises OnCompleted.
            try { ExecuteImpl(parameter); }
            catch (Exception e)
            {
                try { IgnoreExceptionWithEvent(() => RaiseOnFailed(parameter, e)); }
                finally { IgnoreExceptionWithEvent(() => RaiseOnCompleted(parameter)); }
                return;
            }

            try { IgnoreExceptionWithEvent(() => RaiseOnSuccessed(parameter)); }
            finally { IgnoreExceptionWithEvent(() => RaiseOnCompleted(parameter)); }
        }

        protected abstract void ExecuteImpl(object parameter);
    }

    public sealed class DelegateSyncCommand : SyncCommand
    {
        /****************
         * define event.
         */

        /// <summary>Delegate コマンドの CanExecute メソッド実行時に発生するイベント.</summary>
        public event Func<object, bool> OnCanExecute = (o) => true;

        /// <summary>Delegate コマンドの Execute メソッド実行時に発生するイベント.</summary>
        public event Action<object> OnExecute = (o) => { };

        public override bool CanExecute(object parameter)
        {
            return OnCanExecute(parameter);
        }

        protected override void ExecuteImpl(object parameter)
        {
            OnExecute(parameter);
        }
    }
}

/*
 * An AsyncCommand whose availability check and body are supplied by subscribing to OnCanExecute
 * and OnExecute.
 */
using System;

namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    public sealed class DelegateAsyncCommand : AsyncCommand
    {
        /****************
         * define event.
         */

        /// <summary>Delegate コマンドの CanExecute メソッド実行時に発生するイベント.</summary>
        public event Func<object, bool> OnCanExecute = (o) => true;

        /// <summary>Delegate コマンドの Execute メソッド実行時に発生するイベント.</summary>
        public event Action<object> OnExecute = (o) => { };

        public DelegateAsyncCommand(bool cancelable = true) : base(cancelable) { }

        public override bool CanExecute(object parameter)
        {
            // With several handlers subscribed, the multicast delegate returns only the last one's
            // result; the initial handler returns true.
            return OnCanExecute(parameter);
        }

        protected override void ExecuteImpl(object parameter)
        {
            // Runs inside the Task that AsyncCommand.Execute builds and starts.
            OnExecute(parameter);
        }
    }
}

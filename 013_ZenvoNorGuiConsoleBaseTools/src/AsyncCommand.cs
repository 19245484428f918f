/*
 * Runs a command body as a Task and reports the outcome through the lifecycle events of
 * ObservableCommand. Execute wraps ExecuteImpl in a new Task, attaches continuations for success,
 * fault, cancellation and completion, raises OnStarting, starts the task, then raises OnStarted.
 * One CancellationTokenSource from the constructor serves every Execute, Cancel, Wait and
 * IsRequestedCancel call on the instance.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    public abstract class AsyncCommand : ObservableCommand
    {
        /// <summary>
        /// Task of the latest Execute call; null until Execute runs, so Wait throws
        /// ArgumentNullException before then.
        /// </summary>
        Task task;
        /// <summary>
        /// Assigned only in the constructor, so after Cancel its token stays canceled for later
        /// Execute and Wait calls too.
        /// </summary>
        CancellationTokenSource ticket;

        /****************
         * define event.
         */

        /// <summary>Command オブジェクトの Cancel メソッド呼び出し時に発生するイベント.</summary>
        public event EventHandler<CommandEventArgs> OnReceiveCancelRequest = (o, a) => { };
        /// <summary>キャンセル後に発生するイベント.</summary>
        public event EventHandler<CommandEventArgs> OnCanceled = (o, a) => { };

        /****************
         * define property.
         */
        /// <summary>非同期コマンド発火直前の UI 実行コンテキスト.</summary>
        public SynchronizationContext UiThread { get; private set; }

        /// <summary>非同期コマンドのキャンセルが要求されているかどうか.</summary>
        public bool IsRequestedCancel { get { return ticket.IsCancellationRequested; } }

        /// <summary>非同期コマンドがキャンセル対応かどうか.</summary>
        public bool Cancelable { get; protected set; }

        public AsyncCommand(bool cancelable = true)
        {
            this.ticket = new CancellationTokenSource();
            // Null when the constructing thread has no synchronization context; Dispatcher.Create
            // then falls back to a SyncDispatcher.
            this.UiThread = SynchronizationContext.Current;

            this.Cancelable = cancelable;
        }

        public void Cancel()
        {
            // A non-cancelable command ignores the request: no token change and no
            // OnReceiveCancelRequest.
            if (Cancelable)
            {
                ticket.Cancel();
                RaiseOnReceiveCancelRequest();
            }
        }

        public void ThrowIfCancellationRequested()
        {
            ticket.Token.ThrowIfCancellationRequested();
        }

        public void Wait()
        {
            Wait(-1);
        }

        public void Wait(int timeoutSecond)
        {
            Assertion.CheckNull(this.task, "task");

            try
            {
                // Negative means wait without limit; otherwise seconds become milliseconds, e.g. 5
                // gives 5000. Cancellation, faults and timeouts all end silently.
                if (timeoutSecond < 0)
                {
                    this.task.Wait(this.ticket.Token);
                }
                else
                {
                    this.task.Wait(timeoutSecond * 1000, this.ticket.Token);
                }
            }
            catch { }
        }

        public sealed override void Execute(object parameter)
        {
            this.task = new Task(ExecuteImpl, parameter, this.ticket.Token);
            // One of the three outcome continuations runs, and the None continuation runs whatever
            // the outcome to raise OnCompleted.
            this.task.ContinueWith(SuccessProcess, TaskContinuationOptions.OnlyOnRanToCompletion);
            this.task.ContinueWith(FailedProcess, TaskContinuationOptions.OnlyOnFaulted);
            this.task.ContinueWith(CancelProcess, TaskContinuationOptions.OnlyOnCanceled);
            this.task.ContinueWith(CompleteProcess, TaskContinuationOptions.None);

            // An OnStarting handler can throw CancelCommandException to abort before the task
            // starts; no further events follow, and other exceptions reach the caller.
            try { RaiseOnStarting(parameter); } catch (CancelCommandException) { return; }
            // Start throws InvalidOperationException when the task cannot be scheduled, e.g. its
            // token was already canceled; OnCanceled is raised and the exception rethrown.
            try { this.task.Start(); } catch (InvalidOperationException) { CancelProcess(this.task); throw; }

            IgnoreExceptionWithEvent(() => RaiseOnStarted(parameter));
        }

        protected abstract void ExecuteImpl(object parameter);

        void SuccessProcess(Task beforeTask)
        {
            IgnoreException(() =>
            {
                Assertion.CheckNull(beforeTask, "beforeTask");

                IgnoreExceptionWithEvent(() => RaiseOnSuccessed(beforeTask.AsyncState));
            });
        }

        void FailedProcess(Task beforeTask)
        {
            IgnoreException(() =>
            {
                Assertion.CheckNull(beforeTask, "beforeTask");
                Assertion.CheckNull(beforeTask.Exception, "beforeTask.Exception");

                // Flatten unwraps nested AggregateExceptions so OnFailed gets the first underlying
                // exception, not the wrapper.
                IgnoreExceptionWithEvent(() => RaiseOnFailed(beforeTask.AsyncState, beforeTask.Exception.Flatten().InnerException));
            });
        }

        void CancelProcess(Task beforeTask)
        {
            IgnoreException(() =>
            {
                Assertion.CheckNull(beforeTask, "beforeTask");

                IgnoreExceptionWithEvent(() => RaiseOnCanceled(beforeTask.AsyncState));
            });
        }

        void CompleteProcess(Task beforeTask)
        {
            IgnoreException(() =>
            {
                Assertion.CheckNull(beforeTask, "beforeTask");

                IgnoreExceptionWithEvent(() => RaiseOnCompleted(beforeTask.AsyncState));
            });
        }

        void RaiseOnReceiveCancelRequest()
        {
            RaiseEvent(OnReceiveCancelRequest, null);
        }

        protected void RaiseOnCanceled(object parameter)
        {
            RaiseEvent(OnCanceled, parameter);
        }

        void IgnoreException(Action action)
        {
            try { action(); }
            catch { }
        }
    }
}

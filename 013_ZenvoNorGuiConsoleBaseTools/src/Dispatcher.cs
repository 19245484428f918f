/*
 * Chooses how event handlers run follow-up work for a command. Create returns an AsyncDispatcher
 * only for an AsyncCommand that captured a synchronization context, and a SyncDispatcher
 * otherwise.
 */
using System;
using System.Threading;

namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    public abstract class Dispatcher
    {
        public IObservableCommand Command { get; private set; }

        protected Dispatcher(IObservableCommand command)
        {
            Assertion.CheckNull(command, "command");
            Command = command;
        }

        public abstract void Do(Action action);

        public static Dispatcher Create(IObservableCommand command)
        {
            var asyncCommand = command as AsyncCommand;
            // Any non-AsyncCommand, or an AsyncCommand built on a thread without a context, gets
            // the inline dispatcher.
            if (asyncCommand == null || asyncCommand.UiThread == null)
            {
                return new SyncDispatcher(command);
            }

            return new AsyncDispatcher(asyncCommand);
        }
    }

    /// <summary>UI 実行コンテキストのある Dispatcher.</summary>
    public class AsyncDispatcher : Dispatcher
    {
        internal AsyncDispatcher(AsyncCommand command) : base(command)
        {
            Assertion.CheckNull(command.UiThread, "command.UiThread");
        }

        public sealed override void Do(Action action)
        {
            Assertion.CheckNull(action, "action");

            /*
             * Execute on UI thread of caller.
             */
            var context = (Command as AsyncCommand).UiThread;
            // Already on the captured context, the action runs inline at once; elsewhere Post
            // queues it there and returns without waiting, so exceptions surface on that context
            // instead of the caller.
            if (ReferenceEquals(context, SynchronizationContext.Current))
            {
                action();
                return;
            }

            context.Post((object state) => action(), null);
        }
    }

    /// <summary>UI 実行コンテキストのない Dispatcher.</summary>
    public class SyncDispatcher : Dispatcher
    {
        internal SyncDispatcher(IObservableCommand command) : base(command) { }

        public sealed override void Do(Action action)
        {
            Assertion.CheckNull(action, "action");
            // Runs inline on whatever thread calls Do.
            action();
        }
    }
}

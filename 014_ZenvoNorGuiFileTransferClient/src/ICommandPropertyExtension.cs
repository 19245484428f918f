/*
 * Fluent helpers that set up a command button as Close or Cancel, and hook command events that
 * switch the button later. Each one returns the same property so calls can be chained. Every call
 * adds another event handler, so calling the same helper twice runs its action twice.
 */
using System;
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    static class ICommandPropertyExtension
    {
        public static ICommandProperty Close(this ICommandProperty self)
        {
            self.Name.Value = Properties.Resources.Button_Close;
            self.IsEnabled.Value = true;
            self.Command.Value = CommandUtility.Close();
            return self;
        }
        public static ICommandProperty CloseOnSuccessed(this ICommandProperty self, IObservableCommand command)
        {
            command.OnSuccessed += (o, e) => { self.Close(); };
            return self;
        }
        public static ICommandProperty CloseOnFailed(this ICommandProperty self, IObservableCommand command)
        {
            // The default predicate accepts every exception, so any failure closes the button.
            return self.CloseOnFailed(command, e => true);
        }
        public static ICommandProperty CloseOnFailed(this ICommandProperty self, IObservableCommand command, Func<Exception, bool> predicate)
        {
            command.OnFailed += (o, e) => { if (predicate(e.Exception)) { self.Close(); } };
            return self;
        }
        public static ICommandProperty CloseOnCanceled(this ICommandProperty self, AsyncCommand command)
        {
            command.OnCanceled += (o, e) => { self.Close(); };
            return self;
        }

        /// <summary>
        /// Replaces the button's command with a cancel command for target. The button is then
        /// disabled once that new command starts, but only if it is an AsyncCommand.
        /// </summary>
        public static ICommandProperty Cancel(this ICommandProperty self, string msg, AsyncCommand target, ISession session = null)
        {
            self.Name.Value = Properties.Resources.Button_Cancel;
            self.IsEnabled.Value = true;
            self.Command.Value = CommandUtility.Cancel(msg, target, session);

            self.DisableOnStarted();

            return self;
        }
        public static ICommandProperty CancelOnStarted(this ICommandProperty self, string msg, AsyncCommand command, ISession session = null)
        {
            // Turns this button into a Cancel button at the moment the command starts.
            command.OnStarted += (o, e) => { self.Cancel(msg, command, session); };
            return self;
        }
        public static ICommandProperty EnableOnFailed(this ICommandProperty self)
        {
            // Only an AsyncCommand gets the handler; for any other command the property is
            // returned unchanged.
            var ac = self.Command.Value as AsyncCommand;
            if (ac == null)
            {
                return self;
            }

            ac.OnFailed += (o, e) => { self.IsEnabled.Value = true; };
            return self;
        }
        public static ICommandProperty DisableOnStarted(this ICommandProperty self)
        {
            // Enables the button now; the handler below disables it when the async command starts.
            self.IsEnabled.Value = true;

            var ac = self.Command.Value as AsyncCommand;
            if (ac == null)
            {
                return self;
            }

            ac.OnStarted += (o, e) => { self.IsEnabled.Value = false; };
            return self;
        }
    }
}

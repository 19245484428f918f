/*
 * Extends ICommand with events around a run: starting, started, success, failure, completion and
 * callback failure. Both failure events carry error arguments instead of plain command arguments.
 */
namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    using System;
    using System.Windows.Input;

    public interface IObservableCommand : ICommand
    {
        event EventHandler<CommandEventArgs> OnStarting;
        event EventHandler<CommandEventArgs> OnStarted;
        event EventHandler<CommandEventArgs> OnSuccessed;
        event EventHandler<CommandErrorEventArgs> OnFailed;
        event EventHandler<CommandEventArgs> OnCompleted;
        event EventHandler<CommandErrorEventArgs> OnCallbackFailed;
    }
}

/*
 * Describes a named command entry whose name, command and enabled flag are observable properties,
 * plus an execute check.
 */
namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    public interface ICommandProperty
    {
        NotifyProperty<string> Name {
            get;
        }
        NotifyProperty<IObservableCommand> Command {
            get;
        }
        NotifyProperty<bool> IsEnabled {
            get;
        }

        bool CanExecute(object o);
    }
}

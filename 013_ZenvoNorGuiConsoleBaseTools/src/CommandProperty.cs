/*
 * Groups a display name, a command and an enabled flag as change-notifying properties.
 */
namespace ZenvoNor.Gui.ConsoleBase.Tools
{
    public class CommandProperty : ICommandProperty
    {
        public NotifyProperty<string> Name { get; private set; }

        public NotifyProperty<IObservableCommand> Command { get; private set; }

        public NotifyProperty<bool> IsEnabled { get; private set; }

        public CommandProperty()
        {
            // Assigns each of the three properties a new NotifyProperty<T> via reflection; before
            // this they are null.
            NotifyProperty.SetNewInstance(this);
        }
        
        /**
         * コマンド発火可能かどうかのチェックメソッド.
         * 「IsEnabled プロパティが true の場合のみ発火可能」の条件を追加.
         */
        public bool CanExecute(object o)
        {
            // The && short-circuits, so a disabled entry never consults the command.
            return IsEnabled.Value && Command.Value.CanExecute(o);
        }
    }
}

/*
 * Pairs a DirectoryInfo with an enabled command labelled with the select-button text, and hands
 * that same DirectoryInfo instance to its DirectorySelectCommand.
 */
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    class DirectorySelect
    {
        public DirectoryInfo Info { get; private set; }
        public CommandProperty Command { get; private set; }

        public DirectorySelect(DirectoryInfo info)
        {
            Info = info;

            Command = new CommandProperty();
            Command.Command.Value = new DirectorySelectCommand(info);
            Command.IsEnabled.Value = true;
            Command.Name.Value = Properties.Resources.Button_Select;
        }
    }
}

/*
 * Pairs one file's info with an enabled button whose command is a FileSelectCommand for that same
 * file, so it can be shown as one row of the transfer list.
 */
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    class FileSelect
    {
        public FileInfo Info { get; private set; }

        public CommandProperty Command { get; private set; }

        public FileSelect(FileInfo info)
        {
            Info = info;

            Command = new CommandProperty();
            Command.Command.Value = new FileSelectCommand(info);
            Command.IsEnabled.Value = true;
            Command.Name.Value = Properties.Resources.Button_Select;
        }
    }
}

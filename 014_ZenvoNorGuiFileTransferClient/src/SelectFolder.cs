/*
 * Lets the user choose the download destination folder, starting from the session context's base
 * path. The folder is stored as the working directory so MainWindow can refresh remote host info
 * from it, both when its path changes and after the command succeeds. The download command can run
 * only while the folder exists and confirms through CheckDirectory. On success it moves to
 * WaitForReadey; otherwise it passes the session to CompletedOnNotSuccessed.
 */
using System.Windows;
using System.Windows.Controls;
using System.IO;
using ZenvoNor.Gui.FileTransferClient.Properties;
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    internal sealed class SelectFolder : StateBase
    {
        internal DelegateAsyncCommand Command { get; set; }

        private DirectoryInfo folder;
        protected override void InitializeImpl()
        {
            base.InitializeImpl();
            Command = new DelegateAsyncCommand(true);
            // The lambda reads folder when it is evaluated, so assigning folder below still takes
            // effect.
            Command.OnCanExecute += (o) => Directory.Exists(folder.FullPath);

            var context = ArgumentContainer.Arguments.Session.Context;
            folder = new DirectoryInfo(context.DirectoryContents.BaseFullPath);
        }

        public override void SetupMain()
        {
            ArgumentContainer.Arguments.WorkingDirecotry = folder;
            var data = new DirectorySelect(folder);
            data.Info.FullPathProperty.PropertyChanged += (o, e) =>
            {
                ArgumentContainer.UpdateRemoteHostInfo();
            };

            var control = new SelectingDirectoryPath();
            control.DataContext = data;
            Main.Value = control;
        }

        public sealed override void SetupApplyCommand()
        {
            ApplyCommand.Name.Value = Properties.Resources.Button_Download;
            ApplyCommand.Command.Value = Command;
            ApplyCommand.DisableOnStarted();

            Command.Confirm(Properties.Resources.Text_Download, Properties.Resources.Confirm_Download_IsNot_Empty, CheckDirectory);
            Command.OnSuccessed += (o, e) => ArgumentContainer.UpdateRemoteHostInfo();
            Command.NextOnSuccessed<WaitForReadey>(Manager);
            Command.CompletedOnNotSuccessed(ArgumentContainer.Arguments.Session);
        }

        public override void SetupRejectCommand()
        {
            RejectCommand.Close();
            RejectCommand.CancelOnStarted(Properties.Resources.Text_Download, Command, ArgumentContainer.Arguments.Session);
        }

        public override void PostSetup()
        {
            // Starts automatically only when the base folder already exists; otherwise it waits
            // for the user.
            if (ApplyCommand.Command.Value.CanExecute(null))
            {
                ApplyCommand.Command.Value.Execute(null);
            }
        }

        /// <summary>
        /// Returns true on the first file found without listing the rest, and false when the folder
        /// holds no files directly, even if it has subfolders.
        /// </summary>
        private bool CheckDirectory()
        {
            foreach (var item in Directory.EnumerateFiles(folder.FullPath))
            {
                return true;
            }

            return false;
        }
    }
}

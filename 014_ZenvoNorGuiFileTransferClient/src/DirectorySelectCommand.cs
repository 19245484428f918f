/*
 * Lets the user pick a folder and stores the chosen path in the bound directory's full path
 * property.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    using System;
    using System.Windows.Forms;

    using Forms = System.Windows.Forms;
    using ZenvoNor.Gui.ConsoleBase.Tools;

    internal sealed class DirectorySelectCommand : SyncCommand {
        private DirectoryInfo Directory { get; set; }

        public DirectorySelectCommand(DirectoryInfo directory) {
            Assertion.CheckNull(directory, "directory");
            this.Directory = directory;
        }

        protected sealed override void ExecuteImpl(Object parameter) {
            var dialog = new FolderBrowserDialog();
            var result = dialog.ShowDialog();

            // Only an OK result writes the path; cancelling the dialog keeps whatever value was
            // there before.
            if (result == DialogResult.OK) {
                this.Directory.FullPathProperty.Value = dialog.SelectedPath;
            }
        }

        public sealed override Boolean CanExecute(Object parameter) { return true; }
    }
}

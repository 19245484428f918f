/*
 * Lets the user pick the local file for a known file name and stores the chosen path on the bound
 * file info.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    using System;

    using ConsoleBase.Tools;
    using Forms = System.Windows.Forms;
    using Microsoft.Win32;

    internal sealed class FileSelectCommand : SyncCommand {
        private FileInfo File { get; set; }

        public FileSelectCommand(FileInfo file) {
            Assertion.CheckNull(file, "file");
            this.File = file;
            // The constructor refreshes the file size as soon as the command is created.
            this.File.UpdateFileSize();
        }

        protected sealed override void ExecuteImpl(Object parameter) {
            var dialog = new OpenFileDialog();
            dialog.FileName = this.File.FileName;
            dialog.Title = string.Format(Properties.Resources.Msg_Selecting, this.File.FileName);
            var result = dialog.ShowDialog();

            // ShowDialog returns a nullable bool. Only an explicit true updates the path.
            if (result.HasValue && result.Value) {
                this.File.FileFullPathProperty.Value = dialog.FileName;
            }
        }

        public sealed override Boolean CanExecute(Object parameter) { return true; }
    }
}

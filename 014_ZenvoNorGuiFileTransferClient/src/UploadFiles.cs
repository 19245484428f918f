/*
 * Lets the user match each file named in the session context to a local file, then uploads them.
 * SetupMain creates one FileInfo per relative path, adds it to the arguments and wraps it in a
 * FileSelect. That same list backs the selection view, the transfer view and the progress
 * handlers, so progress set on an entry shows wherever it is bound. When the upload starts, the
 * view switches to TransferStatus and the timer starts; the timer stops on completion. The reject
 * button closes after success, cancel or failure, and cancels while the upload is running.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using ZenvoNor.Gui.FileTransferClient.Properties;
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    internal sealed class UploadFiles : StateBase
    {
        internal AsyncCommand Command { get; set; }
        private List<FileSelect> fileSelectList { get; set; }

        protected override void InitializeImpl()
        {
            base.InitializeImpl();
            Command = new UploadFileCommand(
            ArgumentContainer.Arguments.FileInfo,
            ArgumentContainer.Arguments.Session
            );
            fileSelectList = new List<FileSelect>();
        }

        public sealed override void SetupMain()
        {
            var context = ArgumentContainer.Arguments.Session.Context;
            foreach (var relativeFilePath in context.DirectoryContents.RelativeFilePathList)
            {
                var file = new FileInfo(context.DirectoryContents.BaseFullPath, relativeFilePath);
                // Recomputes the size whenever the chosen full path changes, so it follows the
                // newly picked file.
                file.FileFullPathProperty.PropertyChanged += (o, e) => file.UpdateFileSize();
                ArgumentContainer.Arguments.Add(file);

                fileSelectList.Add(new FileSelect(file));
            }

            var control = new SelectingFilePath();
            control.DataContext = fileSelectList;
            Main.Value = control;
        }

        public sealed override void SetupApplyCommand()
        {
            ApplyCommand.Name.Value = Properties.Resources.Button_Upload;
            ApplyCommand.Command.Value = Command;
            ApplyCommand.DisableOnStarted();

            Command.Confirm(Properties.Resources.Text_Upload, Properties.Resources.Confirm_Upload_Incorrect_File, CheckFileName);
            // The view swap goes through the event's dispatcher via Do rather than being run
            // directly in the handler.
            Command.OnStarted += (o, e) => e.Dispatcher.Do(() => SetupTransferStatus());
            Command.OnStarted += (o, e) => this.TimeInfo.Start();
            Command.OnCompleted += (o, e) => this.TimeInfo.Stop();
            Command.ShowMessageIfSuucess(string.Format(Properties.Resources.Msg_Successed, Properties.Resources.Text_Upload));
            Command.ShowMessageIfFailed(string.Format(Properties.Resources.Msg_Failed, Properties.Resources.Text_Upload));
            Command.ShowMessageIfCanceled(string.Format(Properties.Resources.Msg_Canceled, Properties.Resources.Text_Upload));
            Command.CompletedOnNotSuccessed(ArgumentContainer.Arguments.Session);
        }

        public sealed override void SetupRejectCommand()
        {
            RejectCommand.Close();
            RejectCommand.CloseOnSuccessed(Command);
            RejectCommand.CloseOnCanceled(Command);
            RejectCommand.CloseOnFailed(Command);
            RejectCommand.CancelOnStarted(Properties.Resources.Text_Upload, Command, ArgumentContainer.Arguments.Session);
        }

        public sealed override void PostSetup()
        {
            if (ApplyCommand.Command.Value.CanExecute(null))
            {
                ApplyCommand.Command.Value.Execute(null);
            }
        }

        /// <summary>
        /// True when any entry's expected name differs, case-sensitively, from the file-name part
        /// of its chosen path; e.g. FileName "a.log" with path C:\in\b.log gives true.
        /// </summary>
        private bool CheckFileName() => fileSelectList.Exists(f => string.Compare(f.Info.FileName, Path.GetFileName(f.Info.FileFullPath)) != 0);

        private void SetupTransferStatus()
        {
            ApplyCommand.Name.Value = Properties.Resources.Button_Uploading;
            var control = new TransferStatus();
            control.DataContext = fileSelectList;
            Main.Value = control;

            ArgumentContainer.Arguments.Session.Callback.OnProgressChanged += (o, e) =>
            {
                // Names are matched ignoring case here, unlike CheckFileName; an unmatched
                // fragment skips the per-file update but still refreshes drive space and total
                // progress.
                var file = fileSelectList.FirstOrDefault(f => string.Compare(f.Info.FileName, e.Fragment.FileName, true) == 0);
                if (file != null)
                {
                    file.Info.PropressProperty.Value = e.Fragment.Progress;
                }

                this.UpdateRemoteHostInfo(e.Context);
                this.TotalProgress.Value = GuiUtility.CalculateTotalProgress(fileSelectList);
            };

            ArgumentContainer.Arguments.Session.Callback.OnTransferSuccessed += (o, e) =>
            {
                var file = fileSelectList.FirstOrDefault(f => string.Compare(f.Info.FileName, e.Fragment.FileName, true) == 0);
                if (file != null)
                {
                    // Forces 100 so a finished file shows complete even if its last progress event
                    // reported less.
                    file.Info.PropressProperty.Value = 100;
                }
            };
        }

        private void UpdateRemoteHostInfo(ZenvoNor.FileTransfer.FileTransferContext context)
        {
            // Skipped when the host info is not the concrete RemoteHostInfo; otherwise takes total
            // drive size and free space from the transfer context.
            var info = ArgumentContainer.RemoteHostInfo as RemoteHostInfo;
            if (info != null)
            {
                info.Update(context.TotalDriveSize, context.AvailableDriveFreeSpace);
            }
        }
    }
}

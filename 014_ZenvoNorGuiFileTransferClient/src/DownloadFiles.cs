/*
 * Runs the download step. It takes the relative file list from the session context, builds one
 * FileInfo per file under the working directory, records each one in the arguments and shows them
 * in a TransferStatus view. The download command starts by itself once setup ends, and the
 * TimeInfo clock runs from the command's start to its completion. Callback events update the
 * matching row, the remote host info and the overall progress figure. The command receives
 * Arguments.FileInfo in InitializeImpl, before SetupMain adds the files to that same list object.
 */
using ZenvoNor.Gui.ConsoleBase.Tools;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ZenvoNor.Gui.FileTransferClient
{
    sealed class DownloadFiles : StateBase
    {
        internal AsyncCommand Command { get; set; }
        private List<FileSelect> fileSelectList { get; set; }

        protected override void InitializeImpl()
        {
            base.InitializeImpl();
            Command = new DownloadFileCommand(ArgumentContainer.Arguments.FileInfo, ArgumentContainer.Arguments.Session);
            fileSelectList = new List<FileSelect>();
        }

        public sealed override void SetupMain()
        {
            var context = ArgumentContainer.Arguments.Session.Context;

            foreach (string filePath in context.DirectoryContents.RelativeFilePathList)
            {
                // Each relative path is paired with the full path of the working directory, and
                // the same info object is shared by the arguments and the display row.
                FileInfo info = new FileInfo(ArgumentContainer.Arguments.WorkingDirecotry.FullPath, filePath);
                ArgumentContainer.Arguments.Add(info);
                fileSelectList.Add(new FileSelect(info));
            }

            SetupTransferStatus();
        }

        public sealed override void SetupApplyCommand()
        {
            ApplyCommand.Name.Value = Properties.Resources.Button_Downloading;
            ApplyCommand.Command.Value = Command;
            ApplyCommand.DisableOnStarted();
            Command.OnStarted += (o, e) => TimeInfo.Start();
            Command.OnCompleted += (o, e) => TimeInfo.Stop();
            Command.ShowMessageIfSuucess( string.Format(Properties.Resources.Msg_Successed, Properties.Resources.Text_Download));
            Command.ShowMessageIfFailed(string.Format(Properties.Resources.Msg_Failed, Properties.Resources.Text_Download), null, null);
            Command.ShowMessageIfCanceled(string.Format(Properties.Resources.Msg_Canceled, Properties.Resources.Text_Download));
            Command.CompletedOnNotSuccessed(ArgumentContainer.Arguments.Session);
        }

        public sealed override void SetupRejectCommand()
        {
            RejectCommand.Cancel(Properties.Resources.Text_Download, Command, ArgumentContainer.Arguments.Session);
            RejectCommand.CloseOnSuccessed(Command);
            RejectCommand.CloseOnCanceled(Command);
            RejectCommand.CloseOnFailed(Command);
        }

        public sealed override void PostSetup()
        {
            // Starts the download right after setup, so no click is needed.
            ApplyCommand.Command.Value.Execute(null);
        }

        private void SetupTransferStatus()
        {
            TransferStatus transferStatus = new TransferStatus();
            transferStatus.DataContext = fileSelectList;
            Main.Value = transferStatus;

            ArgumentContainer.Arguments.Session.Callback.OnProgressChanged += (o, e) =>
            {
                // Rows are matched by file name, ignoring case. A fragment with no matching row
                // still refreshes the host info and the total below.
                FileSelect file = fileSelectList.FirstOrDefault(f => string.Compare(f.Info.FileName, e.Fragment.FileName, true) == 0);

                if (null != file)
                {
                    file.Info.PropressProperty.Value = e.Fragment.Progress;
                }

                ArgumentContainer.UpdateRemoteHostInfo();
                // The total is recomputed on every progress event from the whole row list and the
                // context's TotalTransferSize.
                TotalProgress.Value = GuiUtility.CalculateTotalProgress(fileSelectList, ArgumentContainer.Arguments.Session.Context.TotalTransferSize);
            };

            ArgumentContainer.Arguments.Session.Callback.OnTransferSuccessed += (o, e) =>
            {
                FileSelect file = fileSelectList.FirstOrDefault(f => string.Compare(f.Info.FileName, e.Fragment.FileName, true) == 0);

                if (null != file)
                {
                    // A finished file shows 100 even if its last progress event reported less.
                    file.Info.PropressProperty.Value = 100;
                }
            };
        }
    }
}

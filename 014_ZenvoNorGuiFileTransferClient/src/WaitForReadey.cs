/*
 * Waits for the session to become ready for transfer, showing a preparation message with a
 * percentage. UpdateProgress is attached to the session's progress events when the command starts
 * and detached when it completes, so the message only tracks this command's run. Success moves to
 * UploadFiles or DownloadFiles depending on the operation. Failure or cancellation shows a message
 * and passes the session to CompletedOnNotSuccessed. PostSetup runs the command at once.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using ZenvoNor.Gui.FileTransferClient.Properties;
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    internal sealed class WaitForReadey : StateBase
    {
        internal AsyncCommand Command { get; set; }
        private MessegeInfo info;
        /// <summary>
        /// Highest percentage shown so far; it starts at 0, matching the 0 in the first message.
        /// </summary>
        private int progress;

        protected sealed override void InitializeImpl()
        {
            base.InitializeImpl();
            Command = new WaitForReadeyCommand(
            ArgumentContainer.Arguments.Session
            );
        }

        public override void SetupMain()
        {
            // The operation name is Text_Upload for uploads and Text_Download otherwise, the same
            // choice UpdateProgress makes.
            var name = ArgumentContainer.Arguments.IsUpload ? Properties.Resources.Text_Upload : Properties.Resources.Text_Download;
            info = new MessegeInfo();
            info.Msg.Value = string.Format(Properties.Resources.Msg_PrepareInformation, name, 0);

            var message = new InnerMessage();
            message.DataContext = info;
            Main.Value = message;
        }

        public override void SetupApplyCommand()
        {
            ApplyCommand.Name.Value = Properties.Resources.Button_Connecting;
            ApplyCommand.Command.Value = Command;
            ApplyCommand.DisableOnStarted();
            Command.OnStarted += (o, e) => SetupTransferStatus();

            if (ArgumentContainer.Arguments.IsUpload)
            {
                Command.NextOnSuccessed<UploadFiles>(Manager);
            }
            else if (ArgumentContainer.Arguments.IsDownload)
            {
                Command.NextOnSuccessed<DownloadFiles>(Manager);
            }
            else
            {
                // Any other operation throws with the operation text as message.
                throw new Exception(ArgumentContainer.Arguments.Operation);
            }

            Command.ShowMessageIfFailed(string.Format(Properties.Resources.Msg_Failed, Properties.Resources.Text_Prepare));
            Command.ShowMessageIfCanceled(string.Format(Properties.Resources.Msg_Canceled, Properties.Resources.Text_Prepare));
            // Pairs with the OnStarted subscription above; without it, later progress events would
            // keep rewriting this message.
            Command.OnCompleted += (o, e) => TearDownTransferStatus();
            Command.CompletedOnNotSuccessed(ArgumentContainer.Arguments.Session);
        }

        public override void SetupRejectCommand()
        {
            RejectCommand.Cancel(Properties.Resources.Text_GetFileInfo, Command, ArgumentContainer.Arguments.Session);
            RejectCommand.CloseOnCanceled(Command);
            RejectCommand.CloseOnFailed(Command);
        }

        public override void PostSetup()
        {
            ApplyCommand.Command.Value.Execute(null);
        }

        private void SetupTransferStatus()
        {
            ArgumentContainer.Arguments.Session.Callback.OnProgressChanged += UpdateProgress;
        }

        private void TearDownTransferStatus()
        {
            ArgumentContainer.Arguments.Session.Callback.OnProgressChanged -= UpdateProgress;
        }

        /// <summary>
        /// Ignores events without a fragment and only moves the percentage upward: with progress at
        /// 40, a fragment at 30 or 40 changes nothing, while 55 rebuilds the message with 55.
        /// </summary>
        private void UpdateProgress(object o, FileTransferEventArgs e)
        {
            var fragment = e.Fragment;
            if (fragment == null)
            {
                return;
            }

            if (progress < fragment.Progress)
            {
                progress = fragment.Progress;
                var name = ArgumentContainer.Arguments.IsUpload ? Properties.Resources.Text_Upload : Properties.Resources.Text_Download;
                info.Msg.Value = string.Format(Properties.Resources.Msg_PrepareInformation, name, progress);
            }
        }
    }
}

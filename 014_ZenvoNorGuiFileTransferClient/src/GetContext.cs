/*
 * Runs the session's context-fetch command as soon as the state is set up, showing a message built
 * from Msg_GetInformation and Text_File while it runs. The apply button is bound to that command
 * and disabled once it starts. Success moves the manager to WaitForReadey for uploads or to
 * SelectFolder for downloads; failure or cancellation shows a message and passes the session to
 * CloseSessionOnNotSuccessed. The reject button cancels the same command and is wired to close on
 * cancel or failure. InitializeImpl must create Command before the setup methods attach handlers
 * to it.
 */
using System;
using ZenvoNor.Gui.FileTransferClient.Properties;
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    internal sealed class GetContext : StateBase
    {
        internal AsyncCommand Command { get; set; }

        protected sealed override void InitializeImpl()
        {
            base.InitializeImpl();
            Command = new GetContextCommand(
            ArgumentContainer.Arguments.Session
            );
        }

        public sealed override void SetupMain()
        {
            var msgInfo = new MessegeInfo();
            msgInfo.Msg.Value = string.Format(Properties.Resources.Msg_GetInformation, Properties.Resources.Text_File);

            var message = new InnerMessage();
            message.DataContext = msgInfo;
            Main.Value = message;
        }

        public sealed override void SetupApplyCommand()
        {
            ApplyCommand.Name.Value = Properties.Resources.Button_Connecting;
            ApplyCommand.Command.Value = Command;
            ApplyCommand.DisableOnStarted();

            if (ArgumentContainer.Arguments.IsUpload)
            {
                Command.NextOnSuccessed<WaitForReadey>(Manager);
            }
            else if (ArgumentContainer.Arguments.IsDownload)
            {
                Command.NextOnSuccessed<SelectFolder>(Manager);
            }
            else
            {
                // Neither upload nor download: the operation text becomes the exception message,
                // so setup stops instead of leaving success with no next state.
                throw new Exception(ArgumentContainer.Arguments.Operation);
            }

            Command.ShowMessageIfFailed(string.Format(Properties.Resources.Msg_Failed, Properties.Resources.Text_GetFileInfo));
            Command.ShowMessageIfCanceled(string.Format(Properties.Resources.Msg_Canceled, Properties.Resources.Text_GetFileInfo));
            Command.CloseSessionOnNotSuccessed(ArgumentContainer.Arguments.Session);
        }

        public sealed override void SetupRejectCommand()
        {
            RejectCommand.Cancel(Properties.Resources.Text_GetFileInfo, Command, ArgumentContainer.Arguments.Session);
            RejectCommand.CloseOnCanceled(Command);
            RejectCommand.CloseOnFailed(Command);
        }

        public override void PostSetup()
        {
            ApplyCommand.Command.Value.Execute(null);
        }
    }
}

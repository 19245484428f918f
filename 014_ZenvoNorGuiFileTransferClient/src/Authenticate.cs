/*
 * Runs the logon step: it shows an Authentication view bound to the session's credential info and
 * ties the apply button to a logon command. The command is built in InitializeImpl, so it already
 * exists when StateBuilder calls the Setup methods that attach handlers to it. On success, control
 * goes to GetContext through Manager. On failure, the view is reset and the apply button is
 * enabled again, so the user can retry.
 */
using ZenvoNor.Gui.ConsoleBase.Tools;
using System.Security;
using System.Windows;

namespace ZenvoNor.Gui.FileTransferClient
{
    sealed class Authenticate : StateBase
    {
        internal AsyncCommand Command { get; set; }

        protected override void InitializeImpl()
        {
            base.InitializeImpl();
            Command = new LogOnCommand<ApiService, ApiServiceCallback>(ArgumentContainer.Arguments.Id, ArgumentContainer.Arguments, ArgumentContainer.Arguments.Session.CredentialInfo, ArgumentContainer.Arguments.Session);
        }

        Authentication auth;

        public sealed override void SetupMain()
        {
            CredentialInfo cred = ArgumentContainer.Arguments.Session.CredentialInfo as CredentialInfo;
            
            auth = new Authentication();

            // Copies each new password into the same credential object that the logon command
            // received in InitializeImpl.
            auth.OnPasswordChanged += s => cred.PasswordProperty = s;
            auth.DataContext = cred;

            Main.Value = auth;
        }

        public sealed override void SetupApplyCommand()
        {
            ApplyCommand.Name.Value = Properties.Resources.Button_Logon;
            ApplyCommand.Command.Value = Command;
            ApplyCommand.DisableOnStarted();
            ApplyCommand.EnableOnFailed();
            Command.NextOnSuccessed<GetContext>(Manager);
            
            Command.ShowMessageIfFailed(string.Format(Properties.Resources.Msg_Failed, Properties.Resources.Text_Auth), null, () => auth.Reset());
            Command.ShowMessageIfCanceled(string.Format(Properties.Resources.Msg_Canceled, Properties.Resources.Text_Auth));
        }

        public sealed override void SetupRejectCommand()
        {
            RejectCommand.Close();
            RejectCommand.CloseOnCanceled(Command);
            RejectCommand.CloseOnFailed(Command);
            RejectCommand.CancelOnStarted(Properties.Resources.Text_Auth, Command, null);
        }

        public sealed override void PostSetup()
        {
            // Clears the view once setup is done; the same reset runs after a failed logon.
            auth.Reset();
            base.PostSetup();
        }
    }
}

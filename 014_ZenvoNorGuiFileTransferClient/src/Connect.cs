/*
 * Runs the connection step: it shows a "connecting" message naming the remote host and starts the
 * connect command as soon as setup finishes, without waiting for a click. A successful connect
 * moves to GetContext. A SecurityNegotiationException moves to Authenticate instead, so the user
 * can log on. Any other failure closes the window through the reject command. The failure filters
 * on the apply side and the reject side are exact opposites, so each failure takes exactly one
 * route.
 */
using ZenvoNor.Gui.ConsoleBase.Tools;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Windows;
using System.Windows.Input;

namespace ZenvoNor.Gui.FileTransferClient
{
    sealed class Connect : StateBase
    {
        internal AsyncCommand Command { get; set; }

        protected sealed override void InitializeImpl()
        {
            base.InitializeImpl();
            Command = new ConnectCommand<ApiService, ApiServiceCallback>(ArgumentContainer.Arguments.Id, ArgumentContainer.Arguments, ArgumentContainer.Arguments.Session);
        }

        public sealed override void SetupMain()
        {
            var messeage = new MessegeInfo();
            messeage.Msg.Value = string.Format(Properties.Resources.Msg_Connecting, ArgumentContainer.Arguments.RemoteHostOrIp);

            var innerMessage = new InnerMessage();
            innerMessage.DataContext = messeage;
            Main.Value = innerMessage;
        }

        public sealed override void SetupApplyCommand()
        {
            ApplyCommand.Name.Value = Properties.Resources.Button_Connect;
            ApplyCommand.Command.Value = Command;
            ApplyCommand.DisableOnStarted();
            Command.NextOnSuccessed<GetContext>(Manager);
            Command.NextOnFailed<Authenticate>(Manager, (e) => e is SecurityNegotiationException);
            Command.ShowMessageIfFailed(string.Format(Properties.Resources.Msg_Failed, Properties.Resources.Text_Connect), null, null);
            Command.ShowMessageIfCanceled(string.Format(Properties.Resources.Msg_Canceled, Properties.Resources.Text_Connect));
        }

        public sealed override void SetupRejectCommand()
        {
            RejectCommand.Cancel(Properties.Resources.Text_Connect, Command, null);
            RejectCommand.CloseOnFailed(Command, e => !(e is SecurityNegotiationException));
            RejectCommand.CloseOnCanceled(Command);
        }

        public override void PostSetup()
        {
            // Overrides PostSetup without calling the base method, which is empty in StateBase.
            // Executing here starts the connect after every handler is attached.
            ApplyCommand.Command.Value.Execute(null);
        }
    }
}

/*
 * Builds the close and cancel commands with a confirmation dialog attached to each.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    internal static class CommandUtility {
        public static CloseCommand Close() {
            // The cast succeeds because Confirm returns the same instance it was called on.
            return new CloseCommand().Confirm(Properties.Resources.Text_Close, Properties.Resources.Confirm_Close) as CloseCommand;
        }

        public static CancelCommand Cancel(string msg, ConsoleBase.Tools.AsyncCommand target, ISession session = null) {
            return new CancelCommand(target, session).Confirm(Properties.Resources.Text_Cancel, string.Format(Properties.Resources.Confirm_Cancel, msg)) as CancelCommand;
        }
    }
}

/*
 * Ends the application by throwing an ApplicationExit with a success status whenever the command
 * runs.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    using System;

    using ZenvoNor.Gui.ConsoleBase.Tools;
    using ZenvoNor.Gui.Models;

    internal sealed class CloseCommand : SyncCommand {
        public CloseCommand() {
            // Both handlers rethrow the reported exception, so a failure leaves the command
            // instead of being absorbed by its failure events.
            this.OnFailed += (o, e) => { throw e.Exception; };
            this.OnCallbackFailed += (o, e) => { throw e.Exception; };
        }

        protected override void ExecuteImpl(Object parameter) {
            throw new ApplicationExit(ExitStatus.Success);
        }

        public override Boolean CanExecute(Object parameter) { return true; }
    }
}

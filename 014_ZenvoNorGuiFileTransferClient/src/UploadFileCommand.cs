/*
 * Uploads each selected local file to the remote service and then finishes the session.
 * Cancellation is checked before each file. Each upload sends an open read stream together with
 * the file name, the service ticket and the stream length. After the last file, the service is
 * marked completed and the session is closed.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    using FileTransfer = ZenvoNor.FileTransfer;
    using Forms = System.Windows.Forms;
    using ConsoleBase.Tools;
    using ZenvoNor.Gui.Logger;
    using ZenvoNor.FileTransfer;

    internal sealed class UploadFileCommand : AsyncCommand {

        IEnumerable<IFileInfo> Files { get; set; }
        ISession Session { get; set; }

        public UploadFileCommand(IEnumerable<IFileInfo> files, ISession session)
            : base(true) {
            Assertion.CheckNull(files, "files");
            Assertion.CheckNull(session, "session");
            Assertion.CheckNull(session.ApiService, "session.ApiService");
            this.Files = files;
            this.Session = session;
        }

        /// <summary>
        /// An exception from any upload skips Completed and Close, so cleanup is left to the
        /// failure handlers.
        /// </summary>
        protected sealed override void ExecuteImpl(object parameter) {
            foreach (var file in this.Files) {
                base.ThrowIfCancellationRequested();
                this.UploadFile(file);
            }
            this.Session.ApiService.Completed();
            this.Session.Close();
        }

        /// <summary>
        /// The command is enabled only when every listed file exists on disk. An empty list yields
        /// true.
        /// </summary>
        public sealed override bool CanExecute(object parameter) {
            return this.Files.All(i => File.Exists(i.FileFullPath));
        }

        void UploadFile(IFileInfo info) {
            // The stream stays open until UploadFile returns and is then disposed.
            using (var stream = File.OpenRead(info.FileFullPath)) {
                var request = new FileTransfer.UploadRequest {
                    File = stream,
                    FileName = info.FileName,
                    Id = this.Session.ApiService.Ticket,
                    Size = stream.Length,
                };

                this.Session.ApiService.UploadFile(request);
            }
        }

    }
}

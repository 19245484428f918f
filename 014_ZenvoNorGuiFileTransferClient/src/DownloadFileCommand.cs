/*
 * Downloads each selected file from the remote service to its local full path. Before each file it
 * checks for cancellation. After the last file it marks the service completed and closes the
 * session. For every file, a stream utility copies the response stream to disk. Its events report
 * start, progress, success, failure and completion to the service through a shared fragment
 * object. During the copy it also checks free space on disk and watches for a cancel coming from
 * the remote server.
 */
namespace ZenvoNor.Gui.FileTransferClient {
    using System;
    using System.Collections.Generic;
    using System.IO;

    using FileTransfer = ZenvoNor.FileTransfer;
    using ConsoleBase.Tools;
    using ZenvoNor.Gui.Logger;
    using ZenvoNor.FileTransfer;

    internal sealed class DownloadFileCommand : AsyncCommand {

        IEnumerable<IFileInfo> Files { get; set; }
        ISession Session { get; set; }

        public DownloadFileCommand(IEnumerable<IFileInfo> files, ISession session)
            : base(true) {
            Assertion.CheckNull(files, "files");
            Assertion.CheckNull(session, "session");
            Assertion.CheckNull(session.ApiService, "session.ApiService");
            this.Files = files;
            this.Session = session;
        }

        /// <summary>
        /// Cancellation is checked only between files. Completed and Close run only when every file
        /// finishes without an exception.
        /// </summary>
        protected sealed override void ExecuteImpl(object parameter) {
            foreach (var file in this.Files) {
                base.ThrowIfCancellationRequested();
                this.DownloadFile(file);
            }
            this.Session.ApiService.Completed();
            this.Session.Close();
        }

        public sealed override bool CanExecute(object parameter) { return true; }

        void DownloadFile(IFileInfo info) {
            var request = new DownloadRequest {
                FileName = info.FileName,
                Id = this.Session.ApiService.Ticket,
            };

            var response = this.Session.ApiService.DownloadFile(request);
            // A null response skips the file silently, and the loop moves on to the next one.
            if (response == null) return;

            // The file size is recorded and the event handlers are attached before the destination
            // file is created and the copy begins.
            var utility = new StreamUtility(response.File, response.Size, response.PollingTimeCheckFreeSpace);
            this.UpdateFileSize(info, response.Size);
            this.SetUpStreamUtility(utility, response.FileName, response.Size, response.LowerBoundSize, info.FileFullPath);
            using (var dest = File.Create(info.FileFullPath))
                utility.CopyByteTo(dest, response.BufferSize);
        }

        /// <summary>
        /// All the handlers share one fragment. Its progress and error fields change in place and
        /// are then sent to the service with the session context.
        /// </summary>
        void SetUpStreamUtility(StreamUtility utility, string fileName, long size, long boundSize, string destination) {
            var fragment = new FileTransferFragment {
                Bytes = size,
                ErrorMessage = null,
                FileName = fileName,
                IsCompleted = false,
                Progress = 0,
            };

            utility.OnProcessStarted += () => {
                this.Session.ApiService.ReportTransferStarted(fragment, this.Session.Context);
            };
            utility.OnProgressChanged += p => {
                fragment.Progress = p;
                this.Session.ApiService.ReportProgressChanged(fragment, this.Session.Context);
                // Free space is rechecked on every progress change; the exception it throws aborts
                // the copy.
                this.CheckFreeSpace(destination, boundSize);
            };
            utility.OnReportProgress += p => {
                this.CheckFreeSpace(destination, boundSize);
            };
            utility.OnProcessSuccessed += () => {
                fragment.IsCompleted = true;
                fragment.Progress = 100;
                this.Session.ApiService.ReportTransferSuccessed(fragment, this.Session.Context);
            };
            utility.OnProcessFailed += (Exception e) => {
                fragment.ErrorMessage = e.Message;
                fragment.IsCompleted = true;
                fragment.Progress = 100;
                this.Session.ApiService.ReportTransferFailed(fragment, this.Session.Context);
            };
            utility.OnProcessCompleted += () => {
                this.Session.ApiService.ReportTransferCompleted(fragment, this.Session.Context);
            };
            // A cancel request from the remote server shows up here as a failure exception during
            // the copy.
            utility.ThrowIfCanceled += () => {
                if (this.Session.Callback.RequestedCancelFromRemoteServer)
                    throw new Exception(string.Format(Properties.Resources.Msg_Failed, Properties.Resources.Text_Download));
            };
        }

        /// <summary>
        /// Only a concrete FileInfo receives the size; any other IFileInfo implementation is left
        /// unchanged.
        /// </summary>
        private void UpdateFileSize(IFileInfo file, long size) {
            var info = file as FileInfo;
            if (info == null) return;
            info.Size = size;
        }

        internal void CheckFreeSpace(string fullPath, long boundSize) {
            var pathName = default(long);
            var bytes = Utility.GetAvailableFreeSpace(fullPath, out pathName);
            // A negative free-space value skips the check. Otherwise the download stops when the
            // lower bound exceeds free space. For example, a bound of 500 MB with 400 MB free
            // throws, while 600 MB free passes.
            if (bytes < 0 || boundSize <= bytes) return;
            throw new Exception(string.Format(Properties.Resources.Msg_Abort_NotEnoughFreeSpace, Properties.Resources.Text_Download, GuiUtility.GetHumanizeBytes(boundSize)));
        }
    }
}

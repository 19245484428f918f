/*
 * Defines the client side of a file-transfer session: connecting with a ticket, endpoint and
 * credentials, and waiting for the transfer context. It also covers reporting each fragment's
 * start, progress, success, failure and completion, cancelling, and sending upload and download
 * requests.
 */
using System.ServiceModel;
using ZenvoNor.FileTransfer;
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    public interface IApiService
    {
        string Ticket { get; }

        /// <summary>
        /// The new() constraint lets the implementation construct the callback object of the
        /// caller's chosen type; types defaults to null when omitted.
        /// </summary>
        IApiServiceCallback Connect<T>(
            string ticket,
            IEndpoint endpoint,
            ICredentialInfo info,
            TcpClientCredentialType[] types = null)
            where T : IApiServiceCallback, new();

        void Disconnect();

        void Completed();

        FileTransferContext WaitForFileTransferContext(int timeoutSecond);

        bool CancelRequest();

        void ReportTransferStarted(FileTransferFragment fragment, FileTransferContext context);

        void ReportProgressChanged(FileTransferFragment fragment, FileTransferContext context);

        void ReportTransferSuccessed(FileTransferFragment fragment, FileTransferContext context);

        void ReportTransferFailed(FileTransferFragment fragment, FileTransferContext context);

        void ReportTransferCompleted(FileTransferFragment fragment, FileTransferContext context);

        UploadResponse UploadFile(UploadRequest request);

        DownloadResponse DownloadFile(DownloadRequest request);
    }
}

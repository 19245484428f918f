/*
 * Implements the data contract hosted by FileTransferServer's data ServiceHost. It passes uploads
 * to UploadFile and downloads to DownloadFile through OperationContractMethod, so their exceptions
 * reach the client as faults.
 */
using ZenvoNor.FileTransfer;
using ZenvoNor.FileTransferService;

namespace ZenvoNor.FileTransferConnector
{
    /// <summary>
    /// PerCall gives each request its own instance, so nothing in this class lives from one call to
    /// the next.
    /// </summary>
    [global::System.ServiceModel.ServiceBehavior(InstanceContextMode = global::System.ServiceModel.InstanceContextMode.PerCall)]
    internal class FileTransferData : IFileTransferData
    {
        public UploadResponse UploadFile(UploadRequest request)
        {
            var work = new UploadFile(request);
            // need not to be logging
            var operation = new OperationContractMethod<UploadResponse, UploadFile>() { InvokeMethod = work };
            return operation.Invoke();
        }

        public DownloadResponse DownloadFile(DownloadRequest request)
        {
            var work = new DownloadFile(request);
            // need not to be logging
            var operation = new OperationContractMethod<DownloadResponse, DownloadFile>() { InvokeMethod = work };
            return operation.Invoke();
        }
    }
}

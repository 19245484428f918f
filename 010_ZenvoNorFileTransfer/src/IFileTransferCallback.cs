namespace ZenvoNor.FileTransfer
{
    using System.ServiceModel;

    /// <summary>
    /// The interface that the client has to implement as callback of the file transfer operation.
    /// The client implemnts this interface to handle the following process on file transfer session which has a reference of the client:
    /// 1. TransferStarted
    /// 2. ProgressChanged
    /// 3. TransferSuccessed
    /// 4. TransferFailed
    /// 5. TransferCompleted
    /// 6. TransferReady
    /// </summary>    
    public interface IFileTransferCallback
    {
        /// <summary>
        /// Call by File Transfer Server to notify that the transferring of file has been initiated.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void TransferStarted(FileTransferFragment fragment, FileTransferContext context);

        /// <summary>
        /// Call by File Transfer Server to notify information of progress of file transfer in the transfer session.
        /// It would be call one or a few times for each time transferring append.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ProgressChanged(FileTransferFragment fragment, FileTransferContext context);

        /// <summary>
        /// Call by File Transfer Server to notify information that the file transfer in the transfer session has been successed.
        /// It would be call after the file has been successfully transferred.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void TransferSuccessed(FileTransferFragment fragment, FileTransferContext context);

        /// <summary>
        /// Call by File Transfer Server to notify information that the file transfer in the transfer session has been failed.
        /// It would be call when the terrible error occured while transferring process. So the transfer information might be
        /// be wrong, corrupted or not accessed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void TransferFailed(FileTransferFragment fragment, FileTransferContext context);

        /// <summary>
        /// Call by File Transfer Server to notify that the transferring of file has been completed.
        /// It will be call after TransferSuccessed or TransferFailed event.
        /// The system use this callback to rind the file transferring process.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void TransferCompleted(FileTransferFragment fragment, FileTransferContext context);

        /// <summary>
        /// Call by File Transfer Server to notify that the file transfer in the transfer session has been successed
        /// and are all ready to proceed.
        /// It would be call after the file have successfully transferred.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void TransferReady(FileTransferContext context);

        /// <summary>
        /// Call by File Transfer Server to notify that the file transferring of transfer session has been cancelled.
        /// It would be call when the file transfer was cancelled while it was transffering. 
        /// </summary>        
        [OperationContract(IsOneWay = true)]
        void Canceled(FileTransferContext context);

        /// <summary>
        /// Call by File Transfer Server to notify that a remote server has requested cancellation of the transfer session.
        /// </summary>
        /// <param name="context"></param>
        [OperationContract(IsOneWay = true)]
        void CancelRequestFromRemoteServer(FileTransferContext context);
    }
}

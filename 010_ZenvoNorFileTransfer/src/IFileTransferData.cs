namespace ZenvoNor.FileTransfer
{
    using System;
    using System.IO;
    using System.ServiceModel;

    /// <summary>
    /// Object interface of File Transfer Data.
    /// </summary>
    [ServiceContract]
    public interface IFileTransferData
    {
        /// <summary>
        /// Call by the domain to upload a file from domain to file server corresponding to a transfer session.
        /// </summary>
        /// <param name="request">An uploading file request object. See UploadRequest for detail.</param>
        /// <exception cref="System.ServiceModel.FaultException{EtFileTransferException}">Thrown when an error occured while uploading.</exception>        
        /// <exception cref="System.ServiceModel.FaultException{ArgumentException}">Thrown when ticket is empty</exception>
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(FileTransferException))]
        [FaultContract(typeof(ArgumentNullException))]
        UploadResponse UploadFile(UploadRequest request);

        /// <summary>
        /// Call by the domain to download a file from file server to domain corresponding to a transfer session.
        /// </summary>
        /// <param name="request">An downloading file request object. See DownloadRequest for detail.</param>
        /// <exception cref="System.ServiceModel.FaultException{EtFileTransferException}">Thrown when an error occured while downloading.</exception>        
        /// <exception cref="System.ServiceModel.FaultException{ArgumentException}">Thrown when ticket is empty</exception>
        [OperationContract]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(FileTransferException))]
        [FaultContract(typeof(ArgumentNullException))]
        DownloadResponse DownloadFile(DownloadRequest request);
    }
}

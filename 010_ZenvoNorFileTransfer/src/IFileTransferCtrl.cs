namespace ZenvoNor.FileTransfer
{
    using System;
    using System.IO;
    using System.ServiceModel;    

    /// <summary>
    /// Object interface of File Transfer Control.
    /// </summary>   
    [ServiceContract(CallbackContract = typeof(IFileTransferCallback))]
    public interface IFileTransferCtrl
    {
        /// <summary>
        /// This should be called first. This function create session file transfer and store this file transfer on EtServiceCallbackRepository.
        /// Use IEtFileTransferCallback as a Callback interface in BIOTServiceCallback function. So service side able to communicate back to
        /// client when transfer errors
        /// </summary>
        [OperationContract]
        void Connect();

        /// <summary>
        /// Ready state for indicating that the file information has passed on to the domain.
        /// This method should be called after complete setting context in client side so domain can make request to file server.
        /// If this method goes well, the state will be ready for domain to make a request, domain can make a request with domain method
        /// ReportStarted anytime within predefined timeout period.
        /// The Client should be check the result of Completed() method call, if it successed(didn't throw an exception),
        /// the client proceeds logic to call WaitForFileTransferContext method.
        /// </summary>
        /// <param name="ticket">A unique identifier that is used to find this file transfer.</param>
        /// <exception cref="System.ServiceModel.FaultException{EtFileTransferException}">Thrown when an invalid file path in the context of file transfer has been detected.</exception>        
        /// <exception cref="System.ServiceModel.FaultException{ArgumentNullException}">Thrown when ticket is null</exception>        
        /// <exception cref="System.ServiceModel.FaultException{ArgumentException}">Thrown when ticket is empty</exception>
        [OperationContract]
        [FaultContract(typeof(ArgumentNullException))]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(FileTransferException))]
        void Completed(string ticket);

        /// <summary>
        /// Wating before the domain calling ReportStarted method with Ticket parameter. It will throw an excpetion if the Ready method hasn't call first.
        /// Because we haven't got information on that time.
        /// The client should proceeds logic before the domain make a request because it will be cut off before timeout and they may lost information but
        /// call it again. An identifier is used to check wether the requester is a client or the domain.
        /// After the domain has sent FileTransferContext to client, the ticket identifier will reset(that is why this function is named Wait For).
        /// , so the world can have another WaitForFileTransferContextXxx from other clients.
        /// With such technique, the FTT can support a several simutaneously file transfer within one FTT with a unique FTT's ticket identifier.
        /// </summary>
        /// <param name="ticket">A unique identifier that is used to find this file transfer.</param>
        /// <param name="timeoutSecond"></param>
        /// <exception cref="System.ServiceModel.FaultException{EtFileTransferException}">Thrown when an invalid file path in the context of file transfer has been detected.</exception>        
        /// <exception cref="System.ServiceModel.FaultException{ArgumentNullException}">Thrown when ticket is null</exception>        
        /// <exception cref="System.ServiceModel.FaultException{ArgumentException}">Thrown when ticket is empty</exception>
        [OperationContract]
        [FaultContract(typeof(ArgumentNullException))]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(FileTransferException))]
        FileTransferContext WaitForFileTransferContext(string ticket, int timeoutSecond);

       /// <summary>
        /// Wating before the domain calling ReportStarted method with Ticket parameter. It will throw an excpetion if the Ready method hasn't call first.
        /// Because we haven't got information on that time.
        /// </summary>
        /// <param name="ticket">A unique identifier that is used to find this file transfer.</param>
        /// <exception cref="System.ServiceModel.FaultException{EtFileTransferException}">Thrown when an invalid file path in the context of file transfer has been detected.</exception>        
        /// <exception cref="System.ServiceModel.FaultException{ArgumentNullException}">Thrown when ticket is null</exception>        
        /// <exception cref="System.ServiceModel.FaultException{ArgumentException}">Thrown when ticket is empty</exception>
        [OperationContract]
        [FaultContract(typeof(ArgumentNullException))]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(FileTransferException))]
        void CancelRequest(string ticket);

        /// <summary>
        /// FOR INTERNAL USE ONLY.
        /// This method will be called back as a result of request made by file server calling ReportStarted.
        /// The system use this method to find the speciffic callback reference (IEtFileTransferCallback.TransferStarted) for a
        /// corresponding file transfer then callbacks if,
        /// </summary>
        /// <param name="fragment">A file fragment containing the progress informationof file transferring. Check FileTransferFragment for detail.</param>
        /// <param name="context">A file context that has been transfered from and to domain. Check FileTransferContext for detail.</param>        
        /// <exception cref="System.ServiceModel.FaultException{EtFileTransferException}">Thrown when an invalid file path in the context of file transfer has been detected.</exception>
        [OperationContract]
        [FaultContract(typeof(ArgumentNullException))]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(FileTransferException))]
        void ReportTransferStarted(FileTransferFragment fragment, FileTransferContext context);

        /// <summary>
        /// FOR INTERNAL USE ONLY.
        /// This method will be called back as a result of request made by file server calling ReportProgressChanged.
        /// The system use this method to find the speciffic callback reference (IEtFileTransferCallback.ProgressChanged) for a
        /// corresponding file transfer then callbacks if,
        /// </summary>
        /// <param name="fragment">A file fragment containing the progress informationof file transferring. Check FileTransferFragment for detail.</param>
        /// <param name="context">A file context that has been transfered from and to domain. Check FileTransferContext for detail.</param>        
        /// <exception cref="System.ServiceModel.FaultException{EtFileTransferException}">Thrown when an invalid file path in the context of file transfer has been detected.</exception>
        [OperationContract]
        [FaultContract(typeof(ArgumentNullException))]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(FileTransferException))]
        void ReportProgressChanged(FileTransferFragment fragment, FileTransferContext context);

        /// <summary>
        /// FOR INTERNAL USE ONLY.        
        /// This method will be called back as a result of request made by file server calling ReportTransferSuccessed.
        /// The system use this method to find the speciffic callback reference (IEtFileTransferCallback.TransferSuccessed) for a
        /// corresponding file transfer then callbacks if,
        /// </summary>
        /// <param name="fragment">A file fragment containing the progress informationof file transferring. Check FileTransferFragment for detail.</param>
        /// <param name="context">A file context that has been transfered from and to domain. Check FileTransferContext for detail.</param>        
        /// <exception cref="System.ServiceModel.FaultException{EtFileTransferException}">Thrown when an invalid file path in the context of file transfer has been detected.</exception>
        [OperationContract]
        [FaultContract(typeof(ArgumentNullException))]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(FileTransferException))]
        void ReportTransferSuccessed(FileTransferFragment fragment, FileTransferContext context);

        /// <summary>
        /// FOR INTERNAL USE ONLY.
        /// This method will be called back as a result of request made by file server calling ReportTransferFailed.
        /// The system use this method to find the speciffic callback reference (IEtFileTransferCallback.TransferFailed) for a
        /// corresponding file transfer then callbacks if,
        /// </summary>
        /// <param name="fragment">A file fragment containing the progress informationof file transferring. Check FileTransferFragment for detail.</param>
        /// <param name="context">A file context that has been transfered from and to domain. Check FileTransferContext for detail.</param>        
        /// <exception cref="System.ServiceModel.FaultException{EtFileTransferException}">Thrown when an invalid file path in the context of file transfer has been detected.</exception>
        [OperationContract]
        [FaultContract(typeof(ArgumentNullException))]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(FileTransferException))]
        void ReportTransferFailed(FileTransferFragment fragment, FileTransferContext context);

        /// <summary>
        /// FOR INTERNAL USE ONLY.
        /// This method will be called back as a result of request made by file server calling ReportTransferCompleted.
        /// The system use this method to find the speciffic callback reference (IEtFileTransferCallback.TransferCompleted) for a
        /// corresponding file transfer then callbacks if,
        /// </summary>
        /// <param name="fragment">A file fragment containing the progress informationof file transferring. Check FileTransferFragment for detail.</param>
        /// <param name="context">A file context that has been transfered from and to domain. Check FileTransferContext for detail.</param>        
        /// <exception cref="System.ServiceModel.FaultException{EtFileTransferException}">Thrown when an invalid file path in the context of file transfer has been detected.</exception>
        [OperationContract]
        [FaultContract(typeof(ArgumentNullException))]
        [FaultContract(typeof(ArgumentException))]
        [FaultContract(typeof(FileTransferException))]
        void ReportTransferCompleted(FileTransferFragment fragment, FileTransferContext context);      
    }
}

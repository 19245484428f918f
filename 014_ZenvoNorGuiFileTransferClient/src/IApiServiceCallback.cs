using System;
using ZenvoNor.FileTransfer;
using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// Represents service callback interface.
    /// </summary>
    public interface IApiServiceCallback : IFileTransferCallback
    {
        #region Properties
        /// <summary>
        /// Gets a value indicating whether cancel request from remote server.
        /// </summary>
        bool RequestedCancelFromRemoteServer { get; }
        #endregion
        #region Events
        /// <summary>
        /// Occurs when the transfer is started.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnTransferStarted;
        /// <summary>
        /// Occurs after the end of control of the upload or download.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnProgressChanged;
        /// <summary>
        /// Occurs when transfer successed.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnTransferSuccessed;
        /// <summary>
        /// Occurs when transfer failed.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnTransferFailed;
        /// <summary>
        /// Occurs when the transfer is completed.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnTransferCompleted;
        /// <summary>
        /// Occurs when the transfer is ready.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnTransferReady;
        /// <summary>
        /// Occurs when after the end of cancellation transfer.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnCanceled;
        /// <summary>
        /// Occurs when the cancellation request arrives from the remote server.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnCancelRequestFromRemoteServer;
        #endregion
        #region Methods
        /// <summary>
        /// Wait the owner procedure until transfer is ready.
        /// </summary>
        /// <param name="timeoutSecond">The timeout seconds.</param>
        /// <returns>A context about transfer.</returns>
        FileTransferContext WaitForReady(int timeoutSecond);
        /// <summary>
        /// Wait the owner procedure until transfer is canceled.
        /// </summary>
        /// <param name="timeoutSecond">The timeout seconds.</param>
        /// <returns>
        /// 
        ///   <c>true</c> if the current instance is cancel requested from remote server; otherwise, <c>false</c>.
        /// 
        /// </returns>
        bool WaitForCanceled(int timeoutSecond);
        #endregion
    }
}

using ZenvoNor.FileTransfer;

namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// Represents session interface.
    /// </summary>
    public interface ISession
    {
        #region Properties
        /// <summary>
        /// Gets a reference to the service.
        /// </summary>
        /// <value>The service.</value>
        IApiService ApiService { get; }
        /// <summary>
        /// Gets a reference to the callback.
        /// </summary>
        /// <value>The callback.</value>
        IApiServiceCallback Callback { get; }
        /// <summary>
        /// Gets a reference to context.
        /// </summary>
        /// <value>The context.</value>
        FileTransferContext Context { get; }
        /// <summary>
        /// Gets the credential information.
        /// </summary>
        /// <value>The credential information.</value>
        ICredentialInfo CredentialInfo { get; }
        #endregion
        #region Methods
        /// <summary>
        /// Opens the specified instance.
        /// </summary>
        /// <param name="apiService">The service.</param>
        /// <param name="callback">The callback.</param>
        void Open(IApiService apiService, IApiServiceCallback callback);
        /// <summary>
        /// Updates the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        void Update(FileTransferContext context);
        /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();
        #endregion
    }
}

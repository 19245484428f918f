using ZenvoNor.Gui.Models;


namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// Storage object for communication by State object.
    /// </summary>
    public interface IArgumentContainer
    {
        #region Properties
        /// <summary>
        /// Gets a reference to the arguments information.
        /// </summary>
        /// <value>The arguments.</value>
        IArguments Arguments { get; }
        /// <summary>
        /// Gets or sets the reference to product information.
        /// </summary>
        /// <value>The product information.</value>
        ProductInfo ProductInfo { get; set; }
        /// <summary>
        /// Gets or sets the remote host information.
        /// </summary>
        /// <value>The remote host information.</value>
        IRemoteHostInfo RemoteHostInfo { get; set; }
        /// <summary>
        /// Gets or sets the time information.
        /// </summary>
        /// <value>The time information.</value>
        ITimeInfo TimeInfo { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Updates the remote host information.
        /// </summary>
        void UpdateRemoteHostInfo();
        #endregion
    }
}

namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// Respresents endpoint interface.
    /// </summary>
    public interface IEndpoint
    {
        #region Properties
        /// <summary>
        /// Gets the hostname or ip.
        /// </summary>
        /// <value>The hostname or ip.</value>
        string RemoteHostOrIp { get; }
        #endregion
    }
}

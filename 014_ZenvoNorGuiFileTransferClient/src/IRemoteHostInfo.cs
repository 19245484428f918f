namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// Represents remote host information interface.
    /// </summary>
    public interface IRemoteHostInfo
    {
        #region Properties
        /// <summary>
        /// Gets the total size.
        /// </summary>
        long TotalSize { get; }
        /// <summary>
        /// Gets the available free space.
        /// </summary>
        long AvailableFreeSpace { get; }
        #endregion
    }
}

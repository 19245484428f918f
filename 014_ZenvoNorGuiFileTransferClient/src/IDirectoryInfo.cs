namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// Represents directory information interface.
    /// </summary>
    public interface IDirectoryInfo
    {
        #region Properties
        /// <summary>
        /// Gets the full path.
        /// </summary>
        string FullPath { get; }
        #endregion
    }
}

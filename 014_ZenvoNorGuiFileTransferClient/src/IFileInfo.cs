namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// Represents file information interface.
    /// </summary>
    public interface IFileInfo
    {
        #region Properties
        /// <summary>
        /// Gets the filename.
        /// </summary>
        string FileName { get; }
        /// <summary>
        /// Gets the full path of the file.
        /// </summary>
        string FileFullPath { get; }
        /// <summary>
        /// Gets the size of the file.
        /// </summary>
        long Size { get; }
        #endregion
    }
}

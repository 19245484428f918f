using System.Collections.Generic;

namespace ZenvoNor.Gui.FileTransferClient
{
    /// <summary>
    /// Represents arguments interface.
    /// </summary>
    public interface IArguments : IEndpoint
    {
        #region Properties
        /// <summary>
        /// Gets the identifier of the manage target.
        /// </summary>
        /// <value>The identifier.</value>
        string Id { get; }
        /// <summary>
        /// Gets the name of the operation.
        /// </summary>
        /// <value>The name of the operation.</value>
        string Operation { get; }
        /// <summary>
        /// Gets a value indicating whether this transfer is a upload.
        /// </summary>
        /// <value>
        /// 
        ///   <c>true</c> if this instance is upload; otherwise, <c>false</c>.
        /// 
        /// </value>
        bool IsUpload { get; }
        /// <summary>
        /// Gets a value indicating whether this transfer is a download.
        /// </summary>
        /// <value>
        /// 
        ///   <c>true</c> if this instance is download; otherwise, <c>false</c>.
        /// 
        /// </value>
        bool IsDownload { get; }
        /// <summary>
        /// Gets a reference to session info.
        /// </summary>
        ISession Session { get; }
        /// <summary>
        /// Gets a list of file information.
        /// </summary>
        IEnumerable<IFileInfo> FileInfo { get; }
        /// <summary>
        /// Gets or sets the working directory.
        /// </summary>
        /// <value>The working directory.</value>
        IDirectoryInfo WorkingDirecotry { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Adds the specified file information.
        /// </summary>
        /// <param name="fileInfo">The file information.</param>
        void Add(IFileInfo fileInfo);
        #endregion
    }
}
